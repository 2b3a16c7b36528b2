/*
 * Runs the ending credits: the end-roll message is scrolled upward while the sprites of the
 * unlocked mini-games are shown one after another. OnInit fills the text, works out the scroll
 * distance and duration, and registers a callback that UIManager runs once the screen switch ends.
 * It then marks the switch as complete. That callback starts a linear iTween value tween after 3
 * s, which moves the text every frame and switches to the ending talk when it finishes. Five
 * seconds after the callback runs, the image sequence starts, and OnAnimationScrllImageComplete
 * keeps it going for each remaining unlocked key.
 */
using UnityEngine;
using UnityEngine.UI;
using Solleren_Json;

namespace Solleren
{
    /// <summary>
    /// エンディング画面UI用クラス.
    /// </summary>
    public class EndingUIController : BaseUIControllerBehaviour<EndingUIController>
    {
        /// <summary>
        /// UI用コンポーネント,各種UIのアニメーション用Animationコンポーネント.
        /// </summary>
        [SerializeField]
        private Animation UIAnimation;
        /// <summary>
        /// UI用コンポーネント,スクロールテキストのRect Transformコンポーネント.
        /// </summary>
        [SerializeField]
        private RectTransform ScrollTextRT;
        /// <summary>
        /// UI用コンポーネント,スクロールテキスト用Textコンポーネント.
        /// </summary>
        [SerializeField]
        private Text ScrollText;
        /// <summary>
        /// UI用コンポーネント,各キャラクター画像表示用Imageコンポーネント.
        /// </summary>
        [SerializeField]
        private Image ScrollImage;
        /// <summary>
        /// 現在のスクロールしているキャラクター画像の番号.
        /// </summary>
        private int m_scrollCount = 0;
        /// <summary>
        /// ミニゲームのJsonデータ.
        /// </summary>
        private JsonNode miniGameJson = null;
        /// <summary>
        /// 初期化メソッド.
        /// </summary>
        public void OnInit()
        {
            // The text has to be set before the next line, because preferredHeight is measured
            // from the message that was just assigned.
            BaseUIControllerBehaviour<EndingUIController>.Instance.ScrollText.text = BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.MINIGAME_COMMON)["endrollMessage"].Get<string>();

            // The text travels its own height plus Config.SCREEN_CANVAS_SCALER_Y. For example, a
            // height of 2000 plus 1920 gives 3920 units.
            var scrollLong = BaseUIControllerBehaviour<EndingUIController>.Instance.ScrollText.preferredHeight + Config.SCREEN_CANVAS_SCALER_Y;
            // The speed is fixed at 100 units per second, so 3920 units take 39.2 s.
            var scrollTime = scrollLong / 100.0f;
            BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
            {
                // The tween component lives on the text object, but the update and complete
                // callbacks are sent by name to this controller's object. The tween's Vector2 goes
                // from (0, 0) to (0, scrollLong).
                iTween.ValueTo(BaseUIControllerBehaviour<EndingUIController>.Instance.ScrollText.gameObject,
                    iTween.Hash("from", Vector2.zero,
                                "to", new Vector2(0.0f, scrollLong),
                                "time", scrollTime,
                                "delay", 3,
                                "easetype", iTween.EaseType.linear,
                                "onupdate", "ITweenMoveScrollTextUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<EndingUIController>.Instance.gameObject,
                                "oncomplete", "ITweenMoveScrollTextComplete",
                                "oncompletetarget", BaseUIControllerBehaviour<EndingUIController>.Instance.gameObject));

                // After 5 s the index is reset to 0 and the first unlocked mini-game's sprite is
                // shown. This needs UnLockMiniGameKeys to hold at least one key.
                BaseManagerBehaviour<UtilityManager>.Instance.OnInvoke(() =>
                {
                    BaseUIControllerBehaviour<EndingUIController>.Instance.m_scrollCount = 0;
                    BaseUIControllerBehaviour<EndingUIController>.Instance.ScrollImage.sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("miniGameCharacters_Dither_multiple", MiniGameManager.MiniGames[MiniGameManager.UnLockMiniGameKeys[BaseUIControllerBehaviour<EndingUIController>.Instance.m_scrollCount]].SpriteName, true);
                    UIAnimation.Play("EndingUI@ScrollImage");
                }, 5);
            });
            BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
        }

        /// <summary>
        /// ITweenのMethodメソッド(ITweenMoveScrollText),スクロールする.
        /// </summary>
        /// <param name="value"></param>
        private void ITweenMoveScrollTextUpdate(Vector2 value)
        {
            // Only y changes, so the text rises by the tweened amount, starting from
            // anchoredPosition (0, 0).
            ScrollTextRT.anchoredPosition = value;
        }

        /// <summary>
        /// ITweenのOnComplete(ITweenMoveScrollTextComplete),クレジットが終わったらエンディングレターへ.
        /// </summary>
        private void ITweenMoveScrollTextComplete()
        {
            BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.ENDING_TALK, UIManager.SwitchAnimationType.FADE);
        }

        /// <summary>
        /// エンディングの画像が回転して次の画像に移行するアニメーションが終わたら.
        /// </summary>
        public void OnAnimationScrllImageComplete()
        {
            // With 3 unlocked keys, the count reaches 3 after the third image and the method
            // returns early. The last sprite stays on screen and the animation is not replayed.
            m_scrollCount++;
            if (m_scrollCount == MiniGameManager.UnLockMiniGameKeys.Count) return;

            BaseUIControllerBehaviour<EndingUIController>.Instance.ScrollImage.sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("miniGameCharacters_Dither_multiple", MiniGameManager.MiniGames[MiniGameManager.UnLockMiniGameKeys[BaseUIControllerBehaviour<EndingUIController>.Instance.m_scrollCount]].SpriteName, true);
            // The next sprite is assigned at once, but the animation replays only after 1.9 s.
            BaseManagerBehaviour<UtilityManager>.Instance.OnInvoke(() =>
            {
                UIAnimation.Play("EndingUI@ScrollImage");
            }, 1.9f);
        }
    }
}
