/*
 * An extra store item parsed from a JSON node. The type string is mapped to a
 * StoreManager.ExItemType value. Ownership is a one-way flag in PlayerPrefs under "{Key}skis", the
 * same suffix EnemyClass uses.
 */
using UnityEngine;

namespace Solleren
{
    public class ExItemClass
    {
        private bool _IsHave;

        public ExItemClass(JsonNode jsonNode)
        {
            Key = jsonNode["key"].Get<string>();
            var tmpType = jsonNode["type"].Get<string>();
            // A type string matching none of the three names leaves Type at the enum's default
            // value.
            if (tmpType == "XpUpRatio")
                Type = StoreManager.ExItemType.XP_UP_RATIO;
            else if (tmpType == "FeverLifeTime")
                Type = StoreManager.ExItemType.FEVER_ACTIVE_LIFE_TIME;
            else if (tmpType == "FeverLifeCount")
                Type = StoreManager.ExItemType.FEVER_LIFE_COUNT;

            Value = int.Parse(jsonNode["value"].Get<string>());
            Rare = int.Parse(jsonNode["rare"].Get<string>());
            Name = jsonNode["name"].Get<string>();
            FileName = jsonNode["fileName"].Get<string>();
            // Unlike enemies, a zero price does not grant the item; only a stored true does.
            IsHave = PlayerPrefs.GetBool($"{Key}skis", false);
        }

        public string Key { get; private set; }
        public StoreManager.ExItemType Type { get; private set; }
        public int Value { get; private set; }
        public int Rare { get; private set; }
        public string Name { get; private set; }
        public string FileName { get; private set; }

        public bool IsHave
        {
            get => _IsHave;
            set
            {
                // Setting false is ignored; ownership cannot be revoked here.
                if (!value) return;
                _IsHave = true;
                PlayerPrefs.SetBool($"{Key}skis", true);
                PlayerPrefs.Flush();
            }
        }
    }
}
