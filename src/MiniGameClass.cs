/*
 * A mini-game entry parsed from a JSON node of string values. It has ownership stored under the
 * bare Key and three counters stored under "{Key}bc", "{Key}cc" and "{Key}lc". The counters only
 * grow: each setter writes to PlayerPrefs and updates the field only when the new value is larger.
 * Question is not read from the node; it is assigned separately.
 */
using UnityEngine;

namespace Solleren
{
    public class MiniGameClass
    {
        private bool _IsHave;
        private int _BattleCount;
        private int _ClearCount;
        private int _LoseCount;


        public MiniGameClass(JsonNode jsonNode)
        {
            Key = jsonNode["key"].Get<string>();
            GradeInt = int.Parse(jsonNode["gradeInt"].Get<string>());
            TargetName = jsonNode["targetName"].Get<string>();
            TargetSkill = jsonNode["targetSkill"].Get<string>();
            WinCoin = int.Parse(jsonNode["winCoin"].Get<string>());
            WinXp = int.Parse(jsonNode["winXp"].Get<string>());
            LoseCoin = int.Parse(jsonNode["loseCoin"].Get<string>());
            Level = int.Parse(jsonNode["level"].Get<string>());
            TargetDescription = jsonNode["targetDescription"].Get<string>();
            Price = int.Parse(jsonNode["price"].Get<string>());
            Openlimitation = new OpenLimitaionClass(jsonNode["openLimitation"]);
            SpriteName = jsonNode["spriteName"].Get<string>();
            TimeLimit = int.Parse(jsonNode["timeLimit"].Get<string>());
            PrefabName = jsonNode["prefabName"].Get<string>();
            // A free mini-game (Price 0) becomes owned here even with nothing stored.
            IsHave = PlayerPrefs.GetBool(Key, false);
            // The default is the field's current 0, and the setter keeps only larger values, so a
            // stored 0 or negative count leaves the counter at 0.
            ClearCount = PlayerPrefs.GetInt($"{Key}cc", ClearCount);
            BattleCount = PlayerPrefs.GetInt($"{Key}bc", BattleCount);
            LoseCount = PlayerPrefs.GetInt($"{Key}lc", LoseCount);
        }

        public string Key { get; private set; }
        public int GradeInt { get; private set; }
        public string TargetName { get; private set; }
        public string TargetSkill { get; private set; }
        public int WinCoin { get; private set; }
        public int WinXp { get; private set; }
        public int LoseCoin { get; private set; }
        public int Level { get; private set; }
        public string TargetDescription { get; private set; }
        public int Price { get; private set; }
        public OpenLimitaionClass Openlimitation { get; private set; }
        public string SpriteName { get; private set; }
        public int TimeLimit { get; private set; }
        public string PrefabName { get; private set; }

        /// <summary>
        /// The constructor leaves this null until a question set is assigned.
        /// </summary>
        public MiniGameQuestionClass Question { get; set; }


        public bool IsHave
        {
            get => _IsHave;
            set
            {
                // Setting false unlocks only when Price is 0; otherwise it does nothing.
                if (value)
                    SaveSetMiniGame();
                else if (0 == Price)
                    SaveSetMiniGame();
            }
        }

        public int BattleCount
        {
            get => _BattleCount;
            set
            {
                // A smaller or equal value is ignored; for example, setting 2 when the count is 3
                // leaves 3 and writes nothing.
                if (_BattleCount < value)
                {
                    PlayerPrefs.SetInt($"{Key}bc", value);
                    PlayerPrefs.Flush();
                    _BattleCount = value;
                }
            }
        }

        public int ClearCount
        {
            get => _ClearCount;
            set
            {
                // The same grow-only rule applies, and every accepted value is flushed at once.
                if (_ClearCount < value)
                {
                    PlayerPrefs.SetInt($"{Key}cc", value);
                    PlayerPrefs.Flush();
                    _ClearCount = value;
                }
            }
        }

        public int LoseCount
        {
            get => _LoseCount;
            set
            {
                // Lower or equal loss counts are dropped without touching PlayerPrefs.
                if (_LoseCount < value)
                {
                    PlayerPrefs.SetInt($"{Key}lc", value);
                    PlayerPrefs.Flush();
                    _LoseCount = value;
                }
            }
        }

        void SaveSetMiniGame()
        {
            // The save happens once per key, tracked in MiniGameManager.UnLockMiniGameKeys; if the
            // key is already listed, the flag is left untouched.
            if (MiniGameManager.UnLockMiniGameKeys.Contains(Key)) return;
            _IsHave = true;
            PlayerPrefs.SetBool(Key, true);
            PlayerPrefs.Flush();
            MiniGameManager.UnLockMiniGameKeys.Add(Key);
        }
    }
}
