/*
 * Shows, hides and handles the screen's shared UI: a header back button, footer back, Twitter and
 * LINE buttons, and a full-screen tap prompt. Awake collapses and clears all of them.
 * OnShowCommonUIs and OnHideCommonUIs pack the callback and type into a Hashtable and start iTween
 * scale tweens, where one tween per type names a completion handler by string. Without animation
 * they call that handler directly instead. The handlers set the final scale and state and then run
 * the callback; the show handler also re-enables clicks. A shown tap prompt blinks in an endless
 * alpha loop that only the hide handler's iTween.Stop ends. The back button routes by the current
 * GameEvent, and the SNS buttons hide the footer before sharing a full-screen capture.
 */
namespace Solleren
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using Firebase.Analytics;

    /// <summary> 共通UIコントローラクラス </summary>
    public class CommonUIController : BaseUIControllerBehaviour<CommonUIController>
    {
        /// <summary> 共通UIの種類 </summary>
        public enum CommonUIType
        {
            /// <summary> ヘッダー </summary>
            HEADER,

            /// <summary> フッター </summary>
            FOOTER,

            /// <summary> 画面タップ </summary>
            SCREEN_TAP
        };

        /// <summary> ヘッダーバックボタン </summary>
        [Header("Header")]
        [SerializeField]
        private Button HeaderBackButton;

        /// <summary> フッターバックボタン </summary>
        [Header("Footer")]
        [SerializeField]
        private Button FooterBackButton;

        /// <summary> フッターTwitterボタン </summary>
        [SerializeField]
        private Button FooterTwitterButton;

        /// <summary> フッターLINEボタン </summary>
        [SerializeField]
        private Button FooterLINEButton;

        /// <summary> 画面タップイメージ </summary>
        [Header("ScreenTap")]
        [SerializeField]
        private Image ScreenTapImage;

        /// <summary> 画面タッチテキストアウトライン </summary>
        [SerializeField]
        private Shadow ScreenTapTextOutLine;

        /// <summary> 画面タップボタン </summary>
        public Button ScreenTapButton;

        /// <summary> 画面タップテキスト </summary>
        public Text ScreenTapText;

        #region MonoBehaviourメソッド

        /// <summary> アウェイク時の処理を実行する </summary>
        protected override void Awake()
        {
            // The base Awake runs before the resets below, which reach every field through
            // CommonUIController.Instance and not through this.
            base.Awake();

            //各部品の初期化
            CommonUIController.Instance.HeaderBackButton.transform.localScale = Vector3.zero;
            // All buttons start at scale zero, so the show tweens grow them from nothing to
            // Vector3.one and the hide tweens shrink them back.
            CommonUIController.Instance.FooterBackButton.transform.localScale = Vector3.zero;
            CommonUIController.Instance.FooterTwitterButton.transform.localScale = Vector3.zero;
            CommonUIController.Instance.FooterLINEButton.transform.localScale = Vector3.zero;
            // The tap button cannot be clicked until ITweenShowCommonUIComplete makes it
            // interactable after the prompt has fully appeared.
            CommonUIController.Instance.ScreenTapButton.interactable = false;
            // The tap button's own Image is made fully transparent, so it catches taps without
            // drawing anything over the screen.
            CommonUIController.Instance.ScreenTapButton.transform.GetComponent<Image>().color = Color.clear;
            // Vector3.one - Vector3.up is (1, 0, 1): the prompt image keeps its width but has zero
            // height, so the show tween on "y" unfolds it vertically.
            CommonUIController.Instance.ScreenTapImage.transform.localScale = Vector3.one - Vector3.up;
            // Image, text and outline all start transparent; the blink loop and the SCREEN_TAP
            // show step are what give them alpha.
            CommonUIController.Instance.ScreenTapImage.color = Color.clear;
            CommonUIController.Instance.ScreenTapText.text = string.Empty;
            CommonUIController.Instance.ScreenTapText.color = Color.clear;
            this.ScreenTapTextOutLine.effectColor = Color.clear;
            // Starts the tap button with no onClick listeners; the hide handler clears them again
            // whenever the prompt is hidden.
            CommonUIController.Instance.ScreenTapButton.onClick.RemoveAllListeners();
            // The tap prompt's GameObject stays inactive while hidden, so it takes no input until
            // SCREEN_TAP is shown.
            CommonUIController.Instance.ScreenTapButton.gameObject.SetActive(false);
        }

        #endregion

        #region 公開メソッド

        /// <summary> 共通UIを表示する </summary>
        /// <param name="commonUIType"> 種類 </param>
        /// <param name="onAnimation"> アニメーションを行うか </param>
        /// <param name="time"> アニメーション時間 </param>
        /// <param name="delay"> アニメーション遅延時間 </param>
        /// <param name="callBack"> コールバック </param>
        public void OnShowCommonUIs(CommonUIController.CommonUIType commonUIType, bool onAnimation, float time = 0.5f, float delay = 0f, Action callBack = null)
        {
            //プロパティ
            Hashtable args = new Hashtable();
            {
                // These values travel as the tween's oncompleteparams into
                // ITweenShowCommonUIComplete, which reads them back by the same keys and casts
                // them; the keys and the types stored here must match those casts.
                args.Add("callBack", callBack);
                args.Add("time", time);
                // "time" is read back there as the duration of each half of the tap prompt's
                // blink.
                args.Add("commonUIType", commonUIType);
            }

            //演出の有無
            if (onAnimation)
            {
                //共通UIタイプ
                switch (commonUIType)
                {
                    // The header has a single tween, so it carries the oncomplete handler itself
                    // and honours the delay argument.
                    case CommonUIType.HEADER:
                        {
                            //戻るボタン表示アニメーション
                            iTween.ScaleTo
                            (
                                CommonUIController.Instance.HeaderBackButton.gameObject,
                                iTween.Hash
                                (
                                    "scale", Vector3.one,
                                    "time", time,
                                    "delay", delay,
                                    "easetype", iTween.EaseType.easeOutBack,
                                    "oncomplete", "ITweenShowCommonUIComplete",
                                    "oncompletetarget", CommonUIController.Instance.gameObject,
                                    "oncompleteparams", args
                                )
                            );
                            // oncomplete is a method name that iTween looks up on
                            // oncompletetarget, so renaming ITweenShowCommonUIComplete would leave
                            // this tween without a completion call.
                            break;
                        }
                    // The footer buttons are staggered and ignore the delay argument: LINE starts
                    // at 0, Twitter at time / 2 and back at time. With time 0.5, they start at 0,
                    // 0.25 and 0.5 seconds and finish at 1.0.
                    case CommonUIType.FOOTER:
                        {
                            //LINEボタン表示アニメーション
                            iTween.ScaleTo
                            (
                                CommonUIController.Instance.FooterLINEButton.gameObject,
                                iTween.Hash
                                (
                                    "scale", Vector3.one,
                                    "time", time,
                                    "delay", 0f,
                                    "easetype", iTween.EaseType.easeOutBack
                                )
                            );

                            //Twitterボタン表示アニメーション
                            iTween.ScaleTo
                            (
                                CommonUIController.Instance.FooterTwitterButton.gameObject,
                                 iTween.Hash
                                (
                                    "scale", Vector3.one,
                                    "time", time,
                                    "delay", time / 2f,
                                    "easetype", iTween.EaseType.easeOutBack
                                )
                            );

                            //戻るボタンアニメーション
                            iTween.ScaleTo
                            (
                                CommonUIController.Instance.FooterBackButton.gameObject,
                                 iTween.Hash
                                (
                                    "scale", Vector3.one,
                                    "time", time,
                                    "delay", time,
                                    "easetype", iTween.EaseType.easeOutBack,
                                    "oncomplete", "ITweenShowCommonUIComplete",
                                    "oncompletetarget", CommonUIController.Instance.gameObject,
                                    "oncompleteparams", args
                                )
                            );
                            // Only the last-starting back-button tween carries oncomplete, so the
                            // handler and the callback run after all three buttons have grown.
                            break;
                        }
                    // The button is activated and the colours made opaque before the scale-in, so
                    // the prompt is visible while it unfolds from zero height.
                    case CommonUIType.SCREEN_TAP:
                        {
                            //画面タップボタン表示アニメーション
                            CommonUIController.Instance.ScreenTapButton.gameObject.SetActive(true);
                            CommonUIController.Instance.ScreenTapImage.color = Color.white;
                            CommonUIController.Instance.ScreenTapText.color = Color.white;
                            CommonUIController.Instance.ScreenTapTextOutLine.effectColor = Color.black;
                            // Only the y scale is tweened, from the 0 set in Awake or by a hide up
                            // to 1; x and z keep their values.
                            iTween.ScaleTo
                            (
                                CommonUIController.Instance.ScreenTapImage.gameObject,
                                iTween.Hash
                                (
                                    "y", 1f,
                                    "time", time,
                                    "delay", delay,
                                    "easetype", iTween.EaseType.easeOutBack,
                                    "oncomplete", "ITweenShowCommonUIComplete",
                                    "oncompletetarget", CommonUIController.Instance.gameObject,
                                    "oncompleteparams", args
                                )
                            );
                            // A CommonUIType outside these three cases starts no tween, so its
                            // completion handler and callback never run.
                            break;
                        }
                }
            }
            //演出なしの場合
            else
            {
                //共通UIを表示完了したとして処理する
                CommonUIController.Instance.ITweenShowCommonUIComplete(args);
            }
        }

        /// <summary> 共通UIを非表示にする </summary>
        /// <param name="commonUIType"> 種類 </param>
        /// <param name="onAnimation"> アニメーションを行うか </param>
        /// <param name="time"> アニメーション時間 </param>
        /// <param name="callBack"> コールバック </param>
        public void OnHideCommonUIs(CommonUIController.CommonUIType commonUIType, bool onAnimation = true, float time = 1f, Action callBack = null)
        {
            //プロパティ
            Hashtable args = new Hashtable();
            {
                // No "time" is stored because ITweenHideCommonUIComplete reads only the type and
                // the callback.
                args.Add("callBack", callBack);
                args.Add("commonUIType", commonUIType);
            }

            //演出の有無
            if (onAnimation)
            {
                //共通UIタイプ
                switch (commonUIType)
                {
                    // The header hide tween has no delay and starts at once, easing in with a
                    // back-swing before shrinking to zero.
                    case CommonUIType.HEADER:
                        {
                            //戻るボタン非表示アニメーション
                            iTween.ScaleTo
                            (
                                CommonUIController.Instance.HeaderBackButton.gameObject,
                                iTween.Hash
                                (
                                    "scale", Vector3.zero,
                                    "time", time,
                                    "easetype", iTween.EaseType.easeInBack,
                                    "oncomplete", "ITweenHideCommonUIComplete",
                                    "oncompletetarget", CommonUIController.Instance.gameObject,
                                    "oncompleteparams", args
                                )
                            );
                            break;
                        }
                    // The footer hides in the reverse order of showing: back at 0, Twitter at time
                    // / 2 and LINE at time. With the 0.3 used by the back and SNS handlers, they
                    // start at 0, 0.15 and 0.3 seconds and finish at 0.6.
                    case CommonUIType.FOOTER:
                        {
                            //戻るボタン非表示アニメーション
                            iTween.ScaleTo
                            (
                                CommonUIController.Instance.FooterBackButton.gameObject,
                                iTween.Hash
                                (
                                    "scale", Vector3.zero,
                                    "time", time,
                                    "delay", 0f,
                                    "easetype", iTween.EaseType.easeInBack
                                )
                            );

                            //Twitterボタン非表示アニメーション
                            iTween.ScaleTo
                            (
                                CommonUIController.Instance.FooterTwitterButton.gameObject,
                                 iTween.Hash
                                (
                                    "scale", Vector3.zero,
                                    "time", time,
                                    "delay", time / 2f,
                                    "easetype", iTween.EaseType.easeInBack
                                )
                            );

                            //LINEボタン非表示アニメーション
                            iTween.ScaleTo
                            (
                                CommonUIController.Instance.FooterLINEButton.gameObject,
                                 iTween.Hash
                                (
                                    "scale", Vector3.zero,
                                    "time", time,
                                    "delay", time,
                                    "easetype", iTween.EaseType.easeInBack,
                                    "oncomplete", "ITweenHideCommonUIComplete",
                                    "oncompletetarget", CommonUIController.Instance.gameObject,
                                    "oncompleteparams", args
                                )
                            );
                            // Only the last-starting LINE tween carries oncomplete, so the
                            // callback runs once every footer button has shrunk to zero.
                            break;
                        }
                    // Clicks are cut off at the start of the fold-away so the prompt cannot be
                    // tapped again while it closes.
                    case CommonUIType.SCREEN_TAP:
                        {
                            //画面タップボタン非表示アニメーション
                            CommonUIController.Instance.ScreenTapButton.interactable = false;
                            // The tap prompt always folds away over a fixed 0.5 seconds; the time
                            // argument is not used for this case.
                            iTween.ScaleTo
                            (
                                CommonUIController.Instance.ScreenTapImage.gameObject,
                                iTween.Hash
                                (
                                    "y", 0f,
                                    "time", 0.5f,
                                    "easetype", iTween.EaseType.easeInBack,
                                    "oncomplete", "ITweenHideCommonUIComplete",
                                    "oncompletetarget", CommonUIController.Instance.gameObject,
                                    "oncompleteparams", args
                                )
                            );
                            break;
                        }
                }
            }
            //演出なしの場合
            else
            {
                //共通UIを非表示完了したとして処理する
                CommonUIController.Instance.ITweenHideCommonUIComplete(args);
            }
        }

        /// <summary> 共通UIを表示完了した時 </summary>
        /// <param name="args"> パラメーター配列 </param>
        private void ITweenShowCommonUIComplete(Hashtable args)
        {
            //クリックを有効にする
            UIManager.Instance.IsClickEnable = true;

            //プロパティの展開
            CommonUIType commonUIType = (CommonUIType)args["commonUIType"];
            // The casts follow the types stored in OnShowCommonUIs: an Action that may be null,
            // and a float for time.
            Action callBack = (Action)args["callBack"];
            float time = (float)args["time"];

            //共通UIタイプ
            switch (commonUIType)
            {
                // These snap each part to its final state, which covers both the tween's end and
                // the path without animation, where nothing was tweened.
                case CommonUIType.HEADER:
                    {
                        CommonUIController.Instance.HeaderBackButton.transform.localScale = Vector3.one;
                        break;
                    }
                case CommonUIType.FOOTER:
                    {
                        // All three footer buttons are set to full scale here, even though only
                        // the back button's tween triggered this handler.
                        CommonUIController.Instance.FooterBackButton.transform.localScale = Vector3.one;
                        CommonUIController.Instance.FooterTwitterButton.transform.localScale = Vector3.one;
                        CommonUIController.Instance.FooterLINEButton.transform.localScale = Vector3.one;
                        break;
                    }
                case CommonUIType.SCREEN_TAP:
                    {
                        // Activating again here matters for the path without animation, where the
                        // SCREEN_TAP show step never ran.
                        CommonUIController.Instance.ScreenTapButton.gameObject.SetActive(true);
                        // Unlike the show tween, which changed only y, this sets all three axes to
                        // 1.
                        CommonUIController.Instance.ScreenTapImage.transform.localScale = Vector3.one;
                        // The prompt becomes clickable only now that it has fully appeared.
                        CommonUIController.Instance.ScreenTapButton.interactable = true;

                        //点滅開始
                        this.ITweenTouchText(1f, 0f, time, iTween.EaseType.linear);
                        // Starts the blink with a linear fade from alpha 1 to 0 over the same time
                        // as the show; ITweenTouchTextColorComplete keeps it alternating from then
                        // on.
                        break;
                    }
            }

            //コールバックの有無
            if (callBack != null)
            {
                // The caller's callback runs last, after clicks are enabled and the final state is
                // set.
                callBack();
            }
        }

        /// <summary> 共通UIを非表示完了した時 </summary>
        /// <param name="args"> パラメーター配列 </param>
        private void ITweenHideCommonUIComplete(Hashtable args)
        {
            //プロパティの展開
            CommonUIType commonUIType = (CommonUIType)args["commonUIType"];
            // A null callback is allowed and skipped below.
            Action callBack = (Action)args["callBack"];

            //共通UIタイプ
            switch (commonUIType)
            {
                // These snap each part to scale zero, both after a hide tween and on the path
                // without animation.
                case CommonUIType.HEADER:
                    {
                        CommonUIController.Instance.HeaderBackButton.transform.localScale = Vector3.zero;
                        break;
                    }
                case CommonUIType.FOOTER:
                    {
                        CommonUIController.Instance.FooterBackButton.transform.localScale = Vector3.zero;
                        CommonUIController.Instance.FooterTwitterButton.transform.localScale = Vector3.zero;
                        CommonUIController.Instance.FooterLINEButton.transform.localScale = Vector3.zero;
                        break;
                    }
                case CommonUIType.SCREEN_TAP:
                    {
                        // The blink's ValueTo runs on the ScreenTapImage GameObject, so stopping
                        // that object's tweens is what ends the otherwise endless blink loop.
                        iTween.Stop(CommonUIController.Instance.ScreenTapImage.gameObject);
                        CommonUIController.Instance.ScreenTapButton.interactable = false;
                        // Listeners added to the tap button while it was shown are dropped, so a
                        // later show starts with none.
                        CommonUIController.Instance.ScreenTapButton.onClick.RemoveAllListeners();
                        // The colours go back to transparent, matching the state set in Awake,
                        // because the blink may have stopped at any alpha.
                        CommonUIController.Instance.ScreenTapImage.color = Color.clear;
                        CommonUIController.Instance.ScreenTapText.color = Color.clear;
                        this.ScreenTapTextOutLine.effectColor = Color.clear;
                        // Deactivated last, after the tweens are stopped and the state is reset.
                        CommonUIController.Instance.ScreenTapButton.gameObject.SetActive(false);
                        break;
                    }
            }

            //コールバックの有無
            if (callBack != null)
            {
                // The callback runs only after the part is fully hidden; the back and SNS handlers
                // chain their scene switches and captures through it.
                callBack();
            }
        }

        /// <summary> タッチテキスト演出 </summary>
        /// <param name="from"> 開始時のアルファ値 </param>
        /// <param name="to"> 終了時のアルファ値 </param>
        /// <param name="time"> アニメーションの時間 </param>
        /// <param name="easeType"> イージングの種類 </param>
        private void ITweenTouchText(float from, float to, float time, iTween.EaseType easeType)
        {
            //プロパティ
            Hashtable args = new Hashtable();
            {
                // The ease type and duration are carried forward so the completion handler can
                // decide the next half of the blink and keep its length.
                args.Add("easeType", easeType);
                args.Add("time", time);
            }

            //イージングアニメーション
            iTween.ValueTo
            (
                CommonUIController.Instance.ScreenTapImage.gameObject,
                iTween.Hash
                (
                    "from", from,
                    "to", to,
                    "time", time,
                    "easeType", easeType,
                    "onupdate", "ITweenTouchTextColorUpdate",
                    "onupdatetarget", CommonUIController.Instance.gameObject,
                    "oncomplete", "ITweenTouchTextColorComplete",
                    "oncompletetarget", CommonUIController.Instance.gameObject,
                    "oncompleteparams", args
                )
            );
        }

        /// <summary> タッチテキストのカラーを更新した時 </summary>
        /// <param name="value"> カラーのアルファ値 </param>
        private void ITweenTouchTextColorUpdate(float value)
        {
            //テキストのカラーを更新する
            CommonUIController.Instance.ScreenTapImage.color = new Color(1f, 1f, 1f, value);
            // The same alpha goes to the image, the text and the black outline, so all three fade
            // together.
            CommonUIController.Instance.ScreenTapText.color = new Color(1f, 1f, 1f, value);
            this.ScreenTapTextOutLine.effectColor = new Color(0f, 0f, 0f, value);
        }

        /// <summary> タッチテキストのカラー更新が終了した時 </summary>
        /// <param name="args"> パラメーター </param>
        private void ITweenTouchTextColorComplete(Hashtable args)
        {
            //プロパティの展開
            iTween.EaseType easeType = (iTween.EaseType)args["easeType"];
            // The duration is reused unchanged, so both halves of the blink last the same time.
            float time = (float)args["time"];

            //ループの有無
            if (easeType == iTween.EaseType.easeOutQuint)
            {
                //点滅させる
                this.ITweenTouchText(1f, 0f, time, iTween.EaseType.linear);
            }
            else
            {
                //点滅させる
                this.ITweenTouchText(0f, 1f, time, iTween.EaseType.easeOutQuint);
            }
        }

        /// <summary> 戻るボタンクリック </summary>
        /// <param name="button"> ボタン </param>
        public void OnClickBack(Button button)
        {
            //クリック可能である場合
            if (UIManager.Instance.IsClickEnable)
            {
                //ゲームイベント
                switch (GameManager.Instance.CurrentGameEvent)
                {
                    //ストア
                    case GameEvent.STORE:
                    //ゲームイベントプレパレーション
                    case GameEvent.MINIGAME_PREPARE:
                        {
                            //ボタン押下アニメーションを再生する
                            UIManager.Instance.OnClickButtonAnimation
                            (
                                () =>
                                {
                                    //ホーム
                                    GameManager.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.SPRITE);
                                },
                                button,
                                1.4f,
                                0.2f
                            );
                            // STORE and MINIGAME_PREPARE return to HOME with the SPRITE transition
                            // after the press animation.
                            break;
                        }

                    //登場キャラクターイベント
                    case GameEvent.BOOKS_CHARACTER:
                    //負けリストイベント
                    case GameEvent.BOOKS_LOSE:
                    //設定イベント
                    case GameEvent.SETTING:
                        {
                            //ボタン押下アニメーションを再生する
                            UIManager.Instance.OnClickButtonAnimation
                            (
                                () =>
                                {
                                    //ホーム
                                    GameManager.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.SPRITE);
                                },
                                button,
                                1.4f,
                                0.2f
                            );
                            // These reference and setting screens go home exactly as the STORE
                            // case does.
                            break;
                        }

                    //カメライベント
                    case GameEvent.CAMERA:
                        {
                            //アセットをアンロードする
                            Resources.UnloadUnusedAssets();

                            //戻る処理
                            GameManager.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.NONE);
                            // Unlike the other cases, the camera screen plays no press animation:
                            // it frees assets that nothing references any more and switches home
                            // at once without a transition animation.
                            break;
                        }

                    //パーチェスイベント
                    case GameEvent.PURCHASE:
                        {
                            //ボタン押下アニメーションを再生する
                            UIManager.Instance.OnClickButtonAnimation
                            (
                                () =>
                                {
                                    //ゲームイベント履歴の２番目のイベントに戻る
                                    GameManager.Instance.OnSwitchEvent(GameManager.Instance.GameEventHistory[1], UIManager.SwitchAnimationType.SPRITE);
                                },
                                button,
                                1.4f,
                                0.2f
                            );
                            // Returns to the entry at index 1 of the event history, so the history
                            // needs at least two entries when the back button is pressed here.
                            break;
                        }

                    //ストアミニゲーム
                    case GameEvent.STORE_MINIGAME:
                    //ストア敵イベント
                    case GameEvent.STORE_ENEMY:
                    //ストア敵数イベント
                    case GameEvent.STORE_ENEMY_COUNT:
                    //ストア際どいモードイベント
                    case GameEvent.STORE_EX_ITEM:
                        {
                            //ボタン押下アニメーションを再生する
                            UIManager.Instance.OnClickButtonAnimation
                            (
                                () =>
                                {
                                    //ストア
                                    GameManager.Instance.OnSwitchEvent(GameEvent.STORE, UIManager.SwitchAnimationType.NONE);
                                },
                                button,
                                1.4f,
                                0.2f
                            );
                            // The store sub-screens return to STORE, not HOME, without a
                            // transition animation.
                            break;
                        }

                    //ミニゲーム２勝利イベント
                    case GameEvent.MINIGAME2_WIN:
                        {
                            //ボタン押下アニメーションを再生する
                            UIManager.Instance.OnClickButtonAnimation
                            (
                                () =>
                                {
                                     //フッターを非表示にする
                                     CommonUIController.Instance.OnHideCommonUIs
                                     (
                                        CommonUIController.CommonUIType.FOOTER,
                                        true,
                                        0.3f,
                                        () =>
                                        {
                                            //勝利スライドアウトアニメーションを再生する
                                            MiniGame2UIController.Instance.OnPlayUIAnimation(MiniGame2UIController.UIAnimationType.WIN_EVENT_SLIDE_OUT); 
                                        }
                                     );
                                },
                                button,
                                1.4f,
                                0.2f
                            );
                            // The footer is hidden first, and the win slide-out plays only from
                            // the hide callback, once all footer buttons have shrunk.
                            break;
                        }

                    //ミニゲーム負けイベント
                    case GameEvent.MINIGAME_LOSE:
                        {
                            //ボタン押下アニメーションを再生する
                            UIManager.Instance.OnClickButtonAnimation
                            (
                                () =>
                                {
                                    //フッターを非表示にする
                                    CommonUIController.Instance.OnHideCommonUIs
                                    (
                                        CommonUIController.CommonUIType.FOOTER,
                                        true,
                                        0.3f,
                                        () =>
                                        {
                                            //ストアのチュートリアルが終了済みか調べる
                                            if (TutorialManager.Instance.IsStoreEnded)
                                            {
                                                //ホーム
                                                GameManager.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.SPRITE);
                                            }
                                            else
                                            {
                                                //チュートリアルのストア
                                                GameManager.Instance.OnSwitchEvent(GameEvent.TUTORIAL_STORE, UIManager.SwitchAnimationType.SPRITE);
                                            }
                                        }
                                    );
                                },
                                button,
                                1.4f,
                                0.2f
                            );
                            // After the footer hides, a finished store tutorial leads HOME;
                            // otherwise the player goes to TUTORIAL_STORE.
                            break;
                        }
                    // Other GameEvent values match no case, so a back press during them does
                    // nothing.
                    case GameEvent.NEW_CHARACTER:
                        {
                            //ボタン押下アニメーションを再生する
                            UIManager.Instance.OnClickButtonAnimation
                            (
                                () =>
                                {
                                    //フッターを非表示にする
                                    CommonUIController.Instance.OnHideCommonUIs
                                    (
                                        CommonUIController.CommonUIType.FOOTER,
                                        true,
                                        0.3f,
                                        () =>
                                        {
                                            // After the footer hides, this event moves on to
                                            // NEW_CHARACTER_TALK with a FADE transition.
                                            GameManager.Instance.OnSwitchEvent(GameEvent.NEW_CHARACTER_TALK, UIManager.SwitchAnimationType.FADE);
                                        }
                                     );
                                },
                                button,
                                1.4f,
                                0.2f
                            );
                            break;
                        }
                }
            }
        }

        /// <summary> Twitterボタンクリック </summary>
        /// <param name="button"> ボタン </param>
        public void OnClickTwitter(Button button)
        {
            // Both footer SNS buttons go through OnClickSNS and differ only in the SNSType they
            // pass on.
            CommonUIController.Instance.OnClickSNS(button, NativePost.SNSType.TWITTER);
        }

        /// <summary> LINEボタンクリック </summary>
        /// <param name="button"> ボタン </param>
        public void OnClickLINE(Button button)
        {
            CommonUIController.Instance.OnClickSNS(button, NativePost.SNSType.LINE);
        }

        #endregion

        #region 非公開メソッド

        /// <summary> SNSボタンを押した時 </summary>
        /// <param name="button"> ボタン </param>
        /// <param name="type"> 種類 </param>
        private void OnClickSNS(Button button, NativePost.SNSType type)
        {
            //クリック可能な場合
            if (UIManager.Instance.IsClickEnable)
            {
                //ボタンを押した感じのアニメーションを再生する
                UIManager.Instance.OnClickButtonAnimation
                (
                    () =>
                    {
                        //フッターを非表示にする
                        CommonUIController.Instance.OnHideCommonUIs
                        (
                            CommonUIController.CommonUIType.FOOTER,
                            true,
                            0.2f,
                            () =>
                            {
                                //撮影 画面全体を映す
                                UtilityManager.Instance.OnScreenShotAndShare(Vector2.one, Vector2.zero, type);
                            }
                        );
                    },
                    button,
                    1.4f,
                    0.2f
                );
            }
        }

        #endregion
    }
}
