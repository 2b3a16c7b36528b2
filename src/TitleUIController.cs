/*
 * Runs the title screen: the title image drops in from above, then a looping carousel shows one
 * minigame enemy at a time until the player taps to go to the home screen. Awake stores the title
 * image's starting anchors. OnInit moves the image off-screen and queues its drop for when the UI
 * switch ends. The drop's completion starts both the carousel and the tap button. The carousel is
 * a chain of tweens whose completion handlers call one another, so it keeps running until the tap
 * handler stops the slide node's tween.
 */
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

namespace Solleren {
    public class TitleUIController : BaseUIControllerBehaviour<TitleUIController> {
        
        [SerializeField]
        private RectTransform TitleImageRectTransform;
        [SerializeField]
        private RectTransform EnemiesSlideNodeParentRectTransform;
        [Header("Enemy Slide")]
        [SerializeField]
        private RectTransform EnemySlideNodeRectTransform;
        [SerializeField]
        private Text EnemyGradeName;
        [SerializeField]
        private Image EnemyThumbnail;

        /// <summary>
        /// Index into the MINIGAMES JSON list of the entry the next slide will show; OnInit resets
        /// it to 0 and it wraps back to 0 past the last entry.
        /// </summary>
        private int m_CurrentSlideEnemuNumber;
        /// <summary>
        /// Anchors the title image had at Awake, the rest position the drop tween returns to;
        /// static, so it is shared by every instance.
        /// </summary>
        private static UIManager.Anchors m_BaseTitleImageAnchors;
        private static Vector2 m_BaseEnemiesSlideBgSizeDelta;

        protected override void Awake() {
            base.Awake();
            // Captured before OnInit shifts the anchors, so OnInit must run after Awake for the
            // drop to land in the right place.
            m_BaseTitleImageAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<TitleUIController>.Instance.TitleImageRectTransform);
        }

        // Use this for initialization
        void Start() {

        }

        public void OnInit() {
            // Lifts both anchors by the same amount, keeping the image height, so that anchorMin.y
            // ends at 1.25 times the base anchorMax.y; for base anchors 0.6 and 0.9 the shift is
            // 1.125 - 0.6 = 0.525, putting the image at 1.125 to 1.425, above the top edge.
            BaseUIControllerBehaviour<TitleUIController>.Instance.TitleImageRectTransform.anchorMin += Vector2.up * (m_BaseTitleImageAnchors.Max.y * 1.25f - m_BaseTitleImageAnchors.Min.y);
            BaseUIControllerBehaviour<TitleUIController>.Instance.TitleImageRectTransform.anchorMax += Vector2.up * (m_BaseTitleImageAnchors.Max.y * 1.25f - m_BaseTitleImageAnchors.Min.y);
            // Parks the enemy slide node 1242 units to the right, the same start point the
            // slide-in tween uses.
            BaseUIControllerBehaviour<TitleUIController>.Instance.EnemySlideNodeRectTransform.anchoredPosition = Vector2.right * 1242f;
            BaseUIControllerBehaviour<TitleUIController>.Instance.m_CurrentSlideEnemuNumber = 0;

            BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.HEADER, false, 1f);
            BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.HEADER, false, 1f);
            // Hides the header and the screen-tap button while the title animates; the tap button
            // is shown again once the drop finishes.
            BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, false, 1f);

            // The drop waits for the screen switch to finish, then tweens anchorMin from the
            // raised position back to the stored base over 1.25 s, and the update handler rebuilds
            // anchorMax from it each frame.
            BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                iTween.ValueTo(
                    BaseUIControllerBehaviour<TitleUIController>.Instance.TitleImageRectTransform.gameObject
                    , iTween.Hash(
                        "from"          , BaseUIControllerBehaviour<TitleUIController>.Instance.TitleImageRectTransform.anchorMin
                        , "to"          , m_BaseTitleImageAnchors.Min
                        , "time"        , 1.25f
                        , "easetype"    , iTween.EaseType.easeInOutBack
                        , "onupdate"    , "ITweenTitleMoveDownUpdate"
                        , "onupdatetarget", BaseUIControllerBehaviour<TitleUIController>.Instance.gameObject
                        , "oncomplete"  , "ITweenTitleMoveDownComplete"
                        , "oncompletetarget", BaseUIControllerBehaviour<TitleUIController>.Instance.gameObject)
                )
            );
            BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
        }

        private void ITweenTitleMoveDownUpdate(Vector2 value) {
            BaseUIControllerBehaviour<TitleUIController>.Instance.TitleImageRectTransform.anchorMin = value;
            // anchorMax is placed one unit right of anchorMin.x and the base anchor height above
            // it, so the image keeps its size while moving; a value of (0, 0.6) with base anchors
            // 0.6 to 0.9 gives anchorMax (1, 0.9).
            BaseUIControllerBehaviour<TitleUIController>.Instance.TitleImageRectTransform.anchorMax = value
                + Vector2.right + Vector2.up * (m_BaseTitleImageAnchors.Max.y - m_BaseTitleImageAnchors.Min.y);
        }

        /// <summary>
        /// Fires once the title has landed and hands over to the carousel and the tap button.
        /// </summary>
        private void ITweenTitleMoveDownComplete() {
            BaseUIControllerBehaviour<TitleUIController>.Instance.ITweenEnemySlideInAndScreenButtonStart();
        }

        private void ITweenEnemySlideInAndScreenButtonStart() {
            BaseUIControllerBehaviour<TitleUIController>.Instance.ITweenEnemiesSlideInStart();

            BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapText.text = "Start";
            // The listener is added each time this method runs; a tap plays the tap sound, stops
            // the slide node's tween, which ends the carousel chain, and squashes the carousel
            // parent's Y scale to 0 over 0.5 s.
            BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapButton.onClick.AddListener(() => {
                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.TITLE_TAP);
                iTween.Stop(BaseUIControllerBehaviour<TitleUIController>.Instance.EnemySlideNodeRectTransform.gameObject);
                iTween.ScaleTo(
                    BaseUIControllerBehaviour<TitleUIController>.Instance.EnemiesSlideNodeParentRectTransform.gameObject
                    , iTween.Hash(
                        "y"             , 0f
                        , "time"        , 0.5f
                        , "easetype"    , iTween.EaseType.easeInBack
                        , "oncomplete"  , "ITweenHideEnemiesSlideBgComplete"
                        , "oncompletetarget", BaseUIControllerBehaviour<TitleUIController>.Instance.gameObject)
                );

                // Hides the tap button over 0.5 s and switches to the home event only when that
                // hide finishes.
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, true, 0.5f, () => {
                    BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.HOME);
                });
            });
            // Shows the tap button while the first slide is starting.
            BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, true, 0.5f, 0.5f);
        }

        private void ITweenEnemiesSlideInStart() {
            // Reads the current entry's "key" and uses it for every lookup of that minigame below.
            string key = BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.MINIGAMES)[BaseUIControllerBehaviour<TitleUIController>.Instance.m_CurrentSlideEnemuNumber]["key"].Get<string>();
            // An owned minigame shows its grade and target name on an untinted thumbnail; an
            // unowned one shows only the grade with "？？？" and tints the thumbnail black as a
            // silhouette.
            if(MiniGameManager.MiniGames[key].IsHave) {
                BaseUIControllerBehaviour<TitleUIController>.Instance.EnemyGradeName.text = BaseManagerBehaviour<MiniGameManager>.Instance.GetGradeStr(MiniGameManager.MiniGames[key].GradeInt) + "：" + MiniGameManager.MiniGames[key].TargetName;
                BaseUIControllerBehaviour<TitleUIController>.Instance.EnemyThumbnail.color = Color.white;
            } else {
                BaseUIControllerBehaviour<TitleUIController>.Instance.EnemyGradeName.text = BaseManagerBehaviour<MiniGameManager>.Instance.GetGradeStr(MiniGameManager.MiniGames[key].GradeInt) + "：？？？";
                BaseUIControllerBehaviour<TitleUIController>.Instance.EnemyThumbnail.color = new Color(0, 0, 0, 255);
            }
            BaseUIControllerBehaviour<TitleUIController>.Instance.EnemyThumbnail.sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("miniGameCharacters_Dither_multiple", MiniGameManager.MiniGames[key].SpriteName);

            // Advances the index with wraparound: with 3 entries, index 2 gives 3, which is not
            // below the count, so the next slide shows entry 0.
            BaseUIControllerBehaviour<TitleUIController>.Instance.m_CurrentSlideEnemuNumber = BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.MINIGAMES).Count > BaseUIControllerBehaviour<TitleUIController>.Instance.m_CurrentSlideEnemuNumber + 1 ? BaseUIControllerBehaviour<TitleUIController>.Instance.m_CurrentSlideEnemuNumber + 1 : 0;

            // Restores full scale in case the tap handler squashed the carousel.
            BaseUIControllerBehaviour<TitleUIController>.Instance.EnemiesSlideNodeParentRectTransform.transform.localScale = Vector3.one;
            // Slides the node in from x=1242 to 0 in 0.1 s, linearly, after a 0.5 s pause.
            iTween.ValueTo(
                BaseUIControllerBehaviour<TitleUIController>.Instance.EnemySlideNodeRectTransform.gameObject
                , iTween.Hash(
                    "from"          , Vector2.right * 1242f
                    , "to"          , Vector2.zero
                    , "time"        , 0.1f
                    , "delay"       , 0.5f
                    , "easetype"    , iTween.EaseType.linear
                    , "onupdate"    , "ITweenEnemySlideInOutUpdate"
                    , "onupdatetarget", BaseUIControllerBehaviour<TitleUIController>.Instance.gameObject
                    , "oncomplete"  , "ITweenEnemySlideInComplete"
                    , "oncompletetarget", BaseUIControllerBehaviour<TitleUIController>.Instance.gameObject)
            );
        }

        private void ITweenEnemySlideInOutUpdate(Vector2 value) {
            BaseUIControllerBehaviour<TitleUIController>.Instance.EnemySlideNodeRectTransform.anchoredPosition = value;
        }

        private void ITweenEnemySlideInComplete() {
            // Holds the slide for 2 s, then pulls it out to x=-1242 over 0.5 s; completion calls
            // ITweenEnemiesSlideInStart, which fills in the next entry and slides it in, closing
            // the loop.
            iTween.ValueTo(
                BaseUIControllerBehaviour<TitleUIController>.Instance.EnemySlideNodeRectTransform.gameObject
                , iTween.Hash(
                    "from"          , BaseUIControllerBehaviour<TitleUIController>.Instance.EnemySlideNodeRectTransform.anchoredPosition
                    , "to"          , Vector2.left * 1242f
                    , "time"        , 0.5f
                    , "delay"       , 2f
                    , "easetype"    , iTween.EaseType.easeInBack
                    , "onupdate"    , "ITweenEnemySlideInOutUpdate"
                    , "onupdatetarget", BaseUIControllerBehaviour<TitleUIController>.Instance.gameObject
                    , "oncomplete"  , "ITweenEnemiesSlideInStart"
                    , "oncompletetarget", BaseUIControllerBehaviour<TitleUIController>.Instance.gameObject)
            );
        }
    }
}
