namespace Solleren
{
    /// <summary>
    /// The unlock condition of a store entry (the "openLimitation" object of an enemy, enemy
    /// builder or mini-game). MiniGameKey "none" means no condition; otherwise the entry opens
    /// once that mini-game has been cleared at least ClearCount times.
    /// </summary>
    public class OpenLimitaionClass
    {
        /// <summary>
        /// Numbers arrive as strings, as in the other data classes. Any MiniGameKey other than
        /// "none" must be a key of the mini-game data, or the store's lookup throws.
        /// </summary>
        public OpenLimitaionClass(JsonNode jsonNode)
        {
            MiniGameKey = jsonNode["miniGameKey"].Get<string>();
            ClearCount = int.Parse(jsonNode["clearCount"].Get<string>());
        }

        public string MiniGameKey { get; private set; }
        public int ClearCount { get; private set; }
    }
}
