/*
 * Keeps the game's screen-flow state and a set of saved player values in a singleton built on
 * BaseManagerBehaviour. OnSwitchEvent and OnBackEvent move through a static ten-slot history whose
 * slot 0 is the current event, and each switch asks UIManager to redraw. Coin, XP, XP ratio, death
 * count and grade index are cached in static fields on first read from PlayerPrefs, and every set
 * writes them back and flushes. The level lives only in memory. On Android, Update turns the back
 * key on the home screen into a quit confirmation and delays the actual quit by a few frames.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
    public class GameManager : BaseManagerBehaviour<GameManager> {
        protected override void Awake() {
            base.Awake();

            // ウィンドウサイズを変更できないようにする
            Screen.fullScreen = false;
        }

        void Start() {
            // 接続中の UI を表示する
            GameManager.Instance.OnSwitchEvent (GameEvent.CONNECTING, UIManager.SwitchAnimationType.NONE);
		}
        
        bool m_IsApplicationQuit = false;       // アプリケーション終了フラグ
        /// <summary>
        /// Counts Update calls after the user confirms quitting; it is reset to 0 together with the
        /// flag just before Application.Quit.
        /// </summary>
        int m_ApplicationQuitUpdateFrame = 0;   // アプリケーション終了フリーズ防止カウント

        void Update() {
            if (Application.platform == RuntimePlatform.Android) {
                // The dialog is offered only while the current event is HOME; on other screens
                // Escape is ignored here.
                if (Input.GetKeyDown (KeyCode.Escape) && GameManager.Instance.CurrentGameEvent == GameEvent.HOME) {
                        DialogManager.Instance.ShowSelectDialog (LoadManager.Instance.OnLocalizeText (new string[] { "ApplicatinoQuitText" }), delegate(bool selectYes) {
                            if(selectYes) {
                                // Only the flag is set here, and quitting waits for the frame
                                // counter below. Preferences are flushed first so saved values are
                                // written before the app closes.
                                GameManager.Instance.m_IsApplicationQuit = true;
                                PlayerPrefs.Flush();
                            }
                        });
                }

                if (GameManager.Instance.m_IsApplicationQuit) {
                    GameManager.Instance.m_ApplicationQuitUpdateFrame++;
                    // The counter starts at 0, so Quit runs on the third Update that sees the
                    // flag; the first two only count.
                    if (3 <= GameManager.Instance.m_ApplicationQuitUpdateFrame) {
                        GameManager.Instance.m_IsApplicationQuit = false;
                        GameManager.Instance.m_ApplicationQuitUpdateFrame = 0;

                        Application.Quit();
                    }
                }
            }
		}

        /// <summary>
        /// ゲーム内のイベントを変更する
        /// </summary>
        /// <param name="gameEvent">ゲームイベント</param>
        /// <param name="animType">UIアニメーションタイプ</param>
        public void OnSwitchEvent(GameEvent gameEvent, UIManager.SwitchAnimationType animType = UIManager.SwitchAnimationType.NONE) {
            // A switch to the event already in slot 0 pushes nothing, so repeated switches to the
            // same screen do not fill the history; OnBackEvent relies on this.
            if(CurrentGameEvent != gameEvent) {
                AddGameEventHistory(gameEvent);
            }

            if(!UtilityManager.IsProductionMode) {
                // Reads slots 1 to 5, which always exist because the array has ten slots.
                Debug.Log (
                    "CurrentEvent:" + System.Enum.GetName (typeof(GameEvent), gameEvent)
                    + "\nPreEvent:" + System.Enum.GetName (typeof(GameEvent), GameEventHistory [1])
                    + "\nPre*2Event:" + System.Enum.GetName (typeof(GameEvent), GameEventHistory [2])
                    + "\nPre*3Event:" + System.Enum.GetName (typeof(GameEvent), GameEventHistory [3])
                    + "\nPre*4Event:" + System.Enum.GetName (typeof(GameEvent), GameEventHistory [4])
                    + "\nPre*5Event:" + System.Enum.GetName (typeof(GameEvent), GameEventHistory [5]));
            }

            UIManager.Instance.OnSwitchUI (animType);

            if (gameEvent != GameEvent.HOME) {
                // The home banner ad is hidden on any switch away from HOME; this method never
                // shows it again.
                ThirdPartyManager.Instance.HomeUIAdBanner.Hide ();
            }
        }

        /// <summary>
        /// 一つ前の UI シーンへ戻る
        /// </summary>
        public void OnBackEvent(UIManager.SwitchAnimationType animType) {
            // History [C, B, A, ...] becomes [B, A, ...]; the following switch sees B already in
            // slot 0, so it redraws without pushing a new entry.
            OnDecreaseEventHistory (1);
            OnSwitchEvent (CurrentGameEvent, animType);
        }

        // ゲームイベントの履歴
        static GameEvent[] _GameEventHistory = new GameEvent[10];

        // 現在のゲームイベント
        public GameEvent CurrentGameEvent {
            get {
                return _GameEventHistory[0];
            }
        }

        // ゲームイベントの履歴
        public GameEvent[] GameEventHistory {
            get {
                // Returns the live array itself, so a caller that writes into it changes the
                // history.
                return _GameEventHistory;
            }
        }

        /// <summary>
        /// ゲームイベントの履歴を追加する
        /// </summary>
        /// <param name="gameEvent">ゲームイベント</param>
        void AddGameEventHistory(GameEvent gameEvent) {
            // Shifts every entry one slot toward the end, walking backwards so each value is
            // copied before it is overwritten; the value in slot 9 is dropped. Example: adding C
            // to [B, A, ...] gives [C, B, A, ...].
            for (int i = _GameEventHistory.Length - 1; i > 0; i--) {
                GameEvent nextEvent = _GameEventHistory[i - 1];
                _GameEventHistory[i] = nextEvent;
            }
            _GameEventHistory[0] = gameEvent;
        }

        /// <summary>
        /// ゲームイベントの指定した履歴を削除する
        /// </summary>
        /// <param name="decreaseCount">減らす配列数</param>
        public void OnDecreaseEventHistory(int decreaseCount = 1) {
            // Shifts entries left by decreaseCount; the last decreaseCount slots keep their
            // previous values, so the tail repeats older entries. With 1, [C, B, A, ...] becomes
            // [B, A, ...]; with 0 nothing moves, and with 10 or more the loop does not run.
            for (int i = decreaseCount; i < _GameEventHistory.Length; i++) {
                GameEvent nextEvent = _GameEventHistory [i];
                _GameEventHistory [i - decreaseCount] = nextEvent;
            }
        }

        // 現在の所持コイン
        static int _currentCoin = -1;
        // 現在のコイン数を管理する
        public int CurrentCoin {
            get {
                // -1 marks "not loaded yet"; any negative cached value, including a stored
                // negative, makes the next read go back to PlayerPrefs.
                if (_currentCoin < 0) {
                    _currentCoin = PlayerPrefs.GetInt ("skcc", 0);
                }
                return _currentCoin;
            }
            set {
                // The value is written and flushed before the cache is updated, so the cache holds
                // only values already handed to PlayerPrefs.
                PlayerPrefs.SetInt ("skcc", value);
                PlayerPrefs.Flush ();
                _currentCoin = value;
            }
        }
        
        // 現在のXP
        static int _currentXp = -1;
        // 現在のXPを管理する
        public int CurrentXp {
            get {
                // Uses the same lazy-load pattern as CurrentCoin, under its own key.
                if (_currentXp < 0) {
                    _currentXp = PlayerPrefs.GetInt ("skcx", 0);
                }
                return _currentXp;
            }
            set {
                PlayerPrefs.SetInt ("skcx", value);
                PlayerPrefs.Flush ();
                _currentXp = value;
            }
        }

        // 現在のレベル
        static int _currentLevel = -1;
        // 現在のレベル
        public int CurrentLevel {
            get {
                return _currentLevel;
            }
            set {
                // Only raises the level, and a value equal to or below the current one is ignored.
                // Nothing is saved, so the level starts at -1 on each run.
                if(_currentLevel < value) {
                    _currentLevel = value;
                }
            }
        }
        
        // 現在のXP上昇比率
        public static int _currentXpUpRatio = -1;
        // 現在のXP上昇比率を管理する
        public int CurrentXpUpRatio {
            get {
                // Here the reload threshold is 100 rather than 0. Any cached ratio below 100,
                // including the initial -1, is read again from PlayerPrefs with 100 as the
                // default. A stored 150 multiplies XP by 1.5 where SoulManager uses it.
                if (_currentXpUpRatio < 100) {
                    _currentXpUpRatio = PlayerPrefs.GetInt ("skcxur", 100);
                }
                return _currentXpUpRatio;
            }
            set {
                PlayerPrefs.SetInt ("skcxur", value);
                PlayerPrefs.Flush ();
                _currentXpUpRatio = value;
            }
        }

        // 死亡回数（ゲームオーバーの回数）
        static int _deadCound = -1;
        // 死亡回数（ゲームオーバーの回数）を管理する
        public int DeadCound {
            get {
                if (_deadCound < 0) {
                    _deadCound = PlayerPrefs.GetInt ("skdc", 0);
                }
                return _deadCound;
            }
            set {
                PlayerPrefs.SetInt ("skdc", value);
                PlayerPrefs.Flush ();
                _deadCound = value;
            }
        }

        // 現在の成績インデックス
        static int _currentGradeInt = -1;
        // 現在の成績インデックスを管理する
        public int CurrentGradeInt {
            get {
                if (_currentGradeInt < 0) {
                    _currentGradeInt = PlayerPrefs.GetInt ("skgi", 0);
                }
                return _currentGradeInt;
            }
            set {
                // Negative grade indexes are clamped to 0 before saving, so the -1 "not loaded"
                // marker is never written by this setter.
                if (value < 0) {
                    value = 0;
                }
                PlayerPrefs.SetInt ("skgi", value);
                PlayerPrefs.Flush ();
                _currentGradeInt = value;
            }
        }
    }
}
