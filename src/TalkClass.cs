using System.Collections.Generic;

namespace Solleren
{
    public class TalkClass
    {
        /// <summary>
        /// The node is one talk: an array of messages, read in order. A missing talk (a key with
        /// no entry) reads as an empty array, and an empty talk ends at once on the talk screen.
        /// </summary>
        public TalkClass(JsonNode jsonNode)
        {
            Messages = new List<MessageClass>(jsonNode.Count);
            for (var i = 0; i < jsonNode.Count; i++)
                Messages.Add(new MessageClass(jsonNode[i]));
        }

        public List<MessageClass> Messages { get; private set; }
    }
}
