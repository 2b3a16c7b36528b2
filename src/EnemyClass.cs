using UnityEngine;

namespace Solleren
{
    public class EnemyClass
    {
        /// <summary>
        /// An enemy entry parsed from a JSON node of string values. It holds two flags persisted in
        /// PlayerPrefs: owned under "{Key}skis" and battle won under "{Key}skibw". Both flags can
        /// only be set, never cleared. Unlocking also records the key in the shared
        /// EnemyManager.UnLockEnemyKeys list.
        /// </summary>
        private bool _IsHave;
        private bool _IsBattleWin;

        public EnemyClass(JsonNode jsonNode)
        {
            Key = jsonNode["key"].Get<string>();
            Name = jsonNode["name"].Get<string>();
            Height = int.Parse(jsonNode["height"].Get<string>());
            Width = int.Parse(jsonNode["width"].Get<string>());
            GrantXp = int.Parse(jsonNode["grantXp"].Get<string>());
            Price = int.Parse(jsonNode["price"].Get<string>());
            Openlimitation = new OpenLimitaionClass(jsonNode["openLimitation"]);
            Skill = jsonNode["skill"].Get<string>();
            Description = jsonNode["description"].Get<string>();
            DeformImageName = jsonNode["deformImageName"].Get<string>();
            PrefabName = jsonNode["prefabName"].Get<string>();
            // Assigning through the setter means a free enemy (Price 0) is unlocked and saved even
            // if nothing was stored.
            IsHave = PlayerPrefs.GetBool($"{Key}skis", false);
            IsBattleWin = PlayerPrefs.GetBool($"{Key}skibw", false);
        }

        public string Key { get; private set; }
        public string Name { get; private set; }
        public int Height { get; private set; }
        public int Width { get; private set; }
        public int GrantXp { get; private set; }
        public int Price { get; private set; }
        public OpenLimitaionClass Openlimitation { get; private set; }
        public string Skill { get; private set; }
        public string Description { get; private set; }
        public string DeformImageName { get; private set; }
        public string PrefabName { get; private set; }

        public bool IsHave
        {
            get => _IsHave;
            // Setting false only unlocks when Price is 0; otherwise false is ignored.
            set
            {
                if (value)
                    SaveSetEnemy();
                else if (0 == Price)
                    SaveSetEnemy();
            }
        }

        public bool IsBattleWin
        {
            get => _IsBattleWin;
            // Setting false is ignored; a recorded win is permanent.
            set
            {
                if (!value) return;
                _IsBattleWin = true;
                PlayerPrefs.SetBool($"{Key}skibw", true);
                PlayerPrefs.Flush();
            }
        }

        void SaveSetEnemy()
        {
            // If the key is already in the shared list, nothing is written and this object's own
            // flag is left as it was.
            if (EnemyManager.UnLockEnemyKeys.Contains(Key)) return;
            _IsHave = true;
            PlayerPrefs.SetBool($"{Key}skis", true);
            PlayerPrefs.Flush();
            // The key is listed only after the save is flushed.
            EnemyManager.UnLockEnemyKeys.Add(Key);
        }
    }
}
