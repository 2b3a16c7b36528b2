/*
 * Loads assets from Unity's Resources folders: JSON data chosen by the system language, plus
 * materials, prefabs and sprites. JSON parsed by type is kept in a dictionary for the life of the
 * manager, while prefabs and sprites are cached only when the caller passes isUseCache. Enum
 * values are used as indexes into parallel name arrays, so each enum's order must match its array.
 * OnLocalizeText builds display strings from the TEXTS JSON, and GameManager uses it for its quit
 * dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using AppleSimpleJSON;
using AOT;

namespace Solleren
{
    /// <summary>
    /// JSON、画像、マテリアル、シェーダー等の各種インスタンス生成を行う
    /// </summary>
    public class LoadManager : BaseManagerBehaviour<LoadManager> {
        /// <summary>
        /// Each member's numeric value indexes m_JsonFilesName, so a new member must be added at
        /// the same position in that array.
        /// </summary>
        public enum JsonType {
            TEXTS,                  // テキスト（日本語 or 英語）
            PLAYERS,                // プレーヤー
            ENEMIES,                // 敵
            ENEMY_BUILDERS,         // 敵ビルダー
            TALKS,                  // のどか先生の会話
            HOMES,                  // ホーム
            MINIGAMES,              // ミニゲーム
            MINIGAME_QUESTIONS,     // ミニゲーム問題
            MINIGAME_COMMON,        // ミニゲーム共通
            PURCHASES,              // リアルマネーで購入するストア
            RICE_BOWLS,             // RiceBowls で購入するストア
            EX_ITEMS                // 特殊アイテム
        }

        // JSONテキストファイル
        Dictionary<JsonType, JsonNode> _Jsons = new Dictionary<JsonType, JsonNode> ();

        // JSONテキストファイル名
        string[] m_JsonFilesName = 
        {
            "Texts",
            "Players",
            "Enemies",
            "EnemyBuilders",
            "Talks",
            "Homes",
            "MiniGames",
            "MiniGameQuestions",
            "MiniGameCommon",
            "Purchases",
            "RiceBowls",
            "ExItems"
        };

        /// <summary>
        /// JSONテキストファイルを Resources から読み込む
        /// </summary>
        /// <param name="type">テキストファイルのタイプ</param>
        /// <returns>JSON解析データノード</returns>
        public JsonNode GetJson(JsonType type) {
            // JSON解析データノードを取得出来なかった場合は、新規で生成する
            if (!_Jsons.ContainsKey (type)) {
                // Japanese systems read from Json/Japanese/ and every other language from
                // Json/Unknown/. A type maps to a file by its enum value, for example PLAYERS (1)
                // to Players.
                string filepath = String.Empty;
                switch (Application.systemLanguage) {
                    case SystemLanguage.Japanese: filepath = "Json/" + Application.systemLanguage.ToString() + "/" + m_JsonFilesName[(int)type]; break;
                    default: filepath = "Json/Unknown/" + m_JsonFilesName[(int)type]; break;
                }
                // If no TextAsset exists at the path, target is null and reading text throws
                // before anything is cached, so the next call tries again.
                TextAsset target = Resources.Load (filepath) as TextAsset;
                _Jsons.Add (type, JsonNode.Parse(target.text));
            }
            return _Jsons [type];
        }

        /// <summary>
        /// JSONテキストファイルを Resources から読み込む
        /// </summary>
        /// <param name="fileName">テキストファイル名</param>
        /// <returns>JSON解析データノード</returns>
        public JsonNode GetJson(string fileName) {
            // Uses the same path rule as the typed overload, but nothing is cached, so each call
            // loads and parses the file again.
            string filepath = String.Empty;
            switch (Application.systemLanguage) {
                case SystemLanguage.Japanese: filepath = "Json/" + Application.systemLanguage.ToString() + "/" + fileName; break;
                default: filepath = "Json/Unknown/" + fileName; break;
            }
            TextAsset target = Resources.Load (filepath) as TextAsset;
            return JsonNode.Parse(target.text);
        }
        
        /// <summary>
        /// マテリアルリストファイル
        /// </summary>
        public enum MaterialType {
            /// <summary>
            /// Values index m_MaterialsName by position.
            /// </summary>
            UIMASK,
            UIMASKED,
            UI_GRAY
        }

        /// <summary>
        /// テクスチャの種類
        /// </summary>
        public enum TextureType {
            BACKGROUNDS
        }

        /// <summary>
        /// マテリアルファイル名
        /// </summary>
        string[] m_MaterialsName = {
            "UIMaskMat",
            "UIMaskedMat",
            "UIGrayscaleMat"
        };
        
        /// <summary>
        /// Resources からマテリアルを取得する
        /// </summary>
        /// <param name="type">マテリアルのタイプ</param>
        /// <returns>読み込んだマテリアルを返す</returns>
        public Material GetMaterial(MaterialType type) {
            // Loads the asset on every call; a missing asset, or one that is not a Material, gives
            // null.
            string filepath = "Materials/" + m_MaterialsName [(int)type];
            object getMat = Resources.Load (filepath);
            return getMat as Material;
        }

        // プレハブを格納するディクショナリー
        Dictionary<string, GameObject> _Prefabs = new Dictionary<string, GameObject> ();

        /// <summary>
        /// Resources からプレハブを取得する
        /// </summary>
        /// <param name="prefabName">プレハブのファイル名</param>
        /// <param name="isUseCache">キャッシュを使用するか</param>
        /// <returns>読み込んだプレハブを返す</returns>
        public GameObject GetPrefab(string prefabName, bool isUseCache = false) {
            string filepath = "Prefabs/" + prefabName;
            // With isUseCache, the first result is kept under prefabName, including null when
            // nothing is found. Later cached calls return that same entry without loading again.
            if (isUseCache) {
                if (!_Prefabs.ContainsKey (prefabName)) {
                    GameObject prefab = Resources.Load (filepath) as GameObject;
                    _Prefabs.Add (prefabName, prefab);
                }
                return _Prefabs [prefabName];
            } else {
                // Without the cache, the dictionary is neither read nor filled.
                return Resources.Load (filepath) as GameObject;
            }
        }

        // 画像（シングル）を格納するディクショナリー
        Dictionary<string, Sprite> _SpriteSingles = new Dictionary<string, Sprite> ();

        /// <summary>
        /// Resources から画像（シングル）を取得する
        /// </summary>
        /// <param name="fileName">画像（シングル）のファイル名</param>
        /// <param name="isUseCache">キャッシュを使用するか</param>
        /// <returns>読み込んだ画像（シングル）を返す</returns>
        public Sprite GetSpriteSigle(string fileName, bool isUseCache = false) {
            string filepath = "Textures/" + fileName;
            if (isUseCache) {
                if (!_SpriteSingles.ContainsKey (fileName)) {
                    Sprite sprite = Resources.Load <Sprite> (filepath);
                    _SpriteSingles.Add (fileName, sprite);
                }
                return _SpriteSingles [fileName];
            } else {
                return Resources.Load <Sprite> (filepath);
            }
        }

        // 画像（マルチプル）を格納するディクショナリー
        Dictionary<string, Sprite[]> _SpriteMultiples = new Dictionary<string, Sprite[]> ();

        /// <summary>
        /// Resources から画像（マルチプル）を取得する
        /// </summary>
        /// <param name="fileName">画像（マルチプル）のファイル名</param>
        /// <param name="isUseCache">キャッシュを使用するか</param>
        /// <returns>読み込んだ画像（マルチプル）を返す</returns>
        public Sprite[] GetSpriteMultiple(string fileName, bool isUseCache = false) {
            string filepath = "Textures/" + fileName;
            if (isUseCache) {
                if (!_SpriteMultiples.ContainsKey (fileName)) {
                    // LoadAll returns every Sprite at the path, such as each slice of a texture
                    // cut into several sprites; an empty array is cached when none match.
                    Sprite[] sprites = Resources.LoadAll <Sprite> (filepath);
                    _SpriteMultiples.Add (fileName, sprites);
                }
                return _SpriteMultiples [fileName];
            } else {
                return Resources.LoadAll <Sprite> (filepath);
            }
        }

        /// <summary>
        /// Resources からマルチプル形式の画像ファイル内の指定したシングル画像データを取得する
        /// </summary>
        /// <param name="fileName">マルチプル形式の画像ファイルのファイル名</param>
        /// <param name="spriteName">画像ファイルのシングル画像データの名前</param>
        /// <param name="isUseCache">キャッシュを使用するか</param>
        /// <returns>読み込んだ画像（シングル）を返す</returns>
        public Sprite GetSpriteSigle(string fileName, string spriteName, bool isUseCache = false) {
            string filepath = "Textures/" + fileName;
            if (isUseCache) {
                // Shares the _SpriteMultiples cache with GetSpriteMultiple, so either method can
                // fill it for the other.
                if (!_SpriteMultiples.ContainsKey (fileName)) {
                    Sprite[] sprites = Resources.LoadAll <Sprite> (filepath);
                    _SpriteMultiples.Add (fileName, sprites);
                }
                // Array.Find returns the first sprite whose name equals spriteName, or null when
                // none does.
                return Array.Find(_SpriteMultiples [fileName], (sprite) => sprite.name.Equals(spriteName));
            } else {
                Sprite[] sprites = Resources.LoadAll <Sprite> (filepath);
                return Array.Find (sprites, (sprite) => sprite.name.Equals (spriteName));
            }
        }

        /// <summary>
        /// Builds one string from tokens. Example: ("Hello", "{}", "\n", "Score", "{}") gives
        /// text(Hello) + "{0}" + a newline + text(Score) + "{1}", ready for string.Format.
        /// </summary>
        public string OnLocalizeText(params string[] keys) {
            int index = 0;
            string localLanguage = String.Empty;
            for(int i = 0; i < keys.Length; ++i) {
                if(keys[i] == "\n") {
                    localLanguage += "\n";
                } else if(keys[i] == "{}") {
                    // index counts only "{}" tokens, so placeholders are numbered 0, 1, 2 in order
                    // of appearance whatever keys sit between them.
                    localLanguage += "{" + index.ToString() + "}";
                    index++;
                } else {
                    // Any token that is not "\n" or "{}" is a key into TEXTS. It goes through
                    // GetJson, so the file is loaded and parsed only on the first call.
                    localLanguage += LoadManager.Instance.GetJson(JsonType.TEXTS)[keys[i]].Get<string>();
                }
            }
            return localLanguage;
        }
    }
}
