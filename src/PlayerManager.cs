/*
 * Holds player forms loaded from the PLAYERS JSON and picks the current one from GameManager's
 * saved XP. SetCurrentPlayerData walks the players in JSON order and selects the first whose
 * XpLimit is above the XP, remembering the one before it as the previous form. OnInstantiatePlayer
 * rebuilds the on-screen player object from the selected form's prefab under the home UI. OnEvolve
 * recomputes the form while keeping the old object as PreviousPlayerGO.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solleren
{
    /// <summary>
    /// ゲームに関するデータ（レベル、XP、プレーヤー等）を管理する
    /// </summary>
    public class PlayerManager : BaseManagerBehaviour<PlayerManager>
    {
        public enum PlayerAnimation {
            NONE,
            WALK_R,
            WALK_L,
            EVOLVE,
            JUMP,
            ENEMY_BATTLE
        }

        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake() {
            base.Awake();

            // dictionary にプレーヤーを格納
            foreach (JsonNode item in LoadManager.Instance.GetJson(LoadManager.JsonType.PLAYERS)) {
                var node = new PlayerClass (item);
                // Keys must be unique in the JSON, because Dictionary.Add throws on a repeated
                // key.
                PlayerManager.Instance.Players.Add (node.Key, node);
            }

            // 現在のプレーヤー詳細を設定する
            PlayerManager.Instance.SetCurrentPlayerData(true);
        }

        /// <summary>
        /// プレーヤー詳細
        /// </summary>
        [HideInInspector]
        public Dictionary<string, PlayerClass> Players = new Dictionary<string, PlayerClass> ();

        /// <summary>
        /// 前のプレーヤーの詳細
        /// </summary>
        public PlayerClass PreviousPlayerData {
            get;
            set;
        }

        /// <summary>
        /// 前のプレーヤー GO
        /// </summary>
        public GameObject PreviousPlayerGO {
            get;
            private set;
        }

        /// <summary>
        /// 現在のプレーヤーの詳細
        /// </summary>
        public PlayerClass CurrentPlayerData {
            get;
            private set;
        }

        /// <summary>
        /// 現在のプレーヤー GO
        /// </summary>
        public GameObject CurrentPlayerGO {
            get;
            private set;
        }

        /// <summary>
        /// 現在のプレーヤーのクリックカウント
        /// </summary>
        public static int CurrentTouchCount {
            get;
            set;
        }

        /// <summary>
        /// 現在のプレーヤー GO を生成する
        /// </summary>
        public void OnInstantiatePlayer(bool isSetPreviousPlayer = true) {
            // Any existing player object is destroyed first so CurrentPlayerGO holds only the new
            // one; Unity removes the old object at the end of the frame.
            if (PlayerManager.Instance.CurrentPlayerGO != null) {
                Destroy (PlayerManager.Instance.CurrentPlayerGO);
                PlayerManager.Instance.CurrentPlayerGO = null;
            }

            PlayerManager.Instance.SetCurrentPlayerData (isSetPreviousPlayer);

            string prefabName = PlayerManager.Instance.CurrentPlayerData.PrefabName;
            // Loaded without the prefab cache, so each call goes back to Resources.
            GameObject prefab = LoadManager.Instance.GetPrefab (prefabName);
            PlayerManager.Instance.CurrentPlayerGO = Instantiate (prefab) as GameObject;
            PlayerManager.Instance.CurrentPlayerGO.name = "Player";
            PlayerManager.Instance.CurrentPlayerGO.layer = LayerMask.NameToLayer("Player");
            PlayerManager.Instance.CurrentPlayerGO.tag = "Player";
            // Every newly created player object starts with a touch count of 6, which SoulManager
            // shows for PLAYER_TO_COUNT.
            PlayerManager.CurrentTouchCount = 6;

            PlayerManager.Instance.CurrentPlayerGO.name = "Player";
            // With worldPositionStays set to false, the prefab's local position, rotation and
            // scale are kept relative to CharacterParent.
            PlayerManager.Instance.CurrentPlayerGO.transform.SetParent(HomeUIController.Instance.CharacterParent, false);
        }

        /// <summary>
        /// 現在のプレーヤー詳細を設定する
        /// </summary>
        /// <param name="isSetPrevious">前のプレーヤー詳細を設定するか</param>
        void SetCurrentPlayerData(bool isSetPrevious = false) {
            string prevPlayerKey = string.Empty;
            // Indexes the JSON array rather than the dictionary so the order is the file order.
            // GetJson returns the cached node, so the repeated calls do not reload it.
            for(int i = 0; i < LoadManager.Instance.GetJson(LoadManager.JsonType.PLAYERS).Count; ++i) {
                string playerKey = LoadManager.Instance.GetJson(LoadManager.JsonType.PLAYERS)[i]["key"].Get<string>();
                if(i == 0) {
                    prevPlayerKey = playerKey;
                }

                // Example with limits 100, 300 and 600: XP 250 skips the first (250 is not below
                // 100), then picks the second with the first as previous. XP 50 picks the first,
                // with itself as previous. If the XP reaches every limit, nothing is changed.
                if(GameManager.Instance.CurrentXp < PlayerManager.Instance.Players[playerKey].XpLimit) {
                    // This method only ever sets IsHave to true.
                    PlayerManager.Instance.Players [playerKey].IsHave = true;
                    if (isSetPrevious) {
                        PlayerManager.Instance.PreviousPlayerData = PlayerManager.Instance.Players [prevPlayerKey];
                    }
                    PlayerManager.Instance.CurrentPlayerData = PlayerManager.Instance.Players [playerKey];
                    break;
                } else {
                    prevPlayerKey = playerKey;
                }
            }
        }

        /// <summary>
        /// プレーヤーを非アクティブにする
        /// </summary>
        /// <param name="playerGO">プレーヤーの ゲームオブジェクト</param>
        public void OnDisablePlayer(GameObject playerGO) {
            GameObject.Destroy (playerGO);
            playerGO = null;
        }

        /// <summary>
        /// プレーヤーを進化させる
        /// </summary>
        public void OnEvolve() {
            // Only the reference is copied and CurrentPlayerGO is not changed, so both properties
            // refer to the same object after this call. OnInstantiatePlayer destroys whatever
            // CurrentPlayerGO refers to.
            PlayerManager.Instance.PreviousPlayerGO = PlayerManager.Instance.CurrentPlayerGO;
            PlayerManager.Instance.SetCurrentPlayerData(true);
        }
    }
}
