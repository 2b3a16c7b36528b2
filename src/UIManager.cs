/*
 * Drives screen-level UI: it holds the parent of every panel group, and on each game-event change
 * InitSwitchUI hides the prior event's panels, shows the new event's and calls the matching
 * controller's OnInit. OnSwitchUI runs that at once or, for FADE, SPRITE or FLASH, starts
 * SwitchAnimation on GameManager: the in-animation's callback runs InitSwitchUI, the coroutine
 * waits for IsSwitchUICompleted, then the out-animation sets IsSwitchUIEnded so actions queued
 * with OnSwitchUIEndedCallback fire. A static read-once flag behind IsClickEnable carries the
 * click lock used by the iTween button press and shake helpers. Awake publishes
 * CanvasCameraAnchors, the camera anchor rect converted to canvas offsets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Solleren
{
    // UI 관련 클래스
    public class UIManager : BaseManagerBehaviour<UIManager>
    {
        /// <summary>
        /// Anchor rect read once in Awake to build CanvasCameraAnchors; only its anchorMin and
        /// anchorMax feed the conversion, not its size.
        /// </summary>
        [SerializeField]
        private RectTransform CanvasCameraAnchorsRT;
        /// <summary>
        /// Each child of this object is a layer holding panel groups; Start and the script-error
        /// reset in InitSwitchUI walk two levels down and keep only children named CommonUIParent
        /// active.
        /// </summary>
        [SerializeField]
        private Transform OrderUIParent;
        /// <summary>
        /// This and the parents below are whole panel groups that InitSwitchUI turns on and off
        /// with SetActive; the content inside is set up by the matching controller's OnInit, which
        /// InitSwitchUI calls after activating the group.
        /// </summary>
        [SerializeField]
        private Transform ConnectingUIParent;
        [SerializeField]
        private Transform TitleUIParent;
        [SerializeField]
        private Transform HomeUIParent;
        [SerializeField]
        private Transform StoreUIParent;
        [SerializeField]
        private Transform BooksUIParent;
        [SerializeField]
        private Transform TalkUIParent;        
        [SerializeField]
        private Transform MiniGamePrePareUIParent;
        [SerializeField]
        private Transform MiniGame2UIParent;
        [SerializeField]
        private Transform LoseUIParent;
        [SerializeField]
        private Transform DeadResultUIParent;
        [SerializeField]
        private Transform SettingUIParent;
        [SerializeField]
        private Transform PurchaseUIParent;
        [SerializeField]
        private Transform PlayerEvolveUIParent;
        [SerializeField]
        private Transform FeverUIParent;
        [SerializeField]
        private Transform EnemyBattleUIParent;
        [SerializeField]
        private Transform CameraUIParent;
        [SerializeField]
        private Transform DialogUIParent;
        [SerializeField]
        private Transform TutorialUIParent;
        [SerializeField]
        private Transform EndingUIParent;
        [SerializeField]
        private Transform GachaUIParent;

        public RectTransform GameMasterRectTransform = null;        

        /// <summary>
        /// Static so other code can read it without the instance; it stays null until this
        /// manager's Awake has run.
        /// </summary>
        public static CanvasAnchors CanvasCameraAnchors = null;

        /// <summary>
        /// Static backing field shared through the instance property IsClickEnable; reading that
        /// property clears it.
        /// </summary>
        private static bool _IsClickEnable;
        /// <summary>
        /// Single target for the shake animation: starting a new shake replaces it, so updates from
        /// an overlapping earlier shake also move the latest button.
        /// </summary>
        private RectTransform m_UnClickButtonRectTransform = null;

        /// <summary>
        /// Holds a RectTransform's anchorMax and anchorMin as copied at construction, so later
        /// changes to the rect are not reflected.
        /// </summary>
        public class Anchors
        {
            public Vector2 Max;
            public Vector2 Min;

            public Anchors(RectTransform rect)
            {
                this.Max = rect.anchorMax;
                this.Min = rect.anchorMin;
            }

            public Anchors(Vector2 max, Vector2 min)
            {
                this.Max = max;
                this.Min = min;
            }
        }

        /// <summary>
        /// Converts a rect's normalized anchors into signed offsets from the canvas centre in
        /// reference units: distance from 0.5 times the reference size, negative on the left or
        /// lower half. Example: anchorMin.x 0.1 gives abs(0.5 - 0.1) * 1242 = 496.8, flipped to
        /// -496.8; anchorMax.x 0.9 gives +496.8; an anchor of exactly 0.5 gives 0.
        /// </summary>
        public class CanvasAnchors
        {
            public Vector2 Min;
            public Vector2 Max;

            public CanvasAnchors(RectTransform rect)
            {
                // 캔버스 레퍼런스 해상도 1242 기준
                float min_x = Mathf.Abs(0.5f - rect.anchorMin.x) * 1242;
                // Height uses Config.SCREEN_CANVAS_SCALER_Y in place of the fixed 1242 used for
                // width.
                float min_y = Mathf.Abs(0.5f - rect.anchorMin.y) * Config.SCREEN_CANVAS_SCALER_Y;
                float max_x = Mathf.Abs(0.5f - rect.anchorMax.x) * 1242;
                float max_y = Mathf.Abs(0.5f - rect.anchorMax.y) * Config.SCREEN_CANVAS_SCALER_Y;

                // Abs dropped the side, so the sign is restored here: anchors below the centre
                // line become negative offsets.
                if (rect.anchorMin.x < 0.5f)
                {
                    min_x *= -1;
                }

                if (rect.anchorMin.y < 0.5f)
                {
                    min_y *= -1;
                }

                if (rect.anchorMax.x < 0.5f)
                {
                    max_x *= -1;
                }

                if (rect.anchorMax.y < 0.5f)
                {
                    max_y *= -1;
                }

                this.Min = new Vector2(min_x, min_y);
                this.Max = new Vector2(max_x, max_y);
            }
        }

        public enum GameMasterAnimation
        {
            NONE,
            TALKING,
            QUIET,
            OPEN_MOUSE,
            COIN_APPLY
        }

        /// <summary>
        /// Chooses how OnSwitchUI transitions: NONE switches at once with no animation, while the
        /// other three select the in/out animation pair in SwitchAnimation.
        /// </summary>
        public enum SwitchAnimationType
        {
            NONE,
            FADE,
            FLASH,
            SPRITE
        }

        /// <summary>
        /// CanvasCameraAnchors is built in Awake so it exists before any Start method reads it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Built once; later changes to the rect's anchors do not update it.
            CanvasCameraAnchors = new CanvasAnchors(this.CanvasCameraAnchorsRT);
        }

        /// <summary>
        /// Resets every order layer to only its common UI, then arms the 3-second timeout in
        /// SwitchAnimation; until this runs IsSwitchErrorHandlingAble is false, so a stuck switch
        /// would wait with no limit.
        /// </summary>
        void Start()
        {
            // 1. 공용 UI 만 빼고 비활성화
            foreach (Transform orderUITransform in UIManager.Instance.OrderUIParent)
            {
                foreach (Transform childUITransform in orderUITransform)
                {
                    // The comparison both hides and shows: a child named CommonUIParent is turned
                    // on, every other child off.
                    childUITransform.gameObject.SetActive(childUITransform.name == "CommonUIParent");
                }
            }

            UIManager.Instance.IsSwitchErrorHandlingAble = true;
        }

        /// <summary>
        /// Reads GameManager.CurrentGameEvent and, for several events, GameEventHistory[1] as the
        /// event being left, then toggles panel parents and calls controller OnInit methods. Events
        /// without a case do nothing. Some branches hand off to another event through
        /// GameManager.OnSwitchEvent instead, such as skipping finished tutorial steps. Runs either
        /// directly from OnSwitchUI or from the in-animation callback in SwitchAnimation.
        /// </summary>
        private void InitSwitchUI()
        {
            // 1. 이벤트 스위칭에 따라 UI 초기화
            switch (GameManager.Instance.CurrentGameEvent)
            {
                // 1.1. 진행 UI 초기화
                case GameEvent.HOME:
                    // 이전 이벤트 종료
                    switch (GameManager.Instance.GameEventHistory[1])
                    {
                        // Only the panel group of the event being left is hidden; a prior event
                        // with no case here leaves every panel as it is.
                        case GameEvent.TITLE:
                            UIManager.Instance.TitleUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.STORE:
                        case GameEvent.STORE_MINIGAME:
                        case GameEvent.STORE_ENEMY:
                        case GameEvent.STORE_ENEMY_COUNT:
                        case GameEvent.STORE_EX_ITEM:
                            UIManager.Instance.StoreUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.MINIGAME_PREPARE:
                            UIManager.Instance.MiniGamePrePareUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.MINIGAME2_WIN:
                            UIManager.Instance.MiniGame2UIParent.gameObject.SetActive(false);
                            break;

                        // MINIGAME_LOSE shows the lose group without hiding minigame 2, so both
                        // are hidden on the way home.
                        case GameEvent.MINIGAME_LOSE:
                            UIManager.Instance.MiniGame2UIParent.gameObject.SetActive(false);
                            UIManager.Instance.LoseUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.BOOKS_CHARACTER:
                        case GameEvent.BOOKS_LOSE:
                            UIManager.Instance.BooksUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.SETTING:
                            UIManager.Instance.SettingUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.PURCHASE:
                            UIManager.Instance.PurchaseUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.PLAYER_EVOLVE:
                        case GameEvent.NEW_CHARACTER:
                            UIManager.Instance.PlayerEvolveUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.NEW_CHARACTER_TALK:
                            UIManager.Instance.TalkUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.ENEMY_BATTLE:
                            UIManager.Instance.EnemyBattleUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.ENEMY_BATTLE_LOSE_RESULT:
                            UIManager.Instance.DeadResultUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.CAMERA:
                            UIManager.Instance.CameraUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.DIALOG_COIN_PRESENT:
                        case GameEvent.DIALOG_FEVER_PREPARE:
                        case GameEvent.DIALOG_APP_REVIEW:
                            UIManager.Instance.DialogUIParent.gameObject.SetActive(false);
                            break;

                        case GameEvent.ENDING_TALK:
                            UIManager.Instance.TalkUIParent.gameObject.SetActive(false);
                            break;
                    }

                    // Home is re-initialised for every prior event, including those with no case
                    // above.
                    HomeUIController.Instance.OnInit();
                    
                    break;

                // 1.2 연결 UI 초기화
                case GameEvent.CONNECTING:
                    // Coming back from the network-error dialog, history is trimmed by two and the
                    // dialog hidden before the connecting panel is shown.
                    if(GameManager.Instance.GameEventHistory[1] == GameEvent.DIALOG_NETWORK_ERROR)
                    {
                        GameManager.Instance.OnDecreaseEventHistory(2);
                        UIManager.Instance.DialogUIParent.gameObject.SetActive(false);
                    }

                    UIManager.Instance.ConnectingUIParent.gameObject.SetActive(true);
                    ConnectingUIController.Instance.OnInit();
                    break;

                // CONNECTED is the one branch here that sets IsSwitchUICompleted itself, which
                // releases the wait loop in SwitchAnimation; its three paths differ only in
                // whether a follow-up switch is queued and in the click flag.
                case GameEvent.CONNECTED:
                    UIManager.Instance.ConnectingUIParent.gameObject.SetActive(false);
                    GameManager.Instance.OnDecreaseEventHistory(2);

                    // 스킵 여부 확인
                    if(!TutorialManager.Instance.IsStoreEnded)
                    {
                        // Queued rather than called now, so the fade to TUTORIAL_TALK starts only
                        // after this switch's out-animation sets IsSwitchUIEnded.
                        UIManager.Instance.OnSwitchUIEndedCallback(delegate
                        {
                            GameManager.Instance.OnSwitchEvent(GameEvent.TUTORIAL_TALK, SwitchAnimationType.FADE);
                        });

                        // Clicks stay locked while a follow-up switch is pending; only the last
                        // path opens them at once.
                        UIManager.Instance.IsClickEnable = false;
                        UIManager.Instance.IsSwitchUICompleted = true;
                    }
                    else if(GameManager.Instance.CurrentGameEvent == GameEvent.AWAKE)
                    {
                        UIManager.Instance.OnSwitchUIEndedCallback(delegate
                        {
                            GameManager.Instance.OnSwitchEvent(GameEvent.TITLE, SwitchAnimationType.FADE);
                        });

                        UIManager.Instance.IsClickEnable = false;
                        UIManager.Instance.IsSwitchUICompleted = true;
                    }
                    else
                    {
                        UIManager.Instance.IsClickEnable = true;
                        UIManager.Instance.IsSwitchUICompleted = true;
                    }
                    
                    break;

                // 1.3. 타이틀 UI 초기화
                case GameEvent.TITLE:
                    // 스크립트 에러인 경우
                    if (GameManager.Instance.GameEventHistory[1] == GameEvent.DIALOG_SCRIPT_ERROR)
                    {
                        // 공용 UI 만 빼고 비활성화
                        foreach (Transform orderUITransform in UIManager.Instance.OrderUIParent)
                        {
                            foreach (Transform childUITransform in orderUITransform)
                            {
                                childUITransform.gameObject.SetActive(childUITransform.name == "CommonUIParent");
                            }
                        }
                    }

                    if (GameManager.Instance.GameEventHistory[1] == GameEvent.TUTORIAL_TALK)
                    {
                        UIManager.Instance.TalkUIParent.gameObject.SetActive(false);
                    }

                    // Title and home are shown together; the title group is hidden later when HOME
                    // is entered with TITLE as the prior event.
                    UIManager.Instance.TitleUIParent.gameObject.SetActive(true);
                    UIManager.Instance.HomeUIParent.gameObject.SetActive(true);

                    TitleUIController.Instance.OnInit();
                    HomeUIController.Instance.OnInit();                    
                    break;

                // 1.4. 튜토리얼 대화 이벤트
                case GameEvent.TUTORIAL_TALK:
                    // A finished talk step skips straight to TITLE; otherwise the talk panel is
                    // shown and initialised.
                    if(!TutorialManager.Instance.IsTalkEnded)
                    {
                        UIManager.Instance.TalkUIParent.gameObject.SetActive(true);
                        TalkUIController.Instance.OnInit();
                    }
                    else
                    {
                        GameManager.Instance.OnSwitchEvent(GameEvent.TITLE, SwitchAnimationType.FADE);
                    }
                    break;

                // 1.5. 튜토리얼 적 탭 이벤트
                case GameEvent.TUTORIAL_ENEMIES_TAP:
                    // Finished tutorial steps chain forward with no animation: ENEMIES_TAP goes to
                    // EVOLVE, EVOLVE to STORE, STORE to HOME, so a player who has done them all
                    // passes through each case and lands on HOME.
                    if (!TutorialManager.Instance.IsEnemiesTapEnded)
                    {
                        if(!UIManager.Instance.TutorialUIParent.gameObject.activeSelf)
                        {
                            UIManager.Instance.TutorialUIParent.gameObject.SetActive(true);
                        }
                       
                        TutorialUIController.Instance.OnInit();
                        HomeUIController.Instance.OnInit();
                    }
                    else
                    {
                        GameManager.Instance.OnSwitchEvent(GameEvent.TUTORIAL_EVOLVE, SwitchAnimationType.NONE);
                    }
                    break;

                // 1.6. 튜토리얼 진화 이벤트
                case GameEvent.TUTORIAL_EVOLVE:
                    if (!TutorialManager.Instance.IsEvolveEnded)
                    {
                        if (!UIManager.Instance.TutorialUIParent.gameObject.activeSelf)
                        {
                            UIManager.Instance.TutorialUIParent.gameObject.SetActive(true);
                        }

                        TutorialUIController.Instance.OnInit();
                    }
                    else
                    {
                        GameManager.Instance.OnSwitchEvent(GameEvent.TUTORIAL_STORE, SwitchAnimationType.NONE);
                    }
                    break;

                // 1.7. 튜토리얼 상점 이벤트
                case GameEvent.TUTORIAL_STORE:
                    if (!TutorialManager.Instance.IsStoreEnded)
                    {
                        if (!UIManager.Instance.TutorialUIParent.gameObject.activeSelf)
                        {
                            UIManager.Instance.TutorialUIParent.gameObject.SetActive(true);
                        }

                        TalkUIParent.gameObject.SetActive(false);

                        HomeUIController.Instance.OnInit();
                        TutorialUIController.Instance.OnInit();
                    }
                    else
                    {
                        GameManager.Instance.OnSwitchEvent(GameEvent.HOME, SwitchAnimationType.NONE);
                    }
                    break;

                // 1.8. 구매 UI 초기화
                case GameEvent.PURCHASE:

                    // Purchase can be opened from the store or any of its tabs; then the store
                    // group is hidden here, and the store cases below hide purchase again when it
                    // is the prior event.
                    if (GameManager.Instance.GameEventHistory[1] == GameEvent.STORE
                        || GameManager.Instance.GameEventHistory[1] == GameEvent.STORE_ENEMY
                        || GameManager.Instance.GameEventHistory[1] == GameEvent.STORE_ENEMY_COUNT
                        || GameManager.Instance.GameEventHistory[1] == GameEvent.STORE_MINIGAME
                        || GameManager.Instance.GameEventHistory[1] == GameEvent.STORE_EX_ITEM)
                    {
                        UIManager.Instance.StoreUIParent.gameObject.SetActive(false);
                    }

                    UIManager.Instance.PurchaseUIParent.gameObject.SetActive(true);

                    HomeUIController.Instance.OnInit();
                    PurchaseUIController.Instance.OnInit();
                    break;

                // 1.9. 미니 게임 준비 UI 초기화
                case GameEvent.MINIGAME_PREPARE:
                    UIManager.Instance.MiniGamePrePareUIParent.gameObject.SetActive(true);

                    HomeUIController.Instance.OnInit();
                    MiniGamePrePareUIController.Instance.OnInit();
                    break;

                // 1.10. 미니 게임 대화 이벤트
                case GameEvent.MINIGAME_TALK:
                    // The prepare panel is hidden on both paths before the choice below.
                    UIManager.Instance.MiniGamePrePareUIParent.gameObject.SetActive(false);

                    // With BattleCount above 1 the talk is skipped and minigame 2 readies at once;
                    // at 1 or less the talk panel is shown and the minigame's Key is sent to
                    // analytics.
                    if (MiniGameManager.Instance.CurrentGame.BattleCount > 1)
                    {
                        GameManager.Instance.OnSwitchEvent(GameEvent.MINIGAME2_READY, SwitchAnimationType.NONE);
                    }
                    else
                    {
                        UIManager.Instance.TalkUIParent.gameObject.SetActive(true);
                        TalkUIController.Instance.OnInit();
                        ThirdPartyManager.Instance.AnalyticsMinigame(MiniGameManager.Instance.CurrentGame.Key);
                    }

                    break;

                // 1.11. 미니 게임 2 준비 UI 초기화
                case GameEvent.MINIGAME2_READY:
                    // Hides the talk panel opened by MINIGAME_TALK and shows the minigame 2 group;
                    // the MINIGAME2, FINISH and WIN cases do not toggle it, they only re-init its
                    // controller.
                    UIManager.Instance.TalkUIParent.gameObject.SetActive(false);
                    UIManager.Instance.MiniGame2UIParent.gameObject.SetActive(true);

                    MiniGame2UIController.Instance.OnInit();
                    break;

                // 1.12. 미니 게임 2 UI 초기화
                case GameEvent.MINIGAME2:
                case GameEvent.MINIGAME2_FINISH:
                    MiniGame2UIController.Instance.OnInit();
                    break;

                // 1.13. 미니 게임 2 승리
                case GameEvent.MINIGAME2_WIN:
                    MiniGame2UIController.Instance.OnInit();
                    break;

                // Shown without hiding anything; HOME later hides both the lose and minigame 2
                // groups.
                case GameEvent.MINIGAME_LOSE:
                    UIManager.Instance.LoseUIParent.gameObject.SetActive(true);
                    LoseUIController.Instance.OnInit();
                    break;


                case GameEvent.FEVER:
                    UIManager.Instance.FeverUIParent.gameObject.SetActive(true);

                    FeverUIController.Instance.OnInit();
                    HomeUIController.Instance.OnInit();
                    break;

                case GameEvent.STORE:

                    if(GameManager.Instance.GameEventHistory[1] == GameEvent.PURCHASE)
                    {
                        UIManager.Instance.PurchaseUIParent.gameObject.SetActive(false);
                    }

                    UIManager.Instance.StoreUIParent.gameObject.SetActive(true);

                    HomeUIController.Instance.OnInit();
                    StoreUIController.Instance.OnInit();

                    // While the tutorial's store step is unfinished, the tutorial layer is hidden
                    // as the store opens.
                    if(!TutorialManager.Instance.IsStoreEnded)
                    {
                        TutorialUIParent.gameObject.SetActive(false);
                    }

                    break;

                case GameEvent.STORE_MINIGAME:
                case GameEvent.STORE_ENEMY:
                case GameEvent.STORE_ENEMY_COUNT:
                case GameEvent.STORE_EX_ITEM:
                    // Returning to a store tab restores the store group when purchase or gacha is
                    // the prior event; in every case the store controller is re-initialised.
                    if (GameManager.Instance.GameEventHistory[1] == GameEvent.PURCHASE)
                    {
                        UIManager.Instance.PurchaseUIParent.gameObject.SetActive(false);
                        UIManager.Instance.StoreUIParent.gameObject.SetActive(true);

                        HomeUIController.Instance.OnInit();
                    }

                    if (GameManager.Instance.GameEventHistory[1] == GameEvent.GACHA)
                    {
                        UIManager.Instance.StoreUIParent.gameObject.SetActive(true);
                        UIManager.Instance.GachaUIParent.gameObject.SetActive(false);

                        HomeUIController.Instance.OnInit();
                        // Gacha is left through its controller's OnCleanUp rather than OnInit.
                        GachaUIController.Instance.OnCleanUp();
                    }

                    StoreUIController.Instance.OnInit();
                    break;


                // 1.14. 도감 UI 초기화
                case GameEvent.BOOKS_CHARACTER:
                case GameEvent.BOOKS_LOSE:
                    UIManager.Instance.BooksUIParent.gameObject.SetActive(true);

                    HomeUIController.Instance.OnInit();
                    BooksUIController.Instance.OnInit();
                    break;

                // 1.15. 설정 UI 초기화
                case GameEvent.SETTING:
                    UIManager.Instance.SettingUIParent.gameObject.SetActive(true);

                    HomeUIController.Instance.OnInit();
                    SettingUIController.Instance.OnInit();
                    break;

                // 1.16. 카메라 UI 초기화
                case GameEvent.CAMERA:
                    UIManager.Instance.CameraUIParent.gameObject.SetActive(true);

                    HomeUIController.Instance.OnInit();
                    CameraUIController.Instance.OnInit();
                    break;

                // 1.17. 진화 UI 초기화
                case GameEvent.PLAYER_EVOLVE:
                    UIManager.Instance.PlayerEvolveUIParent.gameObject.SetActive(true);

                    PlayerEvolveUIController.Instance.OnInit();
                    HomeUIController.Instance.OnInit();
                    break;

                // Only the evolve controller is re-initialised; no panel is toggled.
                case GameEvent.NEW_CHARACTER:                        
                    PlayerEvolveUIController.Instance.OnInit();
                    break;

                case GameEvent.NEW_CHARACTER_TALK:
                    // Evolve is closed through its controller before its group is hidden, then
                    // home and the talk panel are set up.
                    PlayerEvolveUIController.Instance.OnClose();
                    UIManager.Instance.PlayerEvolveUIParent.gameObject.SetActive(false);
                    HomeUIController.Instance.OnInit();

                    UIManager.Instance.TalkUIParent.gameObject.SetActive(true);
                    TalkUIController.Instance.OnInit();
                    break;

                // 1.18. 적 전투 UI 초기화
                case GameEvent.ENEMY_BATTLE:
                    UIManager.Instance.EnemyBattleUIParent.gameObject.SetActive(true);
                    
                    EnemyBattleUIController.Instance.OnInit();
                    HomeUIController.Instance.OnInit();
                    break;

                // 1.19. 적 전투 패배 UI 초기화
                case GameEvent.ENEMY_BATTLE_LOSE:
                    UIManager.Instance.LoseUIParent.gameObject.SetActive(true);
                    
                    LoseUIController.Instance.OnInit();                    
                    break;

                // Battle and lose groups are both hidden before the talk opens;
                // ENEMY_BATTLE_LOSE_RESULT then swaps talk for the result group, which HOME hides.
                case GameEvent.ENEMY_BATTLE_LOSE_TALK:
                    UIManager.Instance.EnemyBattleUIParent.gameObject.SetActive(false);
                    UIManager.Instance.LoseUIParent.gameObject.SetActive(false);
                    UIManager.Instance.TalkUIParent.gameObject.SetActive(true);

                    TalkUIController.Instance.OnInit();
                    break;

                case GameEvent.ENEMY_BATTLE_LOSE_RESULT:
                    UIManager.Instance.TalkUIParent.gameObject.SetActive(false);
                    UIManager.Instance.DeadResultUIParent.gameObject.SetActive(true);

                    LoseResultUIController.Instance.OnInit();
                    break;

                // These two dialogs also re-init home first; the coin, network and script-error
                // dialogs below only show the dialog.
                case GameEvent.DIALOG_FEVER_PREPARE:
                case GameEvent.DIALOG_APP_REVIEW:
                    HomeUIController.Instance.OnInit();
                    UIManager.Instance.DialogUIParent.gameObject.SetActive(true);
                    DialogUIController.Instance.OnInit();

                    break;

                case GameEvent.DIALOG_COIN_PRESENT:
                case GameEvent.DIALOG_NETWORK_ERROR:
                case GameEvent.DIALOG_SCRIPT_ERROR:
                    UIManager.Instance.DialogUIParent.gameObject.SetActive(true);
                    DialogUIController.Instance.OnInit();
                    break;

                // The minigame 2 group is hidden as the ending begins; ENDING_TALK then swaps the
                // ending panel for talk.
                case GameEvent.ENDING_PROLOGUE:
                    UIManager.Instance.MiniGame2UIParent.gameObject.SetActive(false);

                    UIManager.Instance.EndingUIParent.gameObject.SetActive(true);
                    EndingUIController.Instance.OnInit();
                    break;

                case GameEvent.ENDING_TALK:
                    UIManager.Instance.EndingUIParent.gameObject.SetActive(false);

                    UIManager.Instance.TalkUIParent.gameObject.SetActive(true);
                    TalkUIController.Instance.OnInit();
                    break;

                // Gacha replaces the store group; the store tab cases bring the store back when
                // GACHA is the prior event.
                case GameEvent.GACHA:
                    UIManager.Instance.StoreUIParent.gameObject.SetActive(false);

                    UIManager.Instance.GachaUIParent.gameObject.SetActive(true);
                    HomeUIController.Instance.OnInit();
                    GachaUIController.Instance.OnInit();
                    break;

            }
        }

        /// <summary>
        /// Read-once flag: the getter returns the stored value and clears it, so a second read
        /// returns false unless something set it true in between. A check like if (IsClickEnable)
        /// therefore uses up the permission.
        /// </summary>
        public bool IsClickEnable
        {
            get
            {
                // 1. 값을 Get 하면 무조건 false 처리
                bool ret = UIManager._IsClickEnable;
                UIManager._IsClickEnable = false;

                return ret;
            }
            set
            {
                UIManager._IsClickEnable = value;
            }
        }

        /// <summary>
        /// True from the start of SwitchAnimation until its out-animation callback or forced end;
        /// while true, OnSwitchUI applies switches without starting another animation.
        /// </summary>
        public bool IsSwitchUICalled { get; private set; }
        /// <summary>
        /// Must turn true, set by the CONNECTED branch or from outside, for SwitchAnimation to play
        /// its out-animation; the wait loop clears it again when it sees it.
        /// </summary>
        public bool IsSwitchUICompleted { get; set; }
        /// <summary>
        /// Set false when a switch animation starts and true when it finishes or is forced to end;
        /// SwitchUIEndedCallback polls it.
        /// </summary>
        private bool IsSwitchUIEnded { get; set; }

        /// <summary>
        /// With NONE, or while an animation is already running, the UI switches at once and no
        /// flags change, so the running animation's wait loop still decides when it ends.
        /// </summary>
        public void OnSwitchUI(SwitchAnimationType type = SwitchAnimationType.NONE)
        {
            // 1. 애니메이션이 없을 경우 바로 초기화
            if (type == SwitchAnimationType.NONE || this.IsSwitchUICalled)
            {
                UIManager.Instance.InitSwitchUI();
                return;
            }

            // 2. 애니메이션 공통 코드 실행
            GameManager.Instance.StartCoroutine(UIManager.Instance.SwitchAnimation(type));
        }

        /// <summary>
        /// Gates the 3-second forced end in SwitchAnimation; false until this manager's Start sets
        /// it.
        /// </summary>
        public bool IsSwitchErrorHandlingAble { get; set; }

        /// <summary>
        /// Resets the three flags, starts the in-animation whose callback runs InitSwitchUI, then
        /// polls every frame. Once IsSwitchUICompleted turns true it plays the matching
        /// out-animation and stops polling; if more than 3 seconds of frame time pass first and
        /// error handling is on, it forces the animation off, marks the switch ended and raises a
        /// script error.
        /// </summary>
        private IEnumerator SwitchAnimation(SwitchAnimationType type)
        {
            // 1. 초기 셋팅
            UIManager.Instance.IsSwitchUICalled = true;
            UIManager.Instance.IsSwitchUICompleted = false;
            UIManager.Instance.IsSwitchUIEnded = false;

            // 2. 각 타입 페이드인 전달
            if (type == SwitchAnimationType.FADE)
            {
                SwitchAnimationUIController.Instance.OnFadeInAnimation(delegate
                {
                    UIManager.Instance.InitSwitchUI();
                });
            }
            else if (type == SwitchAnimationType.SPRITE)
            {
                SwitchAnimationUIController.Instance.OnSpriteInAnimation(delegate
                {
                    UIManager.Instance.InitSwitchUI();
                });
            }
            else if (type == SwitchAnimationType.FLASH)
            {
                SwitchAnimationUIController.Instance.OnFlashInAnimation(delegate
                {
                    UIManager.Instance.InitSwitchUI();
                });
            }

            // 3. 페이드인 완료/강제 종료 시점까지 대기   
            float deltaTime = 0;
            // At 60 fps the 3-second check passes after about 181 frames; with error handling off
            // the loop waits with no limit.
            while (true)
            {
                // 3.1. 정상 초기화 완료
                if (UIManager.Instance.IsSwitchUICompleted)
                {
                    // 3.1.1. 다음 조각 보장
                    UIManager.Instance.IsSwitchUICompleted = false;

                    // 3.1.2. 페이드인 완료 보장
                    if (deltaTime < 0f)
                    {
                        yield return new WaitForSeconds(0f - deltaTime);
                    }

                    // 3.1.3. 각 타입 페이드 아웃
                    if (type == SwitchAnimationType.FADE)
                    {
                        // The flags are cleared only in the out-animation callback, so
                        // IsSwitchUICalled stays true and IsSwitchUIEnded false while it plays.
                        SwitchAnimationUIController.Instance.OnITweenFadeOut(delegate
                        {
                            UIManager.Instance.IsSwitchUICalled = false;
                            UIManager.Instance.IsSwitchUIEnded = true;
                        });
                    }
                    else if(type == SwitchAnimationType.SPRITE)
                    {
                        SwitchAnimationUIController.Instance.OnITweenSpriteOut(delegate
                        {
                            UIManager.Instance.IsSwitchUICalled = false;
                            UIManager.Instance.IsSwitchUIEnded = true;
                        });
                    }
                    else if (type == SwitchAnimationType.FLASH)
                    {
                        SwitchAnimationUIController.Instance.OnITweenFlashOut(delegate
                        {
                            UIManager.Instance.IsSwitchUICalled = false;
                            UIManager.Instance.IsSwitchUIEnded = true;
                        });
                    }

                    // 3.1.4. 완료 종료
                    break;
                }
                // 3.2. 강제 종료 발동 확인
                else if (deltaTime > 3f && UIManager.Instance.IsSwitchErrorHandlingAble == true)
                {
                    // 3.2.1. 강제 종료
                    SwitchAnimationUIController.Instance.OnForceSwitchEnd(type);
                    // On the forced path the ended flags are set at once, without waiting for an
                    // out-animation.
                    UIManager.Instance.IsSwitchUICalled = false;
                    UIManager.Instance.IsSwitchUIEnded = true;

                    // 3.2.2. 강제 종료 에러 메시지 발동
                    UtilityManager.Instance.OnErrorMessage(UtilityManager.ErrorType.SCRIPT_ERROR);

                    // 3.2.3. 완료 종료
                    break;
                }

                // Time is added after the checks, so the first pass runs at zero and each check
                // compares against time already waited.
                deltaTime += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Runs action once after the current switch animation has fully ended; the coroutine is
        /// hosted on GameManager, so it stops if that host is disabled.
        /// </summary>
        public void OnSwitchUIEndedCallback(Action action)
        {
            GameManager.Instance.StartCoroutine(UIManager.Instance.SwitchUIEndedCallback(action));
        }

        /// <summary>
        /// The first check happens inside StartCoroutine before any yield, so if IsSwitchUIEnded is
        /// still true from an earlier switch and no new one has begun, action runs immediately.
        /// Otherwise it checks once per frame at end of frame and keeps waiting while no switch
        /// ends.
        /// </summary>
        private IEnumerator SwitchUIEndedCallback(Action action)
        {
            while (true)
            {
                // 1. 스위칭 완전 종료 확인
                if (UIManager.Instance.IsSwitchUIEnded)
                {
                    // 1.1. 명시적 액션 호출
                    action();

                    // 1.2. 콜백 함수 종료
                    break;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Press feedback: plays the button sound, clears the click flag, grows the button with
        /// easeInBack, and on completion runs action then shrinks it back. With the defaults 1.5
        /// and 0.2, the button reaches 1.5x after 0.2 s, action fires at that peak, and it returns
        /// to 1 after another 0.2 s.
        /// </summary>
        public void OnClickButtonAnimation(Action action, Button targetButton, float scale = 1.5f, float time = 0.2f)
        {
            // SE
            SoundManager.Instance.OnPlay(SoundManager.SEType.BUTTON);

            // Lock Button
            UIManager.Instance.IsClickEnable = false;

            // Bundles what the completion handler needs; iTween hands it back as oncompleteparams.
            Hashtable hash = new Hashtable();
            hash.Add("action", action);
            hash.Add("time", time);
            hash.Add("targetButton", targetButton);

            // iTween calls oncomplete by name on the target object through SendMessage, so the
            // handler name comes from nameof and the target is this manager's GameObject.
            iTween.ScaleTo(targetButton.gameObject, iTween.Hash("scale", Vector3.one * scale, "time", time, "easetype", iTween.EaseType.easeInBack, "oncomplete", nameof(this.ITweenButtonScaleUpComplete), "oncompletetarget", UIManager.Instance.gameObject, "oncompleteparams", hash));
        }

        private void ITweenButtonScaleUpComplete(Hashtable completeParams)
        {
            Action action = (Action)completeParams["action"];
            // action runs before the scale-down starts, while the button is still at its enlarged
            // size.
            action();

            Button targetButton = (Button)completeParams["targetButton"];
            float time = (float)completeParams["time"];
            // The Button itself, not a Hashtable, is passed on, matching the parameter of
            // ITweenButtonScaleDownComplete.
            iTween.ScaleTo(((Button)completeParams["targetButton"]).gameObject, iTween.Hash("scale", Vector3.one, "time", time, "easetype", iTween.EaseType.easeOutBack, "oncomplete", nameof(this.ITweenButtonScaleDownComplete), "oncompletetarget", UIManager.Instance.gameObject, "oncompleteparams", targetButton));
        }

        private void ITweenButtonScaleDownComplete(Button targetButton)
        {
            // Fixes the final scale at one regardless of where the tween stopped.
            targetButton.gameObject.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Same press sequence with explicit vectors: grows to maxScale, runs action, then settles
        /// on finishScale instead of one, so the button can end at a different size.
        /// </summary>
        public void OnClickButtonAnimation(Action action, Button targetButton, Vector3 maxScale, Vector3 finishScale, float time = 0.2f)
        {
            // SE
            SoundManager.Instance.OnPlay(SoundManager.SEType.BUTTON);

            // Lock Button
            UIManager.Instance.IsClickEnable = false;

            Hashtable hash = new Hashtable();
            hash.Add("action", action);
            hash.Add("time", time);
            hash.Add("targetButton", targetButton);
            hash.Add("finishScale", finishScale);

            // OncompleteParam 이어 받기 위해 Hashtable 선언 분리
            iTween.ScaleTo(targetButton.gameObject, iTween.Hash("scale", maxScale, "time", time, "easetype", iTween.EaseType.easeInBack, "oncomplete", nameof(this.ITweenButtonScaleUpV2Complete), "oncompletetarget", UIManager.Instance.gameObject, "oncompleteparams", hash));
        }

        private void ITweenButtonScaleUpV2Complete(Hashtable completeParams)
        {
            Action action = (Action)completeParams["action"];
            action();

            float time = (float)completeParams["time"];
            Vector3 finishScale = (Vector3)completeParams["finishScale"];
            // The same Hashtable is forwarded, so finishScale and targetButton reach the last
            // step.
            iTween.ScaleTo(((Button)completeParams["targetButton"]).gameObject, iTween.Hash("scale", finishScale, "time", time, "easetype", iTween.EaseType.easeOutBack, "oncomplete", nameof(this.ITweenButtonScaleDownV2Complete), "oncompletetarget", UIManager.Instance.gameObject, "oncompleteparams", completeParams));
        }

        private void ITweenButtonScaleDownV2Complete(Hashtable completeParams)
        {
            Button targetButton = (Button)completeParams["targetButton"];
            Vector3 finishScale = (Vector3)completeParams["finishScale"];

            // Fixes the final scale at finishScale regardless of where the tween stopped.
            targetButton.gameObject.transform.localScale = finishScale;
        }

        /// <summary>
        /// Shake feedback with no sound: locks clicks, records the target RectTransform and starts
        /// a chain of nine linear legs; clicks are re-enabled and action runs when the chain ends.
        /// </summary>
        public void OnUnClickButtonAnimation(Action action, Button targetButton, Vector2 to, float time = 0.2f)
        {
            // Lock Button
            UIManager.Instance.IsClickEnable = false;

            // Init
            UIManager.Instance.m_UnClickButtonRectTransform = targetButton.transform.GetComponent<RectTransform>();

            Hashtable parameters = new Hashtable();
            parameters.Add("action", action);
            parameters.Add("from", Vector2.zero);
            parameters.Add("to", to);
            // Each of the nine legs takes an eighth of time, so the default 0.2 s gives 0.025 s
            // per leg and 0.225 s in all.
            parameters.Add("time", time / 8f);
            parameters.Add("count", 9);

            UIManager.Instance.ITweenUnClickButtonAnimation(parameters);
        }

        /// <summary>
        /// Runs once per leg, iTween calling it again on completion with the updated table. The
        /// first call, count 9, tweens from zero to to; later an even count swings from half the
        /// last target to minus half, an odd count from the last target to its opposite. Example
        /// with to (10,0): 0→10, 5→-5, -5→5, 2.5→-2.5, -2.5→2.5, 1.25→-1.25, -1.25→1.25,
        /// 0.625→-0.625, -0.625→0.625, then count 0 ends it.
        /// </summary>
        private void ITweenUnClickButtonAnimation(Hashtable parameters)
        {
            Action action = (Action)parameters["action"];
            Vector2 from = (Vector2)parameters["from"];
            Vector2 to = (Vector2)parameters["to"];
            int count = (int)parameters["count"];
            float time = (float)parameters["time"];

            // 2. 최소 검증
            if (count <= 0)
            {
                // Ending stops any tween still on the button, runs action if given and re-opens
                // clicks.
                iTween.Stop(this.m_UnClickButtonRectTransform.gameObject);

                // 2.1. 명시적 액션 호출
                if (action != null)
                {
                    action();
                }

                // Unlock Button
                UIManager.Instance.IsClickEnable = true;

                return;
            }

            // 3. 각 값에 따른 방향성 부여
            if (count % 2 == 0 && count < 9)
            {
                // to is the previous leg's target here, so each even step halves the swing.
                from = to * 0.5f;
                to = to * -0.5f;
            }
            else if (count < 9)
            {
                from = to;
                to = to * -1.0f;
            }

            // Decremented before storing, so the next call sees one fewer leg left and count 0
            // ends the chain.
            count--;    // 카운트 연산

            Hashtable hash = new Hashtable();
            hash.Add("action", action);
            hash.Add("from", from);
            hash.Add("to", to);
            hash.Add("time", time);
            hash.Add("count", count);

            // Every leg tweens from the stored "from", the start worked out above.
            iTween.ValueTo(this.m_UnClickButtonRectTransform.gameObject, iTween.Hash("from", from, "to", to, "time", time, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "onupdate", nameof(this.ITweenUnClickButtonUpdate), "onupdatetarget", UIManager.Instance.gameObject, "oncomplete", nameof(this.ITweenUnClickButtonAnimation), "oncompletetarget", UIManager.Instance.gameObject, "oncompleteparams", hash));
        }

        /// <summary>
        /// Writes each tweened value straight into anchoredPosition, so the shake swings around
        /// anchored position (0,0) rather than the button's earlier spot, and the button keeps the
        /// last leg's target when the chain stops.
        /// </summary>
        private void ITweenUnClickButtonUpdate(Vector2 value)
        {
            UIManager.Instance.m_UnClickButtonRectTransform.anchoredPosition = value;
        }
    }
}
