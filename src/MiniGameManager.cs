/*
 * Holds mini-game data and the life system that limits play. Awake fills the static MiniGames
 * dictionary and grade names from JSON. Update feeds elapsed real time into LifeTime, whose setter
 * converts every 30 minutes of stored time into one life, up to a cap of 3. Life count, life time,
 * play count and the next movie-ad time are read from PlayerPrefs on every get rather than cached.
 * Life time only advances while IsEnableLifeTimeUpdate is set and TutorialManager reports
 * IsStoreEnded.
 */
using System.Collections.Generic;
using System.Timers;
using UnityEngine;

namespace Solleren
{
    public class MiniGameManager : BaseManagerBehaviour<MiniGameManager> {
        public enum MiniGamePlayerAnim {
            STOP,
            WALK,
            NORMAL_ATTACK,
            MIDDLE_ATTACK,
            BIG_ATTACK
        }

        // 再生済みミニゲーム詳細
        public static Dictionary<string, MiniGameClass> MiniGames = new Dictionary<string, MiniGameClass> ();

        // アンロックローミニゲームキー群
        public static List<string> UnLockMiniGameKeys = new List<string> ();

        public static float TmpRealtimeSinceStartup = 0f;   // ミニゲーム受験中に、時を止め取る用（低精度、プレイヤーの終了時に再計算する必要がある）
        /// <summary>
        /// Holds the last LifeTime value at which PlayerPrefs was flushed, and is used to space out
        /// flushes.
        /// </summary>
        private static long tmpLifeTime = 0L;               // ライフUI用の時間計測用

        /// <summary>
        /// ミニゲーム中の「ライフ」を計算する
        /// </summary>
        public int LifeCount {
            get {
                return PlayerPrefs.GetInt ("skmglc", 0);
            }
            set {
                // Negative counts are ignored rather than clamped, so the stored value stays as it
                // was.
                if (value < 0) {
                    return;
                }
                PlayerPrefs.SetInt ("skmglc", value);
                PlayerPrefs.Flush ();
            }
        }

        /// <summary>
        /// ミニゲームの「ライフ時間」を計算する
        /// </summary>
        public long LifeTime {
            get {
                return PlayerPrefs.GetLong ("skmglt", 0L);
            }
            set {
                // Until TutorialManager reports IsStoreEnded, writes are dropped and the stored
                // time keeps its value.
                if(!TutorialManager.Instance.IsStoreEnded) {
                    return;
                }

                // ライフカウントが最大値の場合
                if (3 <= MiniGameManager.Instance.LifeCount || value <= 0L) {
                    PlayerPrefs.SetLong ("skmglt", 0L);
                    return;
                }

                // ライフ時間計算
                if (value < 18000000000L) {
                    PlayerPrefs.SetLong ("skmglt", value);
                } else {
                    // ライフ時間計算とライフ数計算
                    int addLifeCount = (int)(value / 18000000000L);
                    if (MiniGameManager.Instance.LifeCount + addLifeCount <= 3) {
                        MiniGameManager.Instance.LifeCount += addLifeCount;
                        value -= addLifeCount * 18000000000L;
                        PlayerPrefs.SetLong ("skmglt", value);
                    } else {
                        MiniGameManager.Instance.LifeCount = 3;
                        PlayerPrefs.SetLong ("skmglt", 0L);
                    }
                }

                // 保存処理
                // A life added sets the time back, so the flush mark follows it down.
                if (tmpLifeTime + 600000000L <= value || value < tmpLifeTime) {
                    tmpLifeTime = value;
                    PlayerPrefs.Flush();
                }
            }
        }

        /// <summary>
        /// ミニゲームの「プレイカウント」を計算する
        /// </summary>
        public int PlayCount {
            get {
                return PlayerPrefs.GetInt ("skmgpc", 0);
            }
            set {
                if (value < 0) {
                    return;
                }
                PlayerPrefs.SetInt ("skmgpc", value);
                PlayerPrefs.Flush ();
            }
        }

        /// <summary>
        /// ミニゲームの「次回ムービー再生可能時間」を計算する
        /// </summary>
        long PlayMoveAdDateTime {
            get {
                return PlayerPrefs.GetLong ("skmgpmad", 0L);
            }
            set {
                // Non-positive times are ignored, so the stored stamp is not cleared through this
                // setter.
                if(value <= 0L) {
                    return;
                }

                PlayerPrefs.SetLong ("skmgpmad", value);
                PlayerPrefs.Flush ();
            }
        }

        // 次回ムービー再生可能フラグ
        public bool IsPlayableMovieAd {
            get {
                System.TimeSpan ts = new System.TimeSpan(TimeManager.Instance.CurrentTime - MiniGameManager.Instance.PlayMoveAdDateTime);
                // Playable once at least two hours have passed since the stamp; both values are
                // treated as ticks by TimeSpan.
                return 2d <= ts.TotalHours;
            }
            set {
                // Setting false records the current time and starts the two-hour wait; setting
                // true changes nothing.
                if (!value) {
                    MiniGameManager.Instance.PlayMoveAdDateTime = TimeManager.Instance.CurrentTime;
                }
            }
        }

        // ミニゲーム前の成績ランク
        public string BeforeMiniGameGradeStr {
            get;
            set;
        }

        // 現在のミニゲーム
        public MiniGameClass CurrentGame {
            get;
            set;
        }

        public int XpBonusRatio {
            get;
            private set;
        }

        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake() {
            base.Awake();

            // dictionary にゲームを格納
            MiniGames.Clear ();
            foreach (JsonNode item in LoadManager.Instance.GetJson(LoadManager.JsonType.MINIGAMES)) {
                MiniGameClass node = new MiniGameClass (item);
                // Duplicate keys in the MINIGAMES JSON throw on Add. The dictionary is static, so
                // it is cleared first for a second Awake.
                MiniGames.Add (node.Key, node);
            }

            JsonNode jsonNode = LoadManager.Instance.GetJson(LoadManager.JsonType.MINIGAME_COMMON);
            Grages = new string[jsonNode["Grade"].Count];
            for(int i = 0; i < jsonNode["Grade"].Count; i++) {
                Grages[i] = jsonNode["Grade"][i].Get<string>();
            }

            // AddXpBonus is stored as a JSON string and parsed here; a non-numeric value makes
            // int.Parse throw during Awake.
            MiniGameManager.Instance.XpBonusRatio = int.Parse(jsonNode ["AddXpBonus"].Get<string> ());
        }

        /// <summary>
        /// Update
        /// </summary>
        void Update() {
            if (MiniGameManager.Instance.IsEnableLifeTimeUpdate && TutorialManager.Instance.IsStoreEnded) {
                // diff is the real time in seconds since the last moment credited to LifeTime.
                float diff = TimeManager.RealTimeSinceLoadStartReal - TmpRealtimeSinceStartup;

                // 1秒置きに更新処理を行う
                if (1f < diff) {
                    // The whole diff, not just one second, is converted to ticks and the mark
                    // moves to now, so no time is lost. For example, 1.2 s adds 12,000,000 ticks.
                    MiniGameManager.Instance.LifeTime += (long)(diff * 10000000f);
                    TmpRealtimeSinceStartup = TimeManager.RealTimeSinceLoadStartReal;
                }
            }
        }

        public static string[] Grages;

        /// <summary>
        /// ミニゲームを初期化する
        /// </summary>
        /// <param name="miniGame">ミニゲーム詳細</param>
        public void InitCurrentGame(MiniGameClass miniGame) {
            MiniGameManager.Instance.CurrentGame = miniGame;
        }

        /// <summary>
        /// 成績ランクを取得する
        /// </summary>
        /// <param name="gradeInt">成績ランクインデックス</param>
        /// <returns>成績ランク</returns>
        public string GetGradeStr(int gradeInt) {
            // Indexes past the end return the last grade name, so grades beyond the list stay at
            // the highest one.
            if (Grages.Length <= gradeInt) {
                return Grages [Grages.Length - 1];
            } else {
                return Grages [gradeInt];
            }
        }

        /// <summary>
        /// 「ライフ時間」の更新を行うか
        /// </summary>
        public bool IsEnableLifeTimeUpdate {
            get;
            set;
        }
    }
}
