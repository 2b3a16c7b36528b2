/*
 * An enemy-builder entry read from a JSON node whose values are all strings that get parsed.
 * Ownership is kept in PlayerPrefs under the bare Key.
 */
using System.Globalization;
using UnityEngine;

namespace Solleren
{
    public class EnemyBuilderClass
    {
        private bool _IsHave;
        public EnemyBuilderClass(JsonNode jsonNode)
        {
            Key = jsonNode["key"].Get<string>();
            Count = int.Parse(jsonNode["count"].Get<string>());
            // InvariantCulture makes "1.5" parse the same under any locale; the int.Parse calls
            // use the current culture and throw on non-numeric text.
            InitSpeed = float.Parse(jsonNode["initSpeed"].Get<string>(), CultureInfo.InvariantCulture);
            Price = int.Parse(jsonNode["price"].Get<string>());
            Openlimitation = new OpenLimitaionClass(jsonNode["openLimitation"]);
            FileName = jsonNode["fileName"].Get<string>();

            IsHave = PlayerPrefs.GetBool(Key, false);
        }

        public string Key { get; private set; }
        public int Count { get; private set; }
        public float InitSpeed { get; private set; }
        public int Price { get; private set; }
        public OpenLimitaionClass Openlimitation { get; private set; }
        public string FileName { get; private set; }

        
        public bool IsHave
        {
            get => _IsHave;
            // Ownership only ever turns on: false is ignored unless Price is 0, which makes free
            // entries owned on load.
            set
            {
                if (value)
                    SaveSetEnemy();
                else if (0 == Price)
                    SaveSetEnemy();
            }
        }

        void SaveSetEnemy()
        {
            _IsHave = true;
            PlayerPrefs.SetBool(Key, true);
            PlayerPrefs.Flush();
        }
    }
}
