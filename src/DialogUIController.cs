/*
 * Drives a single dialog panel through a short series of steps for five dialog events: fever
 * prepare, coin present, network error, script error and app review. OnInit resets the buttons and
 * typed text, then calls SwitchStep, which works out which event the dialog serves and runs that
 * event's step. The public animation handlers and OnDrowTextComplete call SwitchStep again to move
 * to the next step. Every member reaches its state through DialogUIController.Instance, so
 * m_CurrentGameEvent, m_CurrentStepType and m_IsClicked are shared by the step code, the button
 * listeners, the delayed callbacks and Update. Each frame, Update either types the message text
 * or, for fever without an ad, rebuilds a countdown string whenever the life time changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Solleren
{
    /// <summary>
    /// DialogUIController
    /// ダイアログイベント時に動的に表示されるUI制御を行うクラスです。
    /// </summary>
    public class DialogUIController : BaseDrowTextBehaviour<DialogUIController>
    {

        /// <summary>
        /// Plays the named clips that show and hide the message, the game master and each button.
        /// </summary>
        [SerializeField]
        private Animation UIAnimation;
        [SerializeField]
        private Button YesButton;
        [SerializeField]
        private Text YesText;
        [SerializeField]
        private Button NoButton;
        [SerializeField]
        private Text NoText;
        /// <summary>
        /// Each Init method moves the game master view under this parent, so the game master
        /// appears inside the dialog.
        /// </summary>
        [SerializeField]
        private Transform DialogGameMasterParent;
        /// <summary>
        /// Coin burst for the coin present step; its duration, doubled, also sets how long the home
        /// coin counter animates.
        /// </summary>
        [SerializeField]
        private ParticleSystem CoinPSys;
        /// <summary>
        /// Dimming layer, turned on for the two error dialogs and off for the other dialogs.
        /// </summary>
        [SerializeField]
        private Image Background;

        //ステップ
        private enum StepType
        {
            /// <summary>
            /// First step for every event: it sets the layout, the button listeners and the show
            /// animation.
            /// </summary>
            SHOW_MESSAGE_GM = 0,
            /// <summary>
            /// For app review, and for fever with a loaded ad, this step also starts typing the
            /// message.
            /// </summary>
            SHOW_YES_BUTTON = 1,
            /// <summary>
            /// Takes effect only for app review, and for fever when an ad is playable and loaded.
            /// </summary>
            SHOW_NO_BUTTON = 2,
            DROW_MESSAGE = 3,
            COIN_PRESENT_ANIM = 4,
            DROW_ERROR_MESSAGE = 5
        };

        /// <summary>
        /// Step last passed to SwitchStep; OnDrowTextComplete checks it so that typing which
        /// finishes in another step does not advance the sequence.
        /// </summary>
        private StepType m_CurrentStepType;
        
        /// <summary>
        /// Event this dialog serves, as resolved in SwitchStep; Update, OnDrowTextComplete and the
        /// animation handlers branch on it rather than on GameManager's current event.
        /// </summary>
        private GameEvent m_CurrentGameEvent;

        /// <summary>
        /// Each button choice sets this; the delayed callback after the Yes button reads it and
        /// skips showing No once the player has chosen.
        /// </summary>
        private bool m_IsClicked;

        /// <summary>
        /// Localized prefix of the fever countdown; SwitchStep loads it only in the non-ad case.
        /// </summary>
        private string m_LifeTimeLabel = string.Empty;

        /// <summary>
        /// Suffix appended after the countdown; Start builds it once.
        /// </summary>
        private string m_FeverLifeCountUpDescription = string.Empty;

        private int tmp;

        /// <summary>
        /// LifeTime from the last countdown rebuild; -1 makes the first comparison in Update differ
        /// unless LifeTime is itself -1.
        /// </summary>
        private long tmpLifeTime = -1;
        
        /// <summary>
        /// Static field that holds the remaining time while Update appends minutes and seconds.
        /// </summary>
        private static TimeSpan tmpTimeSpan = default(TimeSpan);

        /// <summary>
        /// Start
        /// </summary>
        private void Start()
        {
            // Replaces the {0} placeholder in the localized description with 2d.ToString(), which
            // gives "2" under cultures that use plain digits.
            DialogUIController.Instance.m_FeverLifeCountUpDescription = LoadManager.Instance.OnLocalizeText(new string[]{ "\n","(", " ", "FeverLifeCountUpDescription", " ", ")"}).Replace("{0}", 2d.ToString());
        }

        /// <summary>
        /// Update
        /// </summary>
        private void Update()
        {

            // The typing and countdown run only while this dialog is active. The event is the
            // dialog's own, as SwitchStep resolved it, so text typed while connecting completes.
            if (DialogUIController.Instance.gameObject.activeSelf)
            {

                switch (DialogUIController.Instance.m_CurrentGameEvent)
                {
                    case GameEvent.DIALOG_FEVER_PREPARE:
                        // With a playable, loaded ad the dialog types an offer message; otherwise
                        // it shows a live countdown.
                        if (FeverManager.Instance.IsPlayableMovieAd && ThirdPartyManager.Instance.AdMobMovie.IsLoaded())
                        {
                            DialogUIController.Instance.DrowTextUpdate();
                        }
                        else
                        {
                            // The string is rebuilt only on frames where LifeTime has changed, so
                            // frames with the same value skip the work.
                            if (this.tmpLifeTime != FeverManager.Instance.LifeTime)
                            {
                                this.tmpLifeTime = FeverManager.Instance.LifeTime;
                                // TimeSpan(long) counts 100 ns ticks, so 18,000,000,000 ticks is
                                // 30:00; with LifeTime at 6,000,000,000 the span is 20 minutes and
                                // the text reads label + "20:00" + description.
                                DialogUIController.tmpTimeSpan = new TimeSpan(18000000000L - FeverManager.Instance.LifeTime);
                                DialogUIController.Instance.DrowText.text = DialogUIController.Instance.m_LifeTimeLabel;
                                // Pads minutes to two digits; 5 minutes and 7 seconds gives label
                                // + "05:07".
                                if(DialogUIController.tmpTimeSpan.Minutes < 10)
                                {
                                    DialogUIController.Instance.DrowText.text += "0";
                                }

                                DialogUIController.Instance.DrowText.text += DialogUIController.tmpTimeSpan.Minutes + ":";


                                // Same padding for seconds, so 9 seconds shows as "09".
                                if (DialogUIController.tmpTimeSpan.Seconds < 10)
                                {
                                    DialogUIController.Instance.DrowText.text += "0";
                                }
                                DialogUIController.Instance.DrowText.text += DialogUIController.tmpTimeSpan.Seconds;

                                // The description suffix starts with a newline, so it lands below
                                // the time.
                                DialogUIController.Instance.DrowText.text += DialogUIController.Instance.m_FeverLifeCountUpDescription;
                            }
                        }
                        break;

                    case GameEvent.DIALOG_COIN_PRESENT:
                    case GameEvent.DIALOG_NETWORK_ERROR:
                    case GameEvent.DIALOG_SCRIPT_ERROR:
                    case GameEvent.DIALOG_APP_REVIEW:
                        DialogUIController.Instance.DrowTextUpdate();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// OnInit
        /// </summary>
        public void OnInit()
        {

            //スイッチ
            DialogUIController.Instance.m_IsClicked = false;

            //ボタンイベントの清掃
            DialogUIController.Instance.YesButton.onClick.RemoveAllListeners();
            DialogUIController.Instance.NoButton.onClick.RemoveAllListeners();

            //ボタンサイズをゼロに
            DialogUIController.Instance.YesButton.transform.localScale = Vector3.zero;
            DialogUIController.Instance.NoButton.transform.localScale = Vector3.zero;

            //ドロウテキストの初期化
            DialogUIController.Instance.InitDrowTextBase();

            DialogUIController.Instance.Background.gameObject.SetActive(false);

            //シークエンス開始
            DialogUIController.Instance.SwitchStep(StepType.SHOW_MESSAGE_GM);
        }

        /// <summary>
        /// OnDrowTextUpdated
        /// </summary>
        protected override void OnDrowTextUpdated()
        {

            // Any int modulo 1 is 0, so this branch runs on every call and the typing sound plays
            // once per text update.
            tmp %= 1;
            if(tmp == 0)
            {
                tmp = 0;
                SoundManager.Instance.OnPlay(SoundManager.SEType.DROW_MESSAGE);
            }
            ++tmp;

        }

        /// <summary>
        /// OnDrowTextComplete
        /// </summary>
        protected override void OnDrowTextComplete()
        {

            //GM差分を戻す
            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.QUIET;

            // After typing, only coin present and the two error events go on to another step;
            // fever prepare and app review stop here and wait for a button.
            switch (DialogUIController.Instance.m_CurrentGameEvent)
            {
                case GameEvent.DIALOG_FEVER_PREPARE:
                    {
                        break;
                    }

                case GameEvent.DIALOG_COIN_PRESENT:
                    {
                        // Typing that ends in the message step starts the coin animation.
                        if (this.m_CurrentStepType == StepType.DROW_MESSAGE)
                        {
                            DialogUIController.Instance.SwitchStep(StepType.COIN_PRESENT_ANIM);
                        }
                        break;
                    }
                case GameEvent.DIALOG_NETWORK_ERROR:
                case GameEvent.DIALOG_SCRIPT_ERROR:
                    {
                        // Error dialogs show Yes only after the error text has been fully typed,
                        // and they enable clicks at the same time.
                        if (this.m_CurrentStepType == StepType.DROW_ERROR_MESSAGE)
                        {
                            DialogUIController.Instance.UIAnimation.Play("DialogUI@ShowYesButton");
                            UIManager.Instance.IsClickEnable = true;
                        }
                        break;
                    }
            }

        }

        /// <summary>
        /// SwitchStep
        /// </summary>
        /// <param name="stepType">ステップタイプ</param>
        private void SwitchStep(StepType stepType)
        {
            
            // The event is read fresh on every step, so a step always acts for the event that is
            // current when it runs.
            DialogUIController.Instance.m_CurrentGameEvent = GameManager.Instance.CurrentGameEvent;

            // While connecting or connected, the event is taken from GameEventHistory instead
            // (index 2 for CONNECTED, 1 for CONNECTING), so the steps keep following the dialog
            // rather than the connection state.
            if (GameManager.Instance.CurrentGameEvent == GameEvent.CONNECTED)
            {
                DialogUIController.Instance.m_CurrentGameEvent = GameManager.Instance.GameEventHistory[2];
            }
            else if (GameManager.Instance.CurrentGameEvent == GameEvent.CONNECTING)
            {
                DialogUIController.Instance.m_CurrentGameEvent = GameManager.Instance.GameEventHistory[1];
            }

            DialogUIController.Instance.m_CurrentStepType = stepType;

            switch (DialogUIController.Instance.m_CurrentGameEvent)
            {
                case GameEvent.DIALOG_FEVER_PREPARE:
                    {
                        if (stepType == StepType.SHOW_MESSAGE_GM)
                        {
                            DialogUIController.Instance.Background.gameObject.SetActive(false);
                            // First sibling draws beneath the other siblings; error dialogs
                            // instead use last sibling and are drawn on top of them.
                            this.transform.SetAsFirstSibling();

                            DialogUIController.Instance.InitFeverPrepare();

                            if (FeverManager.Instance.IsPlayableMovieAd && ThirdPartyManager.Instance.AdMobMovie.IsLoaded())
                            {
                                DialogUIController.Instance.DrowText.alignment = TextAnchor.MiddleCenter;
                            }
                            else
                            {
                                // Both branches center the text; only the countdown branch needs
                                // the label, which Update puts in front of the time.
                                DialogUIController.Instance.DrowText.alignment = TextAnchor.MiddleCenter;
                                DialogUIController.Instance.m_LifeTimeLabel = LoadManager.Instance.OnLocalizeText(new string[] { "LifeTimeLabel", " " });
                            }
                        }
                        else if (stepType == StepType.SHOW_YES_BUTTON)
                        {

                            if (FeverManager.Instance.IsPlayableMovieAd && ThirdPartyManager.Instance.AdMobMovie.IsLoaded())
                            {
                                // Offer text gets whole minutes left; with LifeTime at 600,000,000
                                // ticks the span is 17,400,000,000 ticks, which is 29 minutes, so
                                // {0} becomes "29".
                                DialogUIController.Instance.OnDrowTextStart(LoadManager.Instance.OnLocalizeText(new string[] { "FeverLifeCountUpToMoveAd" }).Replace("{0}", ((int)new TimeSpan(18000000000L - FeverManager.Instance.LifeTime).TotalMinutes).ToString()));
                                UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.TALKING;
                            }

                            // Yes is shown in both the ad and the non-ad case; clicks are enabled
                            // as it starts to appear.
                            DialogUIController.Instance.UIAnimation.Play("DialogUI@ShowYesButton");
                            UIManager.Instance.IsClickEnable = true;
                        }
                        else if (stepType == StepType.SHOW_NO_BUTTON)
                        {
                            // Without an ad there is only a Close action on Yes, so No stays
                            // hidden.
                            if (FeverManager.Instance.IsPlayableMovieAd && ThirdPartyManager.Instance.AdMobMovie.IsLoaded())
                            {
                                DialogUIController.Instance.UIAnimation.Play("DialogUI@ShowNoButton");
                            }
                        }
                        break;
                    }
                case GameEvent.DIALOG_COIN_PRESENT:
                    {
                        if (stepType == StepType.SHOW_MESSAGE_GM)
                        {
                            DialogUIController.Instance.Background.gameObject.SetActive(false);
                            this.transform.SetAsFirstSibling();
                            DialogUIController.Instance.InitCoinPresent();
                            DialogUIController.Instance.DrowText.alignment = TextAnchor.MiddleCenter;
                        }
                        else if (stepType == StepType.DROW_MESSAGE)
                        {
                            // Fills {0} with the coins lost in the previous player data.
                            DialogUIController.Instance.OnDrowTextStart(LoadManager.Instance.OnLocalizeText(new string[] { "MiniGameLosePresentForGMMessage" }).Replace("{0}", PlayerManager.Instance.PreviousPlayerData.LoseCoin.ToString()));
                            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.TALKING;

                        }
                        else if (stepType == StepType.COIN_PRESENT_ANIM)
                        {
                            // Adds the lost coins to the home coin text over twice the particle
                            // duration, using the 0.3f that is also passed.
                            HomeUIController.Instance.AddHomeUICoinValueText(PlayerManager.Instance.PreviousPlayerData.LoseCoin, DialogUIController.Instance.CoinPSys.duration * 2, 0.3f);

                            var cps = DialogUIController.Instance.CoinPSys.emission;

                            // Emission scales so that player9's LoseCoin maps to 50 particles;
                            // with player9 at 200 and a previous loss of 100, m is 0.25 and r is
                            // 25.
                            float m = 50f / PlayerManager.Instance.Players["player9"].LoseCoin;

                            float r = PlayerManager.Instance.PreviousPlayerData.LoseCoin * m;

                            AnimationCurve curve = new AnimationCurve();
                            // Rate is floored at 3, so small losses still show a few coins; a
                            // single key makes the curve a constant.
                            curve.AddKey(0f, r < 3 ? 3f : r);
                            // A multiplier of 1 leaves the curve's value as the emission rate.
                            cps.rate = new ParticleSystem.MinMaxCurve(1f, curve);

                            DialogUIController.Instance.CoinPSys.Play();

                            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.COIN_APPLY;

                            // After the OnInvoke delay of 3, the game master returns to quiet and
                            // the hide clip plays.
                            UtilityManager.Instance.OnInvoke(delegate ()
                            {
                                UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation
                                = UIManager.GameMasterAnimation.QUIET;
                                UIAnimation.Play("DialogUI@HideMessageAndGM");
                            }, 3);
                        }
                        break;
                    }
                case GameEvent.DIALOG_NETWORK_ERROR:
                    {
                        if (stepType == StepType.SHOW_MESSAGE_GM)
                        {
                            // Error dialogs dim the screen and move the panel to the top of the
                            // sibling order, above the other siblings.
                            DialogUIController.Instance.Background.gameObject.SetActive(true);
                            this.transform.SetAsLastSibling();

                            // Network and script errors share the same setup; they differ only in
                            // message and in where the hide handler sends the game.
                            DialogUIController.Instance.InitConnectionError();
                            DialogUIController.Instance.DrowText.alignment = TextAnchor.MiddleCenter;
                        }
                        else if (stepType == StepType.DROW_ERROR_MESSAGE)
                        {
                            DialogUIController.Instance.OnDrowTextStart(LoadManager.Instance.OnLocalizeText(new string[] { "NetwoekErrorMessage" }));
                            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.TALKING;

                        }
                        break;
                    }
                case GameEvent.DIALOG_SCRIPT_ERROR:
                    {
                        if (stepType == StepType.SHOW_MESSAGE_GM)
                        {
                            DialogUIController.Instance.Background.gameObject.SetActive(true);
                            this.transform.SetAsLastSibling();
                            DialogUIController.Instance.InitConnectionError();
                            DialogUIController.Instance.DrowText.alignment = TextAnchor.MiddleCenter;
                        }
                        else if (stepType == StepType.DROW_ERROR_MESSAGE)
                        {
                            DialogUIController.Instance.OnDrowTextStart(LoadManager.Instance.OnLocalizeText(new string[] { "ScriptErrorMessage" }));
                            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.TALKING;
                        }
                        break;
                    }


                case GameEvent.DIALOG_APP_REVIEW:
                    {
                        if (stepType == StepType.SHOW_MESSAGE_GM)
                        {
                            DialogUIController.Instance.Background.gameObject.SetActive(false);
                            this.transform.SetAsFirstSibling();
                            DialogUIController.Instance.InitAppReview();
                            DialogUIController.Instance.DrowText.alignment = TextAnchor.MiddleCenter;
                        }
                        else if (stepType == StepType.SHOW_YES_BUTTON)
                        {
                            // App review starts typing its message in the same step that shows
                            // Yes, so the player can answer before the text finishes.
                            DialogUIController.Instance.OnDrowTextStart(LoadManager.Instance.OnLocalizeText(new string[] { "AppReviewDialogMessage" }));
                            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.TALKING;
                            DialogUIController.Instance.UIAnimation.Play("DialogUI@ShowYesButton");
                            UIManager.Instance.IsClickEnable = true;
                        }
                        else if (stepType == StepType.SHOW_NO_BUTTON)
                        {
                            // Reached only when the delayed callback finds no choice has been made
                            // yet.
                            DialogUIController.Instance.UIAnimation.Play("DialogUI@ShowNoButton");
                        }
                        break;
                    }
                default:
                    break;
            }

        }


        /// <summary>
        /// InitFeverPrepare
        /// </summary>
        private void InitFeverPrepare()
        {

            //メッセージ位置を元に戻す
            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet("anchoredPosition", Vector2.zero, "sizeDelta", Vector2.one * 430f,
                "anchorMax", Vector2.one * 0.5f, "anchorMin", Vector2.one * 0.5f, "pivot", new Vector2(0.5f, 0), "localScale", Vector3.one * 1.1f, "parent",
                DialogUIController.Instance.DialogGameMasterParent);


            //ShowAnimationPlay！
            DialogUIController.Instance.UIAnimation.Play("DialogUI@ShowMessageAndGM");
            
            // The ad check is repeated here and in SwitchStep and Update; each place reads it at
            // its own moment.
            if (FeverManager.Instance.IsPlayableMovieAd && ThirdPartyManager.Instance.AdMobMovie.IsLoaded())
            {

                DialogUIController.Instance.YesButton.onClick.AddListener(delegate ()
                {
                    // Every listener is gated by IsClickEnable, and OnClickButtonAnimation runs
                    // the action with the button and the values passed to it.
                    if (UIManager.Instance.IsClickEnable)
                    {
                        UIManager.Instance.OnClickButtonAnimation(delegate ()
                        {
                            DialogUIController.Instance.m_IsClicked = true;
                            // If the ad cannot be shown, the dialog becomes clickable again,
                            // clears the click flag and types an error message in place of the
                            // offer.
                            bool result = ThirdPartyManager.Instance.ShowAdMobMovie();

                            if (result == false)
                            {
                                UIManager.Instance.IsClickEnable = true;
                                DialogUIController.Instance.m_IsClicked = false;
                                DialogUIController.Instance.OnDrowTextStart(LoadManager.Instance.OnLocalizeText(new string[] { "MoviePlayErrorMessage" }));
                                UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.TALKING;
                            }
                        }, DialogUIController.Instance.YesButton, 1.5f, 0.2f);
                    }
                });

                DialogUIController.Instance.NoButton.onClick.AddListener(delegate ()
                {
                    if (UIManager.Instance.IsClickEnable)
                    {
                        UIManager.Instance.OnClickButtonAnimation(delegate ()
                        {
                            DialogUIController.Instance.m_IsClicked = true;
                            // Declining the ad returns to HOME without a transition animation.
                            GameManager.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.NONE);
                        }, DialogUIController.Instance.NoButton, 1.5f, 0.2f);
                    }
                });

                DialogUIController.Instance.YesText.text = LoadManager.Instance.OnLocalizeText(new string[] { "WatchYes" });
                DialogUIController.Instance.NoText.text = LoadManager.Instance.OnLocalizeText(new string[] { "WatchNo" });

            }
            else
            {

                // Without an ad, Yes acts as Close and returns to HOME.
                DialogUIController.Instance.YesButton.onClick.AddListener(delegate ()
                {
                    if (UIManager.Instance.IsClickEnable)
                    {
                        UIManager.Instance.OnClickButtonAnimation(delegate ()
                        {
                            DialogUIController.Instance.m_IsClicked = true;
                            GameManager.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.NONE);
                        }, DialogUIController.Instance.YesButton, 1.5f, 0.2f);
                    }
                });

                DialogUIController.Instance.YesText.text = LoadManager.Instance.OnLocalizeText(new string[] { "Close" });
            }

        }

        /// <summary>
        /// InitCoinPresent
        /// </summary>
        private void InitCoinPresent()
        {
            //メッセージ位置を元に戻す
            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet("anchoredPosition", Vector2.zero, "sizeDelta", Vector2.one * 430f,
                "anchorMax", Vector2.one * 0.5f, "anchorMin", Vector2.one * 0.5f, "pivot", new Vector2(0.5f, 0), "localScale", Vector3.one * 1.1f, "parent",
                DialogUIController.Instance.DialogGameMasterParent);


            //ShowAnimationPlay！
            DialogUIController.Instance.UIAnimation.Play("DialogUI@ShowMessageAndGM");
        }

        /// <summary>
        /// InitConnectionError
        /// </summary>
        private void InitConnectionError()
        {

            //メッセージ位置を元に戻す
            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet("anchoredPosition", Vector2.zero, "sizeDelta", Vector2.one * 430f,
                "anchorMax", Vector2.one * 0.5f, "anchorMin", Vector2.one * 0.5f, "pivot", new Vector2(0.5f, 0), "localScale", Vector3.one * 1.1f, "parent",
                DialogUIController.Instance.DialogGameMasterParent);


            // Yes on an error hides the panel; OnAnimationHideMessageAndGMComplete then picks the
            // next event. m_IsClicked is not set here, as no delayed No step follows an error.
            DialogUIController.Instance.YesButton.onClick.AddListener(delegate ()
            {
                if (UIManager.Instance.IsClickEnable)
                {

                    UIManager.Instance.OnClickButtonAnimation(delegate ()
                    {
                        // This call uses the overload that takes two Vector3 scales and one float.
                        UIAnimation.Play("DialogUI@HideMessageAndGM");
                    }, DialogUIController.Instance.YesButton, Vector3.one * 1.5f, Vector3.zero, 0.2f);
                }
            });

            DialogUIController.Instance.YesText.text = LoadManager.Instance.OnLocalizeText(new string[] { "Yes" });

            //ShowAnimationPlay！
            DialogUIController.Instance.UIAnimation.Play("DialogUI@ShowMessageAndGM");
        }

        /// <summary>
        /// InitAppReview
        /// </summary>
        private void InitAppReview()
        {

            //メッセージ位置を元に戻す
            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet("anchoredPosition", Vector2.zero, "sizeDelta", Vector2.one * 430f,
                "anchorMax", Vector2.one * 0.5f, "anchorMin", Vector2.one * 0.5f, "pivot", new Vector2(0.5f, 0), "localScale", Vector3.one * 1.1f, "parent",
                DialogUIController.Instance.DialogGameMasterParent);


            //ShowAnimationPlay！
            DialogUIController.Instance.UIAnimation.Play("DialogUI@ShowMessageAndGM");

            // Yes marks the app as reviewed and returns to HOME, then opens the store page after
            // the OnInvoke delay of 1.
            DialogUIController.Instance.YesButton.onClick.AddListener(delegate ()
            {
                if (UIManager.Instance.IsClickEnable)
                {
                    UIManager.Instance.OnClickButtonAnimation(delegate ()
                    {
                        DialogUIController.Instance.m_IsClicked = true;
                        UtilityManager.Instance.IsAppReviewed = true;
                        GameManager.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.NONE);
                        UtilityManager.Instance.OnInvoke(delegate ()
                        {
                            Application.OpenURL("market://details?id=com.example.wordgame");
                        }, 1);

                    }, DialogUIController.Instance.YesButton, 1.5f, 0.2f);
                }
            });

            // No returns to HOME without marking the review.
            DialogUIController.Instance.NoButton.onClick.AddListener(delegate ()
            {
                if (UIManager.Instance.IsClickEnable)
                {
                    UIManager.Instance.OnClickButtonAnimation(delegate ()
                    {
                        DialogUIController.Instance.m_IsClicked = true;
                        GameManager.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.NONE);
                    }, DialogUIController.Instance.NoButton, 1.5f, 0.2f);
                }
            });

            DialogUIController.Instance.YesText.text = LoadManager.Instance.OnLocalizeText(new string[] { "AppReviewYes" });
            DialogUIController.Instance.NoText.text = LoadManager.Instance.OnLocalizeText(new string[] { "AppReviewNo" });
        }



        /// <summary>
        /// OnAnimationShowMessageAndGMComplete
        /// </summary>
        public void OnAnimationShowMessageAndGMComplete()
        {

            // Advances from the first step: fever and app review to Yes, coin present to typing,
            // errors to error typing.
            switch (DialogUIController.Instance.m_CurrentGameEvent)
            {
                case GameEvent.DIALOG_FEVER_PREPARE:
                    DialogUIController.Instance.SwitchStep(StepType.SHOW_YES_BUTTON);
                    break;

                case GameEvent.DIALOG_COIN_PRESENT:
                    DialogUIController.Instance.SwitchStep(StepType.DROW_MESSAGE);
                    break;

                case GameEvent.DIALOG_NETWORK_ERROR:
                case GameEvent.DIALOG_SCRIPT_ERROR:
                    DialogUIController.Instance.SwitchStep(StepType.DROW_ERROR_MESSAGE);
                    break;

                case GameEvent.DIALOG_APP_REVIEW:
                    DialogUIController.Instance.SwitchStep(StepType.SHOW_YES_BUTTON);
                    break;
            }

        }

        #region AnimationHandler
        /// <summary>
        /// OnAnimationShowYesButtonComplete
        /// </summary>
        public void OnAnimationShowYesButtonComplete()
        {
            switch (DialogUIController.Instance.m_CurrentGameEvent)
            {
                case GameEvent.DIALOG_FEVER_PREPARE:
                case GameEvent.DIALOG_APP_REVIEW:
                    // Waits through the OnInvoke delay of 2 before offering No, and only if
                    // neither button has been used in that time.
                    UtilityManager.Instance.OnInvoke(delegate ()
                    {
                        if (!DialogUIController.Instance.m_IsClicked)
                        {
                            DialogUIController.Instance.SwitchStep(StepType.SHOW_NO_BUTTON);
                        }
                    }, 2);
                    break;
            }
        }

        /// <summary>
        /// OnAnimationShowNoButtonComplete
        /// </summary>
        public void OnAnimationShowNoButtonComplete()
        {
            // Clicks open once No is visible; for app review they were already enabled when Yes
            // was shown.
            UIManager.Instance.IsClickEnable = true;
        }

        /// <summary>
        /// OnAnimationHideMessageAndGMComplete
        /// </summary>
        public void OnAnimationHideMessageAndGMComplete()
        {
            // After the hide clip, coin present and fever go HOME, a network error goes back to
            // CONNECTING, and a script error fades to TITLE.
            switch (DialogUIController.Instance.m_CurrentGameEvent)
            {
                case GameEvent.DIALOG_COIN_PRESENT:
                case GameEvent.DIALOG_FEVER_PREPARE:
                    GameManager.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.NONE);
                    break;
                case GameEvent.DIALOG_NETWORK_ERROR:
                    GameManager.Instance.OnSwitchEvent(GameEvent.CONNECTING, UIManager.SwitchAnimationType.NONE);
                    break;
                case GameEvent.DIALOG_SCRIPT_ERROR:
                    GameManager.Instance.OnSwitchEvent(GameEvent.TITLE, UIManager.SwitchAnimationType.FADE);
                    break;
            }
        }

        #endregion

    }
}
