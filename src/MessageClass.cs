namespace Solleren
{
    public class MessageClass
    {
        /// <summary>
        /// One line of a talk. The talk screen only plays these Talker/Position pairs: "Boku" /
        /// "None" (narration), "GameMaster" / "Center" or "Back", "TalkPartner" / "Front",
        /// "RealCharacter" / "Front" and "MiniGameTarget" / "Bottom" (mini-game talks only). Any
        /// other pair stalls the talk.
        /// </summary>
        public MessageClass(JsonNode jsonNode)
        {
            Talker = jsonNode["talker"].Get<string>();
            Position = jsonNode["position"].Get<string>();
            Name = jsonNode["name"].Get<string>();
            Message = jsonNode["message"].Get<string>();
        }

        public string Talker { get; private set; }
        public string Position { get; private set; }

        /// <summary>
        /// The speaker label shown above the text.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The typed text; it may hold "\n" line breaks and &lt;color&gt; pairs.
        /// </summary>
        public string Message { get; private set; }
    }
}
