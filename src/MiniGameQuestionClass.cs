/*
 * Question sets built from a JSON array node, one ContentClass per element. Each question's
 * choices are its fake answers plus the real answer, passed through Utility.Shuffle.
 */
using UnityEngine;

namespace Solleren
{
    public class MiniGameQuestionClass
    {
        public MiniGameQuestionClass(JsonNode jsonNode)
        {
            // jsonNode is indexed as an array; its Count sets the number of questions.
            Contents = new ContentClass[jsonNode.Count];
            for (var i = 0; i < jsonNode.Count; i++)
                Contents[i] = new ContentClass(jsonNode[i]);
        }

        public ContentClass[] Contents;

        public class ContentClass
        {
            public ContentClass(JsonNode jsonNode)
            {
                Keyword = jsonNode["keyword"].Get<string>();
                Question = jsonNode["question"].Get<string>();
                Answer = jsonNode["answer"].Get<string>();
                // One slot per fake answer plus one for the answer; for example, 3 fakes give 4
                // choices, with the answer placed at index 3 before shuffling.
                Choices = new string[jsonNode["fakeAnswers"].Count + 1];
                for (var j = 0; j < jsonNode["fakeAnswers"].Count; j++)
                    Choices[j] = jsonNode["fakeAnswers"][j]["fakeAnswer"].Get<string>();
                Choices[jsonNode["fakeAnswers"].Count] = Answer;
                // The array Utility.Shuffle returns replaces Choices, so the answer's final
                // position comes from that call.
                Choices = Utility.Shuffle(Choices);
            }

            public string Keyword { get; private set; }
            public string Question { get; private set; }
            public string Answer { get; private set; }
            public string[] Choices { get; private set; }
        }
    }
}
