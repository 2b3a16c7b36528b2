using System.Globalization;
using UnityEngine;

namespace Solleren
{
    public class PlayerClass
    {
        private bool _IsHave;
        private bool _IsFirst;

        /// <summary>
        /// One entry of the player data. Whole numbers arrive as strings, as in the other data
        /// classes, and int.Parse throws on a missing or non-numeric value. The image sizes and
        /// face pivots are decimals read with the invariant culture.
        /// </summary>
        public PlayerClass(JsonNode jsonNode)
        {
            Key = jsonNode["key"].Get<string>();
            XpLimit = int.Parse(jsonNode["xpLimit"].Get<string>());
            LevelBase = int.Parse(jsonNode["levelBase"].Get<string>());
            EvolveCoin = int.Parse(jsonNode["evolveCoin"].Get<string>());
            LoseCoin = int.Parse(jsonNode["loseCoin"].Get<string>());
            PrefabName = jsonNode["prefabName"].Get<string>();
            Description = jsonNode["description"].Get<string>();
            RealImage = new RealImageClass(jsonNode["realImage"]);
            DeformImage = new DeformImageClass(jsonNode["deformImage"]);
            SkyImageFileName = jsonNode["skyImageFileName"].Get<string>();
            // "None" means this player has no far background layer.
            FarImageFileName = jsonNode["farImageFileName"].Get<string>();
            FeeldImageFileName = jsonNode["feeldImageFileName"].Get<string>();
            FlightBigImageFileName = jsonNode["flightBigImageFileName"].Get<string>();
            FlightSmallImageFileName = jsonNode["flightSmallImageFileName"].Get<string>();

            // Read straight into the fields, so loading writes nothing back to prefs.
            _IsHave = PlayerPrefs.GetBool($"{Key}skpih", false);
            _IsFirst = PlayerPrefs.GetBool($"{Key}skpif", true);
        }

        public string Key { get; private set; }

        /// <summary>
        /// Total XP at which this player evolves into the next one. The data lists players by
        /// rising XpLimit, and the current player is the first whose XpLimit is above the
        /// current XP.
        /// </summary>
        public int XpLimit { get; private set; }

        /// <summary>
        /// The level shown at the start of this player's XP range; the range spans LevelBase to
        /// LevelBase + 10.
        /// </summary>
        public int LevelBase { get; private set; }

        /// <summary>
        /// Coins given by the game master when the game evolves into this player.
        /// </summary>
        public int EvolveCoin { get; private set; }

        /// <summary>
        /// Coins given back after this player loses an enemy battle.
        /// </summary>
        public int LoseCoin { get; private set; }

        public string PrefabName { get; private set; }
        public string Description { get; private set; }
        public RealImageClass RealImage { get; private set; }
        public DeformImageClass DeformImage { get; private set; }
        public string SkyImageFileName { get; private set; }
        public string FarImageFileName { get; private set; }
        public string FeeldImageFileName { get; private set; }
        public string FlightBigImageFileName { get; private set; }
        public string FlightSmallImageFileName { get; private set; }

        /// <summary>
        /// One-way: setting true unlocks and saves at once; false is ignored, so an unlock is
        /// never undone. Saved under "{Key}skpih".
        /// </summary>
        public bool IsHave
        {
            get => _IsHave;
            set
            {
                if (!value || _IsHave) return;
                _IsHave = true;
                PlayerPrefs.SetBool($"{Key}skpih", true);
                PlayerPrefs.Flush();
            }
        }

        /// <summary>
        /// True until this player's new-character card has been shown. One-way: setting false
        /// saves at once; true is ignored. Saved under "{Key}skpif".
        /// </summary>
        public bool IsFirst
        {
            get => _IsFirst;
            set
            {
                if (value || !_IsFirst) return;
                _IsFirst = false;
                PlayerPrefs.SetBool($"{Key}skpif", false);
                PlayerPrefs.Flush();
            }
        }

        /// <summary>
        /// The full-size picture of the player, a single sprite under Textures/.
        /// </summary>
        public class RealImageClass
        {
            public RealImageClass(JsonNode jsonNode)
            {
                FileName = jsonNode["fileName"].Get<string>();
                FacePivotX = float.Parse(jsonNode["facePivotX"].Get<string>(), CultureInfo.InvariantCulture);
                FacePivotY = float.Parse(jsonNode["facePivotY"].Get<string>(), CultureInfo.InvariantCulture);
            }

            public string FileName { get; private set; }

            /// <summary>
            /// The face's position in the picture as a pivot (0..1), used to centre on it.
            /// </summary>
            public float FacePivotX { get; private set; }
            public float FacePivotY { get; private set; }
        }

        /// <summary>
        /// The small (deformed) picture of the player: a sprite name in the
        /// DeformPlayers_Dither_multiple sheet and its size in canvas units.
        /// </summary>
        public class DeformImageClass
        {
            public DeformImageClass(JsonNode jsonNode)
            {
                FileName = jsonNode["fileName"].Get<string>();
                Width = float.Parse(jsonNode["width"].Get<string>(), CultureInfo.InvariantCulture);
                Height = float.Parse(jsonNode["height"].Get<string>(), CultureInfo.InvariantCulture);
            }

            public string FileName { get; private set; }
            public float Width { get; private set; }
            public float Height { get; private set; }
        }
    }
}
