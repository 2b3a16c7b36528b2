/*
 * Runs the home screen of a Unity game. OnInit reacts to each game-event change by matching the
 * current event against index 1 of GameEventHistory. Depending on the pair, it slides header and
 * footer widgets on or off screen, dims or restores the background, and starts music, ads, badges
 * or the coin present. Update turns held taps into raycasts against enemies and the player each
 * frame, and refreshes the life-count badges. Coin and XP counters animate through iTween ValueTo
 * calls whose per-frame and completion callbacks are methods of this class named by string; the
 * completions write the final values back to GameManager. Awake must run before any show or hide,
 * because it stores in static fields the base anchors that every slide returns to.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
    /// <summary>
    /// Nearly every member reaches its serialized fields through the static
    /// BaseUIControllerBehaviour&lt;HomeUIController&gt;.Instance rather than through this, so the
    /// code expects a single live HomeUIController. Many private methods are invoked only by
    /// iTween, which finds them by the string given as "onupdate" or "oncomplete". Renaming such a
    /// method means changing every matching string as well.
    /// </summary>
    public class HomeUIController : BaseUIControllerBehaviour<HomeUIController>
    {
        //* Enums
        public enum HomeUIAnimationType
        {
            /// <summary>
            /// Queued on layer 1 with QueueMode.CompleteOthers, so the respawn clip waits until the
            /// other clips on UIAnimation have finished.
            /// </summary>
            BUILD_ENEMY_RESPAWN,
            /// <summary>
            /// Blended in rather than played, so it mixes with whatever UIAnimation is already
            /// playing instead of replacing it.
            /// </summary>
            BUILD_ENEMY_INHALE,
            /// <summary>
            /// Queued on layer 2. OnAnimationXpBarBoundComplete puts the XP bar's scale back to one
            /// afterwards.
            /// </summary>
            XP_BAR_BOUND,
            /// <summary>
            /// Played directly with no layer set. OnStopUIAnimation sets the store button image
            /// colour to clear when this type is stopped.
            /// </summary>
            STORE_BUTTON_FLASH,
            /// <summary>
            /// Layer 3, shared with COIN_PRESENT_GM_OUT. This is the clip InitCoinPresent starts
            /// after placing the game master.
            /// </summary>
            COIN_PRESENT_GM_IN,
            /// <summary>
            /// Layer 3 as well. It is played three seconds after the in-clip's completion handler
            /// starts the coin count.
            /// </summary>
            COIN_PRESENT_GM_OUT,
            /// <summary>
            /// Layer 4. Stopping this type resets the field's anchored position and size to zero
            /// and puts the build at a fixed offset.
            /// </summary>
            FEELD_QUAKE,
            /// <summary>
            /// Layer 5. It is played on returns from mini-games and from the ending talk.
            /// </summary>
            GRADE_CHANGE,
        }
        /// <summary>
        /// Chooses the fever light effect applied by OnForceHomeUIDecoration.
        /// SwitchHomeUIDecoration picks one from the current event and the fever state.
        /// </summary>
        public enum HomeUIDecorationType
        {
            /// <summary>
            /// Starts the colour cycling on the circle light, grows it from 0 to 2484, and spins it
            /// one turn every 10 seconds.
            /// </summary>
            FEVER,
            /// <summary>
            /// Shrinks the circle light back to 0. On completion it stops the light and deactivates
            /// the FeverUIController object.
            /// </summary>
            FEVER_TO_NORMAL,
        }
        /// <summary>
        /// Widget groups accepted by HideHomeUIs and ShowHomeUIs. Their order in the array passed
        /// in sets the stagger delays, so reordering a list changes the timing.
        /// </summary>
        private enum HomeUIType
        {
            /// <summary>
            /// Coin row. It slides left by the summed width of its children, scaled by 1/1242, plus
            /// 0.2.
            /// </summary>
            COIN,
            /// <summary>
            /// Level text row. It slides left by the width of its first child, scaled by 1/1242,
            /// plus 0.2.
            /// </summary>
            XP_TEXT,
            /// <summary>
            /// XP bar row. It slides left far enough that its right anchor ends at -0.2. Hiding it
            /// also stops the add-XP effect.
            /// </summary>
            XP_BAR,
            /// <summary>
            /// Grade row. It is the only header group that slides right, by its first child's width
            /// scaled by 1/1242, plus 0.2.
            /// </summary>
            GRADE,
            /// <summary>
            /// First footer button. Reaching it resets the stagger delay to zero, so the footer
            /// starts its own stagger.
            /// </summary>
            MINIGAME,
            /// <summary>
            /// Footer button moved to y = -0.1 when hidden. Its x anchors stay as they are.
            /// </summary>
            FEVER,
            /// <summary>
            /// Footer button moved to y = -0.1 when hidden. Its x anchors stay as they are.
            /// </summary>
            STORE,
            /// <summary>
            /// Parent of the folding buttons. When it is hidden while open, the fan is also
            /// collapsed at once.
            /// </summary>
            OTHER,
            /// <summary>
            /// Coin purchase button. It is scaled to zero or one rather than moved.
            /// </summary>
            PURCHASE,
        }

        //* Constants
        private static float s_GameMasterHeight = 430f;

        //* Attributes
        //* Main Parents
        [Header("Main Parents")]
        [SerializeField]
        private Transform BackgroundParent;
        /// <summary>
        /// Holds the spawned characters. Most screen changes turn it off or on, and
        /// ITweenScaleUpBuildUIComplete destroys its children tagged "Enemy" before new ones are
        /// spawned.
        /// </summary>
        public Transform CharacterParent;
        /// <summary>
        /// Start deactivates the first child of this transform.
        /// </summary>
        public Transform SoulsParent;
        public Transform EffectsParent;

        [SerializeField]
        private Transform UIParent;
        /// <summary>
        /// Animation component that holds every "HomeUI@" clip. OnPlayUIAnimation looks clips up by
        /// name, so each name used there must exist on it.
        /// </summary>
        [SerializeField]
        private Animation UIAnimation;

        //* UIParent.BackgroundParent
        [Header("BackgroundParent")]
        [SerializeField]
        private RectTransform SkyRectTransform;
        /// <summary>
        /// Far layer. For the title it is pushed down by m_FarMoveRatioY and later tweened back.
        /// Its image is disabled when the player's FarImageFileName is "None".
        /// </summary>
        [SerializeField]
        private RectTransform FarRectTransform;
        /// <summary>
        /// Flight layer. It moves as one block by m_FlightMoveRatioY, while its small and big
        /// children get their sprites and tint separately.
        /// </summary>
        [SerializeField]
        private RectTransform FlightRectTransform;
        /// <summary>
        /// Small flight image. Its sprite comes from FlightSmallImageFileName and it receives the
        /// background tint.
        /// </summary>
        [SerializeField]
        private RectTransform FlightSmallRectTransform;
        /// <summary>
        /// Big flight image. Its sprite comes from FlightBigImageFileName and it receives the
        /// background tint.
        /// </summary>
        [SerializeField]
        private RectTransform FlightBigRectTransform;
        /// <summary>
        /// Field layer. It is offset for the title, tinted with the other layers, and reset when
        /// the quake animation is stopped.
        /// </summary>
        [SerializeField]
        private RectTransform FeeldRectTransform;
        /// <summary>
        /// Scaled to y = 0 for the title and grown back to 1 just before characters spawn.
        /// CanvasRespawnAnchors is built from it in Awake.
        /// </summary>
        public RectTransform BuildRectTransform;
        /// <summary>
        /// Parent of the game master while the title shows. Its anchor height feeds
        /// m_GameMasterContentsMagnitude.
        /// </summary>
        [SerializeField]
        private RectTransform GameMasterContentsParentRectTransform;
        /// <summary>
        /// Square behind the title game master. Its sizeDelta is tweened between 0 and
        /// m_GameMasterContentsMagnitude, and it spins while the title shows.
        /// </summary>
        [SerializeField]
        private RectTransform GameMasterBgRectTransform;
        /// <summary>
        /// Circle light for fever. Its size is driven by ITweenFeverCircleLightSizeUpdate and it
        /// carries a CircleLightGradientColorController.
        /// </summary>
        [SerializeField]
        private RectTransform FeverLightImageRectTransform;


        //* UIParent.UIParent
        [Header("UIParent Move Contents in Header")]
        [SerializeField]
        private RectTransform CoinCntsPtRectTransform;
        /// <summary>
        /// Level text container. The width of its first child decides how far it slides out to the
        /// left.
        /// </summary>
        [SerializeField]
        private RectTransform LevelTxtCntsPtRectTransform;
        /// <summary>
        /// XP bar container. The hide distance comes from its own base right anchor.
        /// CanvasXpSoulArriveAnchors is built from it in Awake.
        /// </summary>
        [SerializeField]
        private RectTransform XpBarCntsPtRectTransform;
        /// <summary>
        /// Grade container. It slides right by its first child's width.
        /// </summary>
        [SerializeField]
        private RectTransform GradeCntsPtRectTransform;

        /// <summary>
        /// The four footer containers below slide to y = -0.1 to hide and back to their base
        /// anchors to show. MiniGameButtonTransform restarts the stagger delay.
        /// </summary>
        [Header("UIParent Move Contents in Footer")]
        [SerializeField]
        private RectTransform MiniGameButtonTransform;
        /// <summary>
        /// Fever button container. Its base anchors come from m_BaseFeverBtnAnchors.
        /// </summary>
        [SerializeField]
        private RectTransform FeverButtonRectTransform;
        /// <summary>
        /// Store button container. Its Image colour is cleared when the store flash is stopped.
        /// </summary>
        [SerializeField]
        private RectTransform StoreButtonRectTransform;
        /// <summary>
        /// Parent of the folding buttons. In the show and hide paths it is the only target that can
        /// carry a completion callback.
        /// </summary>
        [SerializeField]
        private RectTransform OtherButtonsParentRectTransform;

        /// <summary>
        /// The four folding buttons below are moved by ITweenOtherButtonSlideUpdate, which gives
        /// each a different share of the slide height.
        /// </summary>
        [Header("OtherButtons Move Contents in Footer")]
        [SerializeField]
        private RectTransform BooksButtonRectTransform;
        /// <summary>
        /// Camera button. It gets half the slide height.
        /// </summary>
        [SerializeField]
        private RectTransform CameraButtonRectTransform;
        /// <summary>
        /// Ranking button. It gets three quarters of the slide height.
        /// </summary>
        [SerializeField]
        private RectTransform RankingButtonRectTransform;
        /// <summary>
        /// Setting button. It gets the full slide height, so it sits furthest from the closed
        /// position.
        /// </summary>
        [SerializeField]
        private RectTransform SettingButtonRectTransform;

        /// <summary>
        /// XP bar fill. Its offsetMax is set from 0 to 630 on x in proportion to progress within
        /// the current tenth of the XP limit.
        /// </summary>
        [Header("UIParent Header")]
        [SerializeField]
        private RectTransform XpBarRectTransform;
        /// <summary>
        /// Coin counter text. Coin count tweens run on its GameObject, and
        /// CanvasCoinSoulArriveAnchors is built from its RectTransform.
        /// </summary>
        [SerializeField]
        private Text CoinValueText;
        /// <summary>
        /// Purchase button. It is shown and hidden by scaling between one and zero.
        /// </summary>
        [SerializeField]
        private Button CoinPurchaseButton;
        /// <summary>
        /// XP counter text. XP count tweens run on its GameObject, and each new add stops the one
        /// already running.
        /// </summary>
        [SerializeField]
        private Text XpValueText;
        /// <summary>
        /// XP fill image. Its fillAmount is set only when an XP count completes, clamped to 1.
        /// </summary>
        [SerializeField]
        private Image XpBarImage;
        /// <summary>
        /// Shows "Lv " followed by the level, with negative levels shown as 0.
        /// </summary>
        [SerializeField]
        private Text LevelText;
        /// <summary>
        /// Shows " / " plus the level cap, or " / ∞" for the player key "player9".
        /// </summary>
        [SerializeField]
        private Text LevelLimitText;
        /// <summary>
        /// Shows the XP needed for the next level, or ∞ for the player key "player9".
        /// </summary>
        [SerializeField]
        private Text XpLimitText;
        /// <summary>
        /// Grade name from MiniGameManager.GetGradeStr.
        /// </summary>
        [SerializeField]
        private Text GradeText;
        /// <summary>
        /// Star images: child i-1 stands for grade step i and is greyed while the grade is below i.
        /// </summary>
        [SerializeField]
        private Transform GradeStarCntsTF;
        
        /// <summary>
        /// Footer buttons. Their click handlers check IsClickEnable and the current event before
        /// switching screens.
        /// </summary>
        [Header("UIParent Footer")]
        [SerializeField]
        private Button MiniGameButton;
        /// <summary>
        /// Fever button. Its click either plays the unclick animation, opens the prepare dialog, or
        /// spends one fever life.
        /// </summary>
        [SerializeField]
        private Button FeverButton;
        /// <summary>
        /// Store button. During TUTORIAL_STORE its click advances the tutorial instead of opening
        /// the store.
        /// </summary>
        [SerializeField]
        private Button StoreButton;
        /// <summary>
        /// Toggles the folding buttons. The slide tween runs on this button's GameObject.
        /// </summary>
        [SerializeField]
        private Button OtherButton;

        /// <summary>
        /// The four buttons below do nothing while m_IsOtherButtonsOpened is false.
        /// </summary>
        [Header("Childs of OtherButtons In UIParent Footer")]
        [SerializeField]
        private Button BooksButton;
        /// <summary>
        /// Opens the camera screen with the FLASH switch animation.
        /// </summary>
        [SerializeField]
        private Button CameraButton;
        /// <summary>
        /// Shows the leaderboard without changing the game event.
        /// </summary>
        [SerializeField]
        private Button RankingButton;
        /// <summary>
        /// Opens the setting screen with the SPRITE switch animation.
        /// </summary>
        [SerializeField]
        private Button SettingButton;

        /// <summary>
        /// Badges on the footer buttons. Update keeps the mini-game and fever badges in step with
        /// their life counts.
        /// </summary>
        [Header("UIParent Batches")]
        [SerializeField]
        private Image MiniGameBatchImage;
        /// <summary>
        /// Active only while FeverManager.LifeCount is above zero, and then shows that count.
        /// </summary>
        [SerializeField]
        private Image FeverBatchImage;
        /// <summary>
        /// Active when StoreManager.IsBuyAbleGoods is true. It is refreshed on return from the
        /// title and after each coin count completes.
        /// </summary>
        [SerializeField]
        private Image StoreBatchImage;
        /// <summary>
        /// Controlled by SetCameraBatchImages, which hides it for good once the fever-life share
        /// flag in UtilityManager is set.
        /// </summary>
        [SerializeField]
        private Image CameraBatchImage;

        /// <summary>
        /// Coin present UI. Most click handlers deactivate its parent before leaving the home
        /// screen.
        /// </summary>
        [Header("CoinPresent")]
        [SerializeField]
        private Transform CoinPresentParent;
        /// <summary>
        /// Placed at (750, 750) before the game master is reparented under it and the in-clip
        /// plays.
        /// </summary>
        [SerializeField]
        private RectTransform CoinPresentGMParentRT;
        /// <summary>
        /// Particle burst for the coin present. Its duration sets the count time and its emission
        /// rate scales with the amount given.
        /// </summary>
        [SerializeField]
        private ParticleSystem CoinPSys;

        //* UIs.Others
        [Header("Other")]
        [SerializeField]
        private RectTransform FeeldAreaRectTransform;
        /// <summary>
        /// World position of this transform is the max corner of FeeldAnchors, built once in Awake.
        /// </summary>
        [SerializeField]
        private Transform FeeldAreaMaxRT;
        /// <summary>
        /// World position of this transform is the min corner of FeeldAnchors.
        /// </summary>
        [SerializeField]
        private Transform FeeldAreaMinRT;

        //* Properties
        private static bool s_IsRaycastEnemy;

        /// <summary>
        /// Layout anchors captured in Awake. The title offsets and every background tween are
        /// measured from these, so they must be read before InitHomeUIByTitle moves anything.
        /// </summary>
        private static UIManager.Anchors m_BaseSkyAnchors;
        private static UIManager.Anchors m_BaseFarAnchors;
        private static UIManager.Anchors m_BaseFlightAnchors;
        private static UIManager.Anchors m_BaseFeeldAnchors;

        /// <summary>
        /// Target side length of the spinning title square. It is the length of (621, canvas Y ×
        /// anchor span), doubled. For example, with a canvas Y of 2208 and a span of 0.5 the vector
        /// is (621, 1104), about 1266.7 long, giving about 2533.
        /// </summary>
        private static float m_GameMasterContentsMagnitude;

        /// <summary>
        /// Shown positions of the header rows. Hiding offsets from these and showing returns to
        /// them.
        /// </summary>
        private static UIManager.Anchors m_BaseCoinCntsPtAnchors;
        private static UIManager.Anchors m_BaseLevelTxtCntsPtAnchors;
        private static UIManager.Anchors m_BaseXpBarCntsPtAnchors;
        private static UIManager.Anchors m_BaseGradeCntsPtAnchors;

        /// <summary>
        /// Shown positions of the footer containers. Hiding keeps their x and sets y to -0.1.
        /// </summary>
        private static UIManager.Anchors m_BaseMiniGameBtnAnchors;
        private static UIManager.Anchors m_BaseFeverBtnAnchors;
        private static UIManager.Anchors m_BaseStoreBtnAnchors;
        private static UIManager.Anchors m_BaseOtherBtnAnchors;



        /// <summary>
        /// Last coin value handed to SetHomeUICoinValueText. An equal value skips the text write
        /// and the coin sound. It starts at -1 so the first call always writes.
        /// </summary>
        private static int _tmpCoin = -1;
        /// <summary>
        /// Static like the other counters here, so every HomeUIController shares it.
        /// </summary>
        private static int _fromCoin = -1;
        /// <summary>
        /// Last whole XP drawn. A change rewrites the XP text.
        /// </summary>
        private static int s_TmpXp = -1;
        /// <summary>
        /// Last XP limit drawn. A change rewrites the limit text.
        /// </summary>
        private static int s_TmpXpLimit = -1;
        /// <summary>
        /// Last tenth-step level drawn. A change sets the level text and GameManager.CurrentLevel,
        /// and may trigger the level-up sound.
        /// </summary>
        private static int s_TmpLevel = -1;
        /// <summary>
        /// Public so the ENDING_TALK branch can reset it to -1, which makes the next
        /// AddHomeUIXpValueText start from GameManager.CurrentXp.
        /// </summary>
        public static int s_FromXp = -1;
        /// <summary>
        /// Last mini-game life count seen by Update. Starting at -1 makes the first comparison
        /// differ unless a manager reports -1.
        /// </summary>
        private int tmpMiniGameLifeCount = -1;
        /// <summary>
        /// Last fever life count seen by Update. It works the same way as the mini-game cache.
        /// </summary>
        private int tmpFeverLifeCount = -1;

        /// <summary>
        /// Anchor fraction used for the title. The field starts this far below its base, and the
        /// sky ends this far above its base after the title.
        /// </summary>
        private float m_FeeldAndSkyMoveRatioY = 0.15f;
        /// <summary>
        /// Anchor fraction the far layer sits below its base during the title.
        /// </summary>
        private float m_FarMoveRatioY = 0.2f;
        /// <summary>
        /// Anchor fraction the flight layer sits below its base during the title.
        /// </summary>
        private float m_FlightMoveRatioY = 0.2f;


        /// <summary>
        /// Built from the world positions of FeeldAreaMaxRT and FeeldAreaMinRT in Awake. It is
        /// public and static for use elsewhere.
        /// </summary>
        public static UIManager.Anchors FeeldAnchors;

        /// <summary>
        /// Canvas anchors of the field area, captured in Awake.
        /// </summary>
        public static UIManager.CanvasAnchors CanvasFeeldAnchors;
        /// <summary>
        /// Canvas anchors of the build image, captured in Awake.
        /// </summary>
        public static UIManager.CanvasAnchors CanvasRespawnAnchors;

        public GameObject BaseSoulGO;
        /// <summary>
        /// Arrival target built from the XP bar container.
        /// </summary>
        public static UIManager.CanvasAnchors CanvasXpSoulArriveAnchors;
        /// <summary>
        /// Arrival target built from the coin text.
        /// </summary>
        public static UIManager.CanvasAnchors CanvasCoinSoulArriveAnchors;
        public GameObject BaseAttackEffectPSGO;
        public GameObject BaseLevelUpEffectPSGO;
        /// <summary>
        /// Awake leaves it alone; Start sets its startSize from the canvas scaler height.
        /// </summary>
        public ParticleSystem AddXpEffectPS;
        /// <summary>
        /// Start sets its startSize to 0.6 of the XP effect's size, because it divides by 15 where
        /// the XP effect divides by 9.
        /// </summary>
        public ParticleSystem AddCoinEffectPS;

        /// <summary>
        /// True from mouse-down to mouse-up. While it is true, Update raycasts on every frame, not
        /// only on the press frame.
        /// </summary>
        bool m_IsButtonDown;
        /// <summary>
        /// Static fan state. It flips only when the slide completes, or when HideHomeUIs collapses
        /// the fan at once.
        /// </summary>
        private static bool m_IsOtherButtonsOpened;

        /// <summary>
        /// Coin amount of the pending present. InitCoinPresent sets it,
        /// OnAnimationCoinPresentGMInComplete counts it in, and it is cleared three seconds later.
        /// </summary>
        private int m_CoinPresentCoin;


        //* Function
        //* MonoBehaviour Functions
        protected override void Awake()
        {
            // Runs first; the lines below read their fields through Instance.
            base.Awake();


            // The background anchors are read here from the scene layout, before InitHomeUIByTitle
            // moves the layers. Reading them later would build the title offset into the base.
            m_BaseSkyAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.SkyRectTransform);
            m_BaseFarAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.FarRectTransform);
            m_BaseFlightAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.FlightRectTransform);
            m_BaseFeeldAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldRectTransform);

            // The 621 and the doubling are fixed. Only the canvas scaler height and this parent's
            // anchor span vary.
            m_GameMasterContentsMagnitude = new Vector2(621f, Config.SCREEN_CANVAS_SCALER_Y * (GameMasterContentsParentRectTransform.anchorMax.y - GameMasterContentsParentRectTransform.anchorMin.y)).magnitude * 2f;

            // Header rows are captured here in their shown positions. Hiding and showing both work
            // relative to these values.
            m_BaseCoinCntsPtAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.CoinCntsPtRectTransform);
            m_BaseLevelTxtCntsPtAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.LevelTxtCntsPtRectTransform);
            m_BaseXpBarCntsPtAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarCntsPtRectTransform);
            m_BaseGradeCntsPtAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.GradeCntsPtRectTransform);


            // Footer containers are captured here in their shown positions.
            m_BaseMiniGameBtnAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameButtonTransform);
            m_BaseFeverBtnAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.FeverButtonRectTransform);
            m_BaseStoreBtnAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.StoreButtonRectTransform);
            m_BaseOtherBtnAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.OtherButtonsParentRectTransform);

            // Field-area and build canvas anchors are derived here for use by other classes.
            CanvasFeeldAnchors = new UIManager.CanvasAnchors(BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldAreaRectTransform);
            CanvasRespawnAnchors = new UIManager.CanvasAnchors(BaseUIControllerBehaviour<HomeUIController>.Instance.BuildRectTransform);
            // Uses world positions, unlike the other anchors, which come from RectTransforms.
            FeeldAnchors = new UIManager.Anchors(BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldAreaMaxRT.position, BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldAreaMinRT.position);
            // The XP bar container and the coin text give the two arrival targets.
            CanvasXpSoulArriveAnchors = new UIManager.CanvasAnchors(BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarCntsPtRectTransform);
            // The cast requires the coin text's transform to be a RectTransform.
            CanvasCoinSoulArriveAnchors = new UIManager.CanvasAnchors((RectTransform)BaseUIControllerBehaviour<HomeUIController>.Instance.CoinValueText.transform);
        }

        //* Other Functions
        private void Start()
        {
            SoulsParent.GetChild(0).gameObject.SetActive(false);
            // Scales the effect sizes by 1242 over the canvas scaler height. With a height of 2208
            // the ratio is 0.5625, so the XP effect size becomes 0.5625 × 16 / 9 = 1.0 and the
            // coin effect size 0.5625 × 16 / 15 = 0.6.
            float effectCanvasScalerRatio = 1242f / Config.SCREEN_CANVAS_SCALER_Y;
            BaseUIControllerBehaviour<HomeUIController>.Instance.AddXpEffectPS.startSize = effectCanvasScalerRatio * 16f / 9f;
            BaseUIControllerBehaviour<HomeUIController>.Instance.AddCoinEffectPS.startSize = effectCanvasScalerRatio * 16f / 15;
        }

        private void Update()
        {
            // Mouse-down and mouse-up only change m_IsButtonDown. The raycast block below runs on
            // every frame in between.
            if (Input.GetMouseButtonDown(0))
            {
                m_IsButtonDown = true;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                m_IsButtonDown = false;
            }

            // Input is handled only while this home UI object is active and the button is held.
            if (BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject.activeSelf && m_IsButtonDown)
            {
                // Only the home screen and the enemy-tap tutorial accept taps on characters.
                if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME ||
                BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.TUTORIAL_ENEMIES_TAP)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    // Casts 10 units from the camera ray, against layer 9 only (mask 1 << 9).
                    // Anything hit there is expected to carry an EnemyController.
                    RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 1 << 9);
                    if (hit.collider)
                    {
                        // A dead enemy does not count as a hit, so the same press can still fall
                        // through to the player.
                        if (hit.collider.transform.GetComponent<EnemyController>().CurrentEnemyAnimation == EnemyManager.EnemyAnimation.DEAD)
                        {
                            s_IsRaycastEnemy = false;
                        }
                        else
                        {
                            // A living, non-gold enemy can start a battle only outside fever,
                            // after the store tutorial, and when Random.Range(0, 100) is below
                            // 0.24, about a 0.24% chance. A failed roll kills the enemy in the
                            // else branch, so each enemy gets a single roll.
                            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.FEVER && !BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive && BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded && UnityEngine.Random.Range(0f, 100f) < 0.24f && hit.collider.transform.GetComponent<EnemyController>().EnemyMoveType != EnemyType.ENEMY_GOLD)
                            {
                                // The enemy's GameObject and name are stored before the event
                                // switch so the battle can look the enemy up.
                                EnemyManager.CurrentRayCastEnemyGO = hit.transform.gameObject;
                                BaseManagerBehaviour<EnemyManager>.Instance.CurretnBattleEnemyKey = hit.transform.gameObject.name;
                                BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.ENEMY_BATTLE);
                                // Returning skips the player touch and the badge refresh for this
                                // frame.
                                return;
                            }
                            else
                            {
                                // Marks the enemy as taken, which blocks the player touch below.
                                s_IsRaycastEnemy = true;
                                // Setting the animation to DEAD is what kills the enemy by tap.
                                hit.collider.transform.GetComponent<EnemyController>().CurrentEnemyAnimation = EnemyManager.EnemyAnimation.DEAD;
                            }
                        }
                    }
                    else
                    {
                        // Nothing was hit on layer 9, so the player check may run.
                        s_IsRaycastEnemy = false;
                    }

                    // The player reacts only on the press frame itself, not while the button is
                    // held, and only when no enemy took this frame's tap.
                    if (Input.GetMouseButtonDown(0) && !s_IsRaycastEnemy && BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
                    {
                        // Layer 8 (mask 1 << 8) is the player's layer.
                        hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 1 << 8);
                        if (hit.collider)
                        {
                            BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerGO.GetComponent<PlayerController>().OnTouch();
                        }
                    }
                }
            }

            // Badges refresh even when no button is held, but only while the home UI is active.
            if (BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject.activeSelf)
            {
                // Comparing with the cache rewrites the badge only when the count changes, not on
                // every frame.
                if (tmpMiniGameLifeCount != BaseManagerBehaviour<MiniGameManager>.Instance.LifeCount)
                {
                    tmpMiniGameLifeCount = BaseManagerBehaviour<MiniGameManager>.Instance.LifeCount;
                    // A count of zero or less hides the badge, and any positive count is written
                    // to its first child's Text.
                    if (BaseManagerBehaviour<MiniGameManager>.Instance.LifeCount > 0)
                    {
                        BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameBatchImage.gameObject.SetActive(true);
                        BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameBatchImage.transform.GetChild(0).GetComponent<Text>().text = BaseManagerBehaviour<MiniGameManager>.Instance.LifeCount.ToString();
                    }
                    else
                    {
                        BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameBatchImage.gameObject.SetActive(false);
                    }
                }

                // Same caching and show-or-hide rule as the mini-game badge, using the fever life
                // count.
                if (tmpFeverLifeCount != BaseManagerBehaviour<FeverManager>.Instance.LifeCount)
                {
                    tmpFeverLifeCount = BaseManagerBehaviour<FeverManager>.Instance.LifeCount;
                    if (BaseManagerBehaviour<FeverManager>.Instance.LifeCount > 0)
                    {
                        BaseUIControllerBehaviour<HomeUIController>.Instance.FeverBatchImage.gameObject.SetActive(true);
                        BaseUIControllerBehaviour<HomeUIController>.Instance.FeverBatchImage.transform.GetChild(0).GetComponent<Text>().text = BaseManagerBehaviour<FeverManager>.Instance.LifeCount.ToString();
                    }
                    else
                    {
                        BaseUIControllerBehaviour<HomeUIController>.Instance.FeverBatchImage.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the pairs of current event and history entry in order and runs the first match; a
        /// pair with no branch does nothing. Some branches, such as MINIGAME_PREPARE, FEVER,
        /// ENEMY_BATTLE and TUTORIAL_ENEMIES_TAP, ignore the history, so a branch added after them
        /// with the same current event would never be reached.
        /// </summary>
        public void OnInit()
        {
            //* called other manager cannot be initialized yet
            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.TITLE && (BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.TUTORIAL_TALK || BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.AWAKE))
            {
                // Entering the title from the tutorial talk or from start-up plays the title music
                // and sets up the title layout.
                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.TITLE);

                BaseUIControllerBehaviour<HomeUIController>.Instance.InitHomeUIByTitle();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.TITLE && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.DIALOG_SCRIPT_ERROR)
            {
                // Entering the title after a dialog script error sets up the same title and also
                // fades the background from half grey back to white.
                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.TITLE);

                BaseUIControllerBehaviour<HomeUIController>.Instance.InitHomeUIByTitle();
                // Half grey to white over 0.4 seconds, applied by ITweenBackgroundColorUpdate.
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.BackgroundParent.gameObject, iTween.Hash(
                                "from", new Color(0.5f, 0.5f, 0.5f, 1f),
                                "to", Color.white,
                                "time", 0.4f,
                                "easetype", iTween.EaseType.linear,
                                "onupdate", "ITweenBackgroundColorUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                                ));
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.TITLE)
            {
                //* Game Master Contents Magnitude and rotation Animation
                iTween.Stop(BaseUIControllerBehaviour<HomeUIController>.Instance.GameMasterBgRectTransform.gameObject);
                // The preceding iTween.Stop clears the title's looping rotation and any unfinished
                // growth on this object, leaving this shrink from the full magnitude to 0 in 0.3
                // seconds as the only tween driving it.
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.GameMasterBgRectTransform.gameObject, iTween.Hash(
                "from", m_GameMasterContentsMagnitude,
                "to", 0,
                "time", 0.3f,
                "easetype", iTween.EaseType.linear,
                "onupdate", "ITweenGameMasterBgSizeUpdate",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));

                //* Title Script Game Master Animation
                iTween.ValueTo(BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.gameObject, iTween.Hash(
                "from", new Vector2(360f, 250f),
                "to", Vector2.down * s_GameMasterHeight,
                "time", 0.3f,
                "easetype", iTween.EaseType.easeInBack,
                "onupdate", "ITweenGameMasterMoveUpdate",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));

                //* Background Animation
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldRectTransform.gameObject, iTween.Hash(
                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldRectTransform.anchorMin,
                "to", m_BaseFeeldAnchors.Min,
                "time", 0.7f,
                "delay", 0.4f,
                "easetype", iTween.EaseType.easeInOutSine,
                "onupdate", "ITweenBackgroundFeeldUpdate",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));

                // The sky ends 0.15 above its base rather than at it. For example, a base min y of
                // 0.0 ends at 0.15.
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.SkyRectTransform.gameObject, iTween.Hash(
                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.SkyRectTransform.anchorMin,
                "to", m_BaseSkyAnchors.Min + Vector2.up * BaseUIControllerBehaviour<HomeUIController>.Instance.m_FeeldAndSkyMoveRatioY,
                "time", 1f,
                "delay", 0.7f,
                "easetype", iTween.EaseType.easeInOutSine,
                "onupdate", "ITweenBackgroundSkyUpdate",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));

                // The flight layer returns from 0.2 below to its base over 1 second, after a 0.7
                // second delay.
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.FlightRectTransform.gameObject, iTween.Hash(
                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.FlightRectTransform.anchorMin,
                "to", m_BaseFlightAnchors.Min,
                "time", 1f,
                "delay", 0.7f,
                "easetype", iTween.EaseType.easeInOutSine,
                "onupdate", "ITweenBackgroundFlightUpdate",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));

                // Starts last, at 1.2 seconds, and ends at 1.9 seconds. Its completion,
                // ITweenMoveUpBgUIComplete, continues the chain: widgets slide in, then the build
                // grows, then characters spawn.
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.FarRectTransform.gameObject, iTween.Hash(
                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.FarRectTransform.anchorMin,
                "to", m_BaseFarAnchors.Min,
                "time", 0.7f,
                "delay", 1.2f,
                "easetype", iTween.EaseType.easeInOutSine,
                "onupdate", "ITweenBackgroundFarUpdate",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject,
                "oncomplete", "ITweenMoveUpBgUIComplete",
                "oncompletetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));

                // The store badge is set from IsBuyAbleGoods once, when the home screen opens from
                // the title.
                BaseUIControllerBehaviour<HomeUIController>.Instance.StoreBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleGoods);
                // The camera badge follows the folding-button state, which is closed when this
                // call is made.
                SetCameraBatchImages();

                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.HOME)
            {
                // COIN and PURCHASE are left out so the coin balance and the purchase button stay
                // in place inside the store.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                // Characters are turned off while the store covers the home screen.
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(false);

                // If fever is active, this shrinks the light (FEVER_TO_NORMAL) because the event
                // is no longer HOME.
                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE)
            {
                // Rewrites the coin text, since store spending may have changed the balance.
                HomeUIController.Instance.SetHomeUICoinValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentCoin);
                // Hides the shared header, since the home screen shows its own coin row.
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.HEADER);
                // Shown without animation; the screen switch itself covers the change.
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                // Runs when the UI switch ends: it picks fever or home music, turns clicks back
                // on, shows the banner and unloads unused assets.
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    //* On Play SoulBgm or Not

                    if (BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.FEVER);
                    }
                    else
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
                    }
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
                    Resources.UnloadUnusedAssets();
                });
                // Set to the negation of ShowAdMobInterstitial's result, so the flag is false when
                // that call returns true.
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = !BaseManagerBehaviour<ThirdPartyManager>.Instance.ShowAdMobInterstitial();

                // Back in HOME with fever active, this regrows the fever light that leaving for
                // the store shrank.
                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME_PREPARE)
            {
                // Matches MINIGAME_PREPARE whatever the history, so every route into the mini-game
                // prepare screen clears the home UI.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE, HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(false);

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.MINIGAME_PREPARE)
            {
                // Returning from the prepare screen marks the switch complete right away, with no
                // interstitial call.
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.HEADER);
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    //* On Play SoulBgm or Not
                    if (BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.FEVER);
                    }
                    else
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
                    }
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
                    Resources.UnloadUnusedAssets();
                });
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.MINIGAME2_WIN)
            {
                // Takes the win back out first so the header shows the pre-win balance and the
                // later counts add it again. For example, 1000 coins with a WinCoin of 200 shows
                // 800 and then counts back to 1000, which SaveHomeUICoinValueText commits.
                BaseManagerBehaviour<GameManager>.Instance.CurrentCoin -= BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.WinCoin;
                BaseManagerBehaviour<GameManager>.Instance.CurrentXp -= BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.WinXp;
                HomeUIController.Instance.SetHomeUICoinValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentCoin);
                // Resets the XP caches and redraws the level, limit and bar for the lowered XP.
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetInitHomeUIXpValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentXp);

                // This branch hides the shared footer rather than the header.
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.FOOTER);
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    // The grade clip plays after the switch, together with the reward counts
                    // below.
                    BaseUIControllerBehaviour<HomeUIController>.Instance.OnPlayUIAnimation(HomeUIAnimationType.GRADE_CHANGE);

                    //* On Play SoulBgm or Not
                    if (BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.FEVER);
                    }
                    else
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
                    }
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    // Starts the coin present for WinCoin, which counts the coins back in once its
                    // in-clip completes.
                    BaseUIControllerBehaviour<HomeUIController>.Instance.InitCoinPresent(BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.WinCoin);
                    // Counts WinXp back in. It does nothing unless the current event is HOME or
                    // one of the tutorial or title events it allows.
                    BaseUIControllerBehaviour<HomeUIController>.Instance.AddHomeUIXpValueText(BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.WinXp);
                    BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
                    Resources.UnloadUnusedAssets();
                });
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = !BaseManagerBehaviour<ThirdPartyManager>.Instance.ShowAdMobInterstitial();

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.MINIGAME_LOSE)
            {
                // A loss changes no coins or XP here; it restores the widgets and plays the grade
                // clip after the switch.
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    BaseUIControllerBehaviour<HomeUIController>.Instance.OnPlayUIAnimation(HomeUIAnimationType.GRADE_CHANGE);
                    //* On Play SoulBgm or Not
                    if (BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.FEVER);
                    }
                    else
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
                    }
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
                    Resources.UnloadUnusedAssets();
                });
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = !BaseManagerBehaviour<ThirdPartyManager>.Instance.ShowAdMobInterstitial();

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.DIALOG_COIN_PRESENT)
            {
                // Ends the window kept open after a lost battle. From here the current and
                // previous player keys match, so SetHomeUIXpValueText stops offsetting by the old
                // player's XpLimit.
                BaseManagerBehaviour<PlayerManager>.Instance.PreviousPlayerData = BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData;
                // Turns clicks back on, which the lost-battle callback turned off before opening
                // this dialog.
                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.BOOKS_CHARACTER && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.HOME)
            {
                // Leaving for the character book hides every widget at once and turns off the
                // characters.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE, HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(false);

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && (BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.BOOKS_CHARACTER || BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.BOOKS_LOSE))
            {
                // Returning from the book or a book loss restores the widgets without touching the
                // fever decoration.
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.HEADER);
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    //* On Play SoulBgm or Not
                    if (BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.FEVER);
                    }
                    else
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
                    }
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
                    Resources.UnloadUnusedAssets();
                });
                // Completion waits on the interstitial in the same way as the store return.
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = !BaseManagerBehaviour<ThirdPartyManager>.Instance.ShowAdMobInterstitial();

            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.SETTING && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.HOME)
            {
                // Leaving for settings hides every widget at once.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE, HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(false);

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.SETTING)
            {
                // Returning from settings always plays home music, without checking fever.
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.HEADER);
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
                    Resources.UnloadUnusedAssets();
                });
                // Marked complete at once, with no interstitial.
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.PURCHASE && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.HOME)
            {
                // COIN is left out, so the balance stays on screen during a purchase started from
                // home.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(false);

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.PURCHASE && (BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE || BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE_ENEMY || BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE_ENEMY_COUNT || BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE_MINIGAME))
            {
                // Coming from any store screen, only the purchase button still needs hiding; the
                // store branch already hid the rest.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE }, false);
            }
            else if ((BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_ENEMY || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_ENEMY_COUNT || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_MINIGAME) && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.PURCHASE)
            {
                // Going back from a purchase to a store screen brings only the purchase button
                // back.
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE }, false);
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.PURCHASE)
            {
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.HEADER);
                // COIN is absent because the purchase path from home never hid it.
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    //* On Play SoulBgm or Not

                    if (BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.FEVER);
                    }
                    else
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
                    }
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
                    Resources.UnloadUnusedAssets();
                });
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.PLAYER_EVOLVE && (BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.HOME || BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.TUTORIAL_EVOLVE))
            {
                // Evolving hides every widget with the staggered animation.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE, HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.PLAYER_EVOLVE)
            {
                // After evolving, the coin and XP texts are rebuilt from GameManager and the
                // enemies are set up again.
                HomeUIController.Instance.SetHomeUICoinValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentCoin);
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetInitHomeUIXpValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentXp);
                BaseManagerBehaviour<EnemyManager>.Instance.OnInitHomeEnemies();
                // The cap shown is LevelBase + 10. For example, a LevelBase of 20 shows " / 30".
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetLevelLimitText(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.LevelBase + 10);
                // Widgets slide back in with the animation.
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);
                // When no interstitial is shown (false), clicks, the banner, the evolve coin
                // present and the one-time GrowthPush setup all happen here. When it is true, this
                // branch does none of them.
                bool isInterstialLoaded = BaseManagerBehaviour<ThirdPartyManager>.Instance.ShowAdMobInterstitial();
                if (!isInterstialLoaded)
                {
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
                    BaseUIControllerBehaviour<HomeUIController>.Instance.InitCoinPresent(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.EvolveCoin);
                    //* After Store NEW or Evolved Last
                    if (BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded && !BaseManagerBehaviour<ThirdPartyManager>.Instance.IsInitedGrowthPush)
                    {
                        // Runs only once the store tutorial has ended and GrowthPush has not been
                        // set up yet.
                        BaseManagerBehaviour<ThirdPartyManager>.Instance.OnInitGrowthPush();
                    }
                }
                // Music is chosen whether or not the interstitial was shown.
                if (BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
                {
                    BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.FEVER);
                }
                else
                {
                    BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
                }

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.NEW_CHARACTER_TALK && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.NEW_CHARACTER)
            {
                // Characters are turned off while the new-character talk plays.
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(false);
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.NEW_CHARACTER_TALK)
            {
                // Redraws the header for the new player before the widgets slide in.
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetHomeUICoinValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentCoin);
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetInitHomeUIXpValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentXp);
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetLevelLimitText(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.LevelBase + 10);
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseManagerBehaviour<EnemyManager>.Instance.OnInitHomeEnemies();
                // Spawns the new player with the argument true; the lost-battle return passes
                // false instead.
                BaseManagerBehaviour<PlayerManager>.Instance.OnInstantiatePlayer(true);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    if (BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.FEVER);
                    }
                    else
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
                    }
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();

                    // After the switch, player keys "player3" to "player6" open the app-review
                    // dialog if the app has not been reviewed yet. The app-review return branch
                    // then gives the evolve coin present, so either path gives it once.
                    if (!BaseManagerBehaviour<UtilityManager>.Instance.IsAppReviewed && (BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.Key == "player3" ||
                        BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.Key == "player4" ||
                        BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.Key == "player5" ||
                        BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.Key == "player6"))
                    {
                        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.DIALOG_APP_REVIEW);
                    }
                    else
                    {
                        BaseUIControllerBehaviour<HomeUIController>.Instance.InitCoinPresent(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.EvolveCoin);
                    }
                });
                // Marked complete at once, with no interstitial.
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.FEVER)
            {
                // Matches FEVER whatever the history. Only the footer and the purchase button
                // hide, so the coin and XP counts stay visible during fever.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.FEVER)
            {
                // Fever ended: brings back only what the FEVER branch hid.
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER, HomeUIType.PURCHASE }, true);
                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.ENEMY_BATTLE)
            {
                // A battle hides every widget and dims the background to half grey over 0.6
                // seconds.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE, HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.BackgroundParent.gameObject, iTween.Hash(
                                "from", Color.white,
                                "to", new Color(0.5f, 0.5f, 0.5f, 1f),
                                "time", 0.6f,
                                "easetype", iTween.EaseType.linear,
                                "onupdate", "ITweenBackgroundColorUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                                ));
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.ENEMY_BATTLE)
            {
                // Enemies are set up again, because the tapped enemy left for the battle.
                BaseManagerBehaviour<EnemyManager>.Instance.OnInitHomeEnemies();
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);
                // Returns the background from half grey to white over 0.4 seconds.
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.BackgroundParent.gameObject, iTween.Hash(
                                "from", new Color(0.5f, 0.5f, 0.5f, 1f),
                                "to", Color.white,
                                "time", 0.4f,
                                "easetype", iTween.EaseType.linear,
                                "onupdate", "ITweenBackgroundColorUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                                ));

                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);

                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.ENEMY_BATTLE_LOSE_RESULT)
            {
                // After a lost battle, enemies are rebuilt and a player is spawned with the
                // argument false.
                BaseManagerBehaviour<EnemyManager>.Instance.OnInitHomeEnemies();
                BaseManagerBehaviour<PlayerManager>.Instance.OnInstantiatePlayer(false);
                // LoseCoin is read from PreviousPlayerData, which still holds the player that lost
                // at this point.
                BaseManagerBehaviour<GameManager>.Instance.CurrentCoin -= BaseManagerBehaviour<PlayerManager>.Instance.PreviousPlayerData.LoseCoin;
                HomeUIController.Instance.SetHomeUICoinValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentCoin);
                // The reborn player's header counts from its own start. The player that lost stays
                // previous until the coin present has read its LoseCoin.
                PlayerClass losingPlayerData = BaseManagerBehaviour<PlayerManager>.Instance.PreviousPlayerData;
                // While Previous equals Current, the two keys match in SetHomeUIXpValueText, so
                // addXp is 0 and the bar and limit are measured against the new player's whole
                // XpLimit.
                BaseManagerBehaviour<PlayerManager>.Instance.PreviousPlayerData = BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData;
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetInitHomeUIXpValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentXp);
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetLevelLimitText(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.LevelBase + 10);
                // Restoring the losing player lets the coin-present dialog read its data. The
                // DIALOG_COIN_PRESENT return later drops it.
                BaseManagerBehaviour<PlayerManager>.Instance.PreviousPlayerData = losingPlayerData;

                // Background sprites follow the new player's image names.
                BaseUIControllerBehaviour<HomeUIController>.Instance.OnInitHomeUIBackgrounds();

                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.BackgroundParent.gameObject, iTween.Hash(
                "from", new Color(0.5f, 0.5f, 0.5f, 1f),
                "to", Color.white,
                "time", 0.4f,
                "easetype", iTween.EaseType.linear,
                "onupdate", "ITweenBackgroundColorUpdate",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));
                // After the switch, clicks stay off and the coin-present dialog opens; its return
                // branch turns clicks back on.
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);

                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = false;
                    BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
                    BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.DIALOG_COIN_PRESENT);
                });
                // Completion waits on the interstitial.
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = !BaseManagerBehaviour<ThirdPartyManager>.Instance.ShowAdMobInterstitial();

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.CAMERA && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.HOME)
            {
                // The camera screen hides every widget, grade included, turns off the characters
                // and dims the background.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.GRADE, HomeUIType.PURCHASE, HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(false);
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.BackgroundParent.gameObject, iTween.Hash(
                "from", Color.white,
                "to", new Color(0.5f, 0.5f, 0.5f, 1f),
                "time", 0.6f,
                "easetype", iTween.EaseType.linear,
                "onupdate", "ITweenBackgroundColorUpdate",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.CAMERA)
            {
                // The shared header is hidden with an animation over 0.3 seconds.
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.HEADER, true, 0.3f);
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                // The camera badge is refreshed because the camera screen may have set the share
                // flag.
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetCameraBatchImages();
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.BackgroundParent.gameObject, iTween.Hash(
                                "from", new Color(0.5f, 0.5f, 0.5f, 1f),
                                "to", Color.white,
                                "time", 0.4f,
                                "easetype", iTween.EaseType.linear,
                                "onupdate", "ITweenBackgroundColorUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                                ));

                // When no interstitial is shown (false), clicks and the banner come back here.
                bool isInsterstitialLoaded = BaseManagerBehaviour<ThirdPartyManager>.Instance.ShowAdMobInterstitial();
                if (!isInsterstitialLoaded)
                {
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
                }
                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.DIALOG_FEVER_PREPARE && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.HOME)
            {
                // The fever-prepare dialog hides everything and dims the background, like the
                // camera screen.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE, HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(false);

                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.BackgroundParent.gameObject, iTween.Hash(
                "from", Color.white,
                "to", new Color(0.5f, 0.5f, 0.5f, 1f),
                "time", 0.6f,
                "easetype", iTween.EaseType.linear,
                "onupdate", "ITweenBackgroundColorUpdate",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.DIALOG_FEVER_PREPARE)
            {
                // Returning from the fever-prepare dialog restores the widgets and the background
                // and always plays home music.
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.BackgroundParent.gameObject, iTween.Hash(
                                "from", new Color(0.5f, 0.5f, 0.5f, 1f),
                                "to", Color.white,
                                "time", 0.4f,
                                "easetype", iTween.EaseType.linear,
                                "onupdate", "ITweenBackgroundColorUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                                ));

                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);

                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
            }

            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.DIALOG_APP_REVIEW && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.HOME)
            {
                // The app-review dialog hides everything and dims the background, but still shows
                // the banner.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE, HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(false);

                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.BackgroundParent.gameObject, iTween.Hash(
                "from", Color.white,
                "to", new Color(0.5f, 0.5f, 0.5f, 1f),
                "time", 0.6f,
                "easetype", iTween.EaseType.linear,
                "onupdate", "ITweenBackgroundColorUpdate",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));

                BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.DIALOG_APP_REVIEW)
            {
                // Returning from the app-review dialog restores the widgets and, at the end, gives
                // the evolve coin present that the new-character path held back.
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.BackgroundParent.gameObject, iTween.Hash(
                "from", new Color(0.5f, 0.5f, 0.5f, 1f),
                "to", Color.white,
                "time", 0.4f,
                "easetype", iTween.EaseType.linear,
                "onupdate", "ITweenBackgroundColorUpdate",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));

                if (BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
                {
                    BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.FEVER);
                }
                else
                {
                    BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);

                }

                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();

                BaseUIControllerBehaviour<HomeUIController>.Instance.InitCoinPresent(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.EvolveCoin);
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.TUTORIAL_ENEMIES_TAP)
            {
                // The enemy-tap tutorial shows only the header rows.
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE }, true);
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.TUTORIAL_STORE && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.TUTORIAL_EVOLVE)
            {
                // The store tutorial reached from the evolve tutorial spawns the player, adds the
                // store button and starts its flash.
                BaseManagerBehaviour<PlayerManager>.Instance.OnInstantiatePlayer(true);
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.STORE}, true);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);

                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
                BaseUIControllerBehaviour<HomeUIController>.Instance.OnPlayUIAnimation(HomeUIAnimationType.STORE_BUTTON_FLASH);
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.TUTORIAL_STORE && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.NEW_CHARACTER_TALK)
            {
                // Reached from the new-character talk: the header is rebuilt and, after the
                // switch, EvolveCoin is counted straight into the coin text with no present.
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetHomeUICoinValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentCoin);
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetInitHomeUIXpValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentXp);
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetLevelLimitText(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.LevelBase + 10);
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE  ,HomeUIType.STORE}, false);
                BaseManagerBehaviour<PlayerManager>.Instance.OnInstantiatePlayer(true);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    BaseUIControllerBehaviour<HomeUIController>.Instance.AddHomeUICoinValueText(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.EvolveCoin);
                });
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
                BaseUIControllerBehaviour<HomeUIController>.Instance.OnPlayUIAnimation(HomeUIAnimationType.STORE_BUTTON_FLASH);
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.TUTORIAL_STORE)
            {
                // Same hide as the normal store entry, for the store opened from the tutorial.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(false);

                BaseUIControllerBehaviour<HomeUIController>.Instance.SwitchHomeUIDecoration();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.ENDING_TALK)
            {
                // The header shows the won coins, XP and grade, and later gains count on from them.
                HomeUIController.Instance.SetHomeUICoinValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentCoin);
                // Resets the XP caches so the whole header redraws from the new XP.
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetInitHomeUIXpValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentXp);
                // The next XP add then starts from GameManager.CurrentXp instead of an older
                // running target.
                HomeUIController.s_FromXp = -1;
                // The grade clip plays at once here, not after the switch.
                BaseUIControllerBehaviour<HomeUIController>.Instance.OnPlayUIAnimation(HomeUIAnimationType.GRADE_CHANGE);
                BaseManagerBehaviour<EnemyManager>.Instance.OnInitHomeEnemies();
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, true);
                iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.BackgroundParent.gameObject, iTween.Hash(
                                "from", new Color(0.5f, 0.5f, 0.5f, 1f),
                                "to", Color.white,
                                "time", 0.4f,
                                "easetype", iTween.EaseType.linear,
                                "onupdate", "ITweenBackgroundColorUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                                ));

                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);

                BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);
                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
                BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.GACHA && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE_EX_ITEM)
            {
                // Gacha opened from the extra-item store hides every widget at once.
                BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
                { HomeUIType.PURCHASE, HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_EX_ITEM && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.GACHA)
            {
                // Back in the extra-item store, only the coin row and the purchase button return.
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.PURCHASE }, true);
            }

        }

        /// <summary>
        /// Builds the title state from scratch: the game master sits below its anchor, the header
        /// holds current values, the layers are pushed down, the build is flat, the widgets are
        /// hidden and the characters are off. The HOME-from-TITLE branch of OnInit plays all of
        /// this in reverse.
        /// </summary>
        private void InitHomeUIByTitle()
        {
            // The game master is reparented under the title contents, rotated -15° about z and
            // scaled 1.2, with its mouth-open animation set.
            BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(
                "anchoredPosition", Vector2.down * s_GameMasterHeight,
                "sizeDelta", Vector2.one * 430f,
                "anchorMax", Vector2.right * 0.5f,
                "anchorMin", Vector2.right * 0.5f,
                "pivot", new Vector2(0.5f, 0.25f),
                "localScale", Vector3.one * 1.2f,
                "quaternion", Quaternion.AngleAxis(-15f, Vector3.forward),
                "parent", BaseUIControllerBehaviour<HomeUIController>.Instance.GameMasterContentsParentRectTransform.transform,
                "animation", UIManager.GameMasterAnimation.OPEN_MOUSE
            );
            // Header values are written now so they are correct when the rows slide in.
            BaseUIControllerBehaviour<HomeUIController>.Instance.SetHomeUICoinValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentCoin);
            BaseUIControllerBehaviour<HomeUIController>.Instance.SetInitHomeUIXpValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentXp);
            // Stars and grade text both come from CurrentGradeInt.
            BaseUIControllerBehaviour<HomeUIController>.Instance.SetGradeStarImages(BaseManagerBehaviour<GameManager>.Instance.CurrentGradeInt);
            BaseUIControllerBehaviour<HomeUIController>.Instance.SetGradeText(BaseManagerBehaviour<GameManager>.Instance.CurrentGradeInt);
            // The cap is LevelBase + 10, the same rule as after evolving.
            BaseUIControllerBehaviour<HomeUIController>.Instance.SetLevelLimitText(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.LevelBase + 10);

            // The field is moved down by 0.15 on both anchors so its size stays the same. For
            // example, a base min y of 0.0 becomes -0.15.
            BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldRectTransform.anchorMin = m_BaseFeeldAnchors.Min - Vector2.up * BaseUIControllerBehaviour<HomeUIController>.Instance.m_FeeldAndSkyMoveRatioY;
            BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldRectTransform.anchorMax = m_BaseFeeldAnchors.Max - Vector2.up * BaseUIControllerBehaviour<HomeUIController>.Instance.m_FeeldAndSkyMoveRatioY;
            // The sky starts at its base; the HOME-from-TITLE branch later raises it by 0.15.
            BaseUIControllerBehaviour<HomeUIController>.Instance.SkyRectTransform.anchorMin = m_BaseSkyAnchors.Min;
            BaseUIControllerBehaviour<HomeUIController>.Instance.SkyRectTransform.anchorMax = m_BaseSkyAnchors.Max;
            // The far layer starts 0.2 below its base.
            BaseUIControllerBehaviour<HomeUIController>.Instance.FarRectTransform.anchorMin = m_BaseFarAnchors.Min - Vector2.up * BaseUIControllerBehaviour<HomeUIController>.Instance.m_FarMoveRatioY;
            BaseUIControllerBehaviour<HomeUIController>.Instance.FarRectTransform.anchorMax = m_BaseFarAnchors.Max - Vector2.up * BaseUIControllerBehaviour<HomeUIController>.Instance.m_FarMoveRatioY;
            // The flight layer starts 0.2 below its base.
            BaseUIControllerBehaviour<HomeUIController>.Instance.FlightRectTransform.anchorMin = m_BaseFlightAnchors.Min - Vector2.up * BaseUIControllerBehaviour<HomeUIController>.Instance.m_FlightMoveRatioY;
            BaseUIControllerBehaviour<HomeUIController>.Instance.FlightRectTransform.anchorMax = m_BaseFlightAnchors.Max - Vector2.up * BaseUIControllerBehaviour<HomeUIController>.Instance.m_FlightMoveRatioY;

            // A y scale of 0 flattens the build. ITweenMoveUpHomeUIComplete scales it back to 1.
            BaseUIControllerBehaviour<HomeUIController>.Instance.BuildRectTransform.localScale = new Vector3(1f, 0f, 1f);

            // Hidden without animation, because the title must appear already cleared.
            BaseUIControllerBehaviour<HomeUIController>.Instance.HideHomeUIs(new HomeUIType[]
            { HomeUIType.PURCHASE, HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER }, false);
            // Loads the background and build sprites for the current player and builder.
            BaseUIControllerBehaviour<HomeUIController>.Instance.OnInitHomeUIBackgrounds();
            BaseUIControllerBehaviour<HomeUIController>.Instance.OnInitHomeUIBuilder();

            // After a 1 second delay, grows the square from 0 to the full magnitude over 1 second.
            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.GameMasterBgRectTransform.gameObject, iTween.Hash(
                "from", 0f,
                "to", m_GameMasterContentsMagnitude,
                "time", 1,
                "delay", 1,
                "easetype", iTween.EaseType.linear,
                "onupdate", "ITweenGameMasterBgSizeUpdate",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));

            // Spins the square one full turn every 10 seconds, looping until the HOME-from-TITLE
            // branch stops tweens on it.
            iTween.RotateBy(BaseUIControllerBehaviour<HomeUIController>.Instance.GameMasterBgRectTransform.gameObject, iTween.Hash(
                "z", 1f,
                "islocal", true,
                "time", 10f,
                "easetype", iTween.EaseType.linear,
                "looptype", iTween.LoopType.loop
                ));

            //* Title Script Game Master Animation
            iTween.ValueTo(BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.gameObject, iTween.Hash(
            "from", Vector2.down * s_GameMasterHeight,
            "to", new Vector2(360f, 250f),
            "time", 0.65f,
            "delay", 0.8f,
            "easetype", iTween.EaseType.easeOutBack,
            "onupdate", "ITweenGameMasterMoveUpdate",
            "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
            ));

            //* Spawn During Animation
            BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs through the array with a delay that grows by 0.1 per entry, and MINIGAME resets it
        /// to 0. For the full list starting with PURCHASE, the delays are PURCHASE 0, COIN 0.1,
        /// XP_TEXT 0.2, XP_BAR 0.3, GRADE 0.4, MINIGAME 0, FEVER 0.1, STORE 0.2 and OTHER 0.3.
        /// callbackStr is attached only to OTHER.
        /// </summary>
        private void HideHomeUIs(HomeUIType[] homeUIs, bool isAnimation, string callbackStr = "")
        {
            float delay = 0f;
            foreach (HomeUIType homeUI in homeUIs)
            {
                switch (homeUI)
                {
                    case HomeUIType.COIN:
                        // Adds up the widths of the coin row's children. For example, widths of
                        // 300 and 321 give 621, so 621 / 1242 = 0.5 and the row moves left by 0.7.
                        float coinCntsWid = 0;
                        // Iterating the Transform casts each child to RectTransform, so every
                        // child of the coin row must be one.
                        foreach (RectTransform childRect in BaseUIControllerBehaviour<HomeUIController>.Instance.CoinCntsPtRectTransform)
                        {
                            coinCntsWid += childRect.sizeDelta.x;
                        }
                        float anchorValueX = coinCntsWid / 1242f;
                        if (isAnimation)
                        {
                            // Only anchorMin is tweened. ITweenMoveHomeUICoinContensUpdate adds
                            // the base span to it to place anchorMax.
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.CoinCntsPtRectTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.CoinCntsPtRectTransform.anchorMin,
                                "to", m_BaseCoinCntsPtAnchors.Min - Vector2.right * (anchorValueX + 0.2f),
                                "time", 0.6f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeInBack,
                                "onupdate", "ITweenMoveHomeUICoinContensUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject));
                        }
                        else
                        {
                            // Without animation, both anchors move by the same amount so the row
                            // keeps its size.
                            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinCntsPtRectTransform.anchorMin = m_BaseCoinCntsPtAnchors.Min - Vector2.right * (anchorValueX + 0.2f);
                            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinCntsPtRectTransform.anchorMax = m_BaseCoinCntsPtAnchors.Max - Vector2.right * (anchorValueX + 0.2f);
                        }
                        break;

                    case HomeUIType.XP_TEXT:
                        // Only the first child's width counts for the level row.
                        RectTransform levelTxtRT = (RectTransform)BaseUIControllerBehaviour<HomeUIController>.Instance.LevelTxtCntsPtRectTransform.GetChild(0);
                        float levelTxtTransformWid = levelTxtRT.sizeDelta.x;
                        anchorValueX = levelTxtTransformWid / 1242f;
                        if (isAnimation)
                        {
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.LevelTxtCntsPtRectTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.LevelTxtCntsPtRectTransform.anchorMin,
                                "to", m_BaseLevelTxtCntsPtAnchors.Min - Vector2.right * (anchorValueX + 0.2f),
                                "time", 0.6f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeInBack,
                                "onupdate", "ITweenMoveHomeUIXpTextContensUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.LevelTxtCntsPtRectTransform.anchorMin = m_BaseLevelTxtCntsPtAnchors.Min - Vector2.right * (anchorValueX + 0.2f);
                            BaseUIControllerBehaviour<HomeUIController>.Instance.LevelTxtCntsPtRectTransform.anchorMax = m_BaseLevelTxtCntsPtAnchors.Max - Vector2.right * (anchorValueX + 0.2f);
                        }
                        break;

                    case HomeUIType.XP_BAR:
                        if (isAnimation)
                        {
                            // The shift is the base max x plus 0.2, so the bar's right edge ends
                            // at -0.2. For example, base anchors of 0.1 to 0.6 move by 0.8, to
                            // -0.7 and -0.2.
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarCntsPtRectTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarCntsPtRectTransform.anchorMin,
                                "to", m_BaseXpBarCntsPtAnchors.Min - Vector2.right * (m_BaseXpBarCntsPtAnchors.Max.x + 0.2f),
                                "time", 0.6f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeInBack,
                                "onupdate", "ITweenMoveHomeUIBarContensUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarCntsPtRectTransform.anchorMin = m_BaseXpBarCntsPtAnchors.Min - Vector2.right * (m_BaseXpBarCntsPtAnchors.Max.x + 0.2f);
                            BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarCntsPtRectTransform.anchorMax = m_BaseXpBarCntsPtAnchors.Max - Vector2.right * (m_BaseXpBarCntsPtAnchors.Max.x + 0.2f);
                        }
                        // The add-XP effect is stopped whether or not the hide is animated.
                        BaseManagerBehaviour<EffectManager>.Instance.OnAddXpEffectStop();
                        break;

                    case HomeUIType.GRADE:
                        // The grade row is measured by its first child, like the level row.
                        RectTransform gradeTxtRT = (RectTransform)BaseUIControllerBehaviour<HomeUIController>.Instance.GradeCntsPtRectTransform.GetChild(0);
                        float gradeTxtTransformWid = gradeTxtRT.sizeDelta.x;
                        anchorValueX = gradeTxtTransformWid / 1242f;
                        if (isAnimation)
                        {
                            // Added rather than subtracted, so the grade row leaves to the right.
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.GradeCntsPtRectTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.GradeCntsPtRectTransform.anchorMin,
                                "to", m_BaseGradeCntsPtAnchors.Min + Vector2.right * (anchorValueX + 0.2f),
                                "time", 0.6f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeInBack,
                                "onupdate", "ITweenMoveHomeUIGradeContensUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.GradeCntsPtRectTransform.anchorMin = m_BaseGradeCntsPtAnchors.Min + Vector2.right * (anchorValueX + 0.2f);
                            BaseUIControllerBehaviour<HomeUIController>.Instance.GradeCntsPtRectTransform.anchorMax = m_BaseGradeCntsPtAnchors.Max + Vector2.right * (anchorValueX + 0.2f);
                        }
                        break;

                    //* Footer
                    case HomeUIType.MINIGAME:
                        // Gives the footer its own stagger, starting from zero whatever the header
                        // used.
                        delay = 0f;
                        if (isAnimation)
                        {
                            // The footer keeps its x and drops to y = -0.1.
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameButtonTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameButtonTransform.anchorMin,
                                "to", new Vector2(m_BaseMiniGameBtnAnchors.Min.x, -0.1f),
                                "time", 0.6f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeInBack,
                                "onupdate", "ITweenMoveHomeUIMiniGameButtonUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameButtonTransform.anchorMin = new Vector2(m_BaseMiniGameBtnAnchors.Min.x, -0.1f);
                            BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameButtonTransform.anchorMax = new Vector2(m_BaseMiniGameBtnAnchors.Max.x, -0.1f);
                        }
                        break;

                    case HomeUIType.FEVER:
                        if (isAnimation)
                        {
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.FeverButtonRectTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.FeverButtonRectTransform.anchorMin,
                                "to", new Vector2(m_BaseFeverBtnAnchors.Min.x, -0.1f),
                                "time", 0.6f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeInBack,
                                "onupdate", "ITweenMoveHomeUIFeverButtonUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.FeverButtonRectTransform.anchorMin = new Vector2(m_BaseFeverBtnAnchors.Min.x, -0.1f);
                            BaseUIControllerBehaviour<HomeUIController>.Instance.FeverButtonRectTransform.anchorMax = new Vector2(m_BaseFeverBtnAnchors.Max.x, -0.1f);
                        }
                        break;

                    case HomeUIType.STORE:
                        if (isAnimation)
                        {
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.StoreButtonRectTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.StoreButtonRectTransform.anchorMin,
                                "to", new Vector2(m_BaseStoreBtnAnchors.Min.x, -0.1f),
                                "time", 0.6f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeInBack,
                                "onupdate", "ITweenMoveHomeUIStoreButtonUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.StoreButtonRectTransform.anchorMin = new Vector2(m_BaseStoreBtnAnchors.Min.x, -0.1f);
                            BaseUIControllerBehaviour<HomeUIController>.Instance.StoreButtonRectTransform.anchorMax = new Vector2(m_BaseStoreBtnAnchors.Max.x, -0.1f);
                        }
                        break;

                    case HomeUIType.OTHER:
                        if (isAnimation)
                        {
                            // The table is built by hand so that oncomplete is added only when a
                            // callback name was passed.
                            Hashtable hashtable = new Hashtable();
                            hashtable.Add("from", BaseUIControllerBehaviour<HomeUIController>.Instance.OtherButtonsParentRectTransform.anchorMin);
                            hashtable.Add("to", new Vector2(m_BaseOtherBtnAnchors.Min.x, -0.1f));
                            hashtable.Add("time", 0.6f);
                            hashtable.Add("delay", delay);
                            hashtable.Add("easetype", iTween.EaseType.easeInBack);
                            hashtable.Add("onupdate", "ITweenMoveHomeUIOtherButtonUpdate");
                            hashtable.Add("onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject);

                            if (!string.IsNullOrEmpty(callbackStr))
                            {
                                hashtable.Add("oncomplete", callbackStr);
                                hashtable.Add("oncompletetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject);
                            }
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.OtherButtonsParentRectTransform.gameObject, hashtable);
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.OtherButtonsParentRectTransform.anchorMin = new Vector2(m_BaseOtherBtnAnchors.Min.x, -0.1f);
                            BaseUIControllerBehaviour<HomeUIController>.Instance.OtherButtonsParentRectTransform.anchorMax = new Vector2(m_BaseOtherBtnAnchors.Max.x, -0.1f);
                        }
                        // An open fan is collapsed at once to position 0. The flag flips here
                        // because no slide completion will flip it.
                        if (m_IsOtherButtonsOpened)
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenOtherButtonSlideUpdate(0f);
                            m_IsOtherButtonsOpened = !m_IsOtherButtonsOpened;
                            SetCameraBatchImages();
                        }
                        break;

                    case HomeUIType.PURCHASE:
                        if (isAnimation)
                        {
                            // The purchase button scales to zero with the same delay as the other
                            // widgets.
                            iTween.ScaleTo(BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPurchaseButton.gameObject, iTween.Hash(
                                "scale", Vector3.zero,
                                "time", 0.6f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeInBack
                                ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPurchaseButton.transform.localScale = Vector3.zero;
                        }
                        break;
                }
                // The step is 0.1 here against 0.2 in ShowHomeUIs, so hiding staggers faster than
                // showing.
                delay += 0.1f;
            }
        }

        /// <summary>
        /// Returns widgets to their base anchors, with the delay growing by 0.2 per entry and
        /// MINIGAME resetting it to 0. For the title list the delays are COIN 0, XP_TEXT 0.2,
        /// XP_BAR 0.4, GRADE 0.6, MINIGAME 0, FEVER 0.2, STORE 0.4, OTHER 0.6 and PURCHASE 0.8. The
        /// callback on OTHER therefore fires at 1.2 seconds, while PURCHASE runs until 1.4 seconds.
        /// </summary>
        private void ShowHomeUIs(HomeUIType[] homeUIs, bool isAnimation, string callbackStr = "")
        {
            float delay = 0f;
            foreach (HomeUIType homeUI in homeUIs)
            {
                switch (homeUI)
                {
                    case HomeUIType.COIN:
                        if (isAnimation)
                        {
                            // Header rows take 0.8 seconds with easeOutBack, longer than the 0.6
                            // seconds of the hide.
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.CoinCntsPtRectTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.CoinCntsPtRectTransform.anchorMin,
                                "to", m_BaseCoinCntsPtAnchors.Min,
                                "time", 0.8f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeOutBack,
                                "onupdate", "ITweenMoveHomeUICoinContensUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                                ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinCntsPtRectTransform.anchorMin = m_BaseCoinCntsPtAnchors.Min;
                            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinCntsPtRectTransform.anchorMax = m_BaseCoinCntsPtAnchors.Max;
                        }
                        break;

                    case HomeUIType.XP_TEXT:
                        if (isAnimation)
                        {
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.LevelTxtCntsPtRectTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.LevelTxtCntsPtRectTransform.anchorMin,
                                "to", m_BaseLevelTxtCntsPtAnchors.Min,
                                "time", 0.8f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeOutBack,
                                "onupdate", "ITweenMoveHomeUIXpTextContensUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.LevelTxtCntsPtRectTransform.anchorMin = m_BaseLevelTxtCntsPtAnchors.Min;
                            BaseUIControllerBehaviour<HomeUIController>.Instance.LevelTxtCntsPtRectTransform.anchorMax = m_BaseLevelTxtCntsPtAnchors.Max;
                        }
                        break;

                    case HomeUIType.XP_BAR:
                        if (isAnimation)
                        {
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarCntsPtRectTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarCntsPtRectTransform.anchorMin,
                                "to", m_BaseXpBarCntsPtAnchors.Min,
                                "time", 0.8f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeOutBack,
                                "onupdate", "ITweenMoveHomeUIBarContensUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarCntsPtRectTransform.anchorMin = m_BaseXpBarCntsPtAnchors.Min;
                            BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarCntsPtRectTransform.anchorMax = m_BaseXpBarCntsPtAnchors.Max;
                        }
                        break;

                    case HomeUIType.GRADE:
                        if (isAnimation)
                        {
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.GradeCntsPtRectTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.GradeCntsPtRectTransform.anchorMin,
                                "to", m_BaseGradeCntsPtAnchors.Min,
                                "time", 0.8f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeOutBack,
                                "onupdate", "ITweenMoveHomeUIGradeContensUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.GradeCntsPtRectTransform.anchorMin = m_BaseGradeCntsPtAnchors.Min;
                            BaseUIControllerBehaviour<HomeUIController>.Instance.GradeCntsPtRectTransform.anchorMax = m_BaseGradeCntsPtAnchors.Max;
                        }
                        break;

                    //* Footer
                    case HomeUIType.MINIGAME:
                        // The footer stagger restarts at zero, as in HideHomeUIs.
                        delay = 0f;
                        if (isAnimation)
                        {
                            // Footer buttons take 0.6 seconds back to their base min anchor.
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameButtonTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameButtonTransform.anchorMin,
                                "to", m_BaseMiniGameBtnAnchors.Min,
                                "time", 0.6f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeOutBack,
                                "onupdate", "ITweenMoveHomeUIMiniGameButtonUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameButtonTransform.anchorMin = m_BaseMiniGameBtnAnchors.Min;
                            BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameButtonTransform.anchorMax = m_BaseMiniGameBtnAnchors.Max;
                        }
                        break;

                    case HomeUIType.FEVER:
                        if (isAnimation)
                        {
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.FeverButtonRectTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.FeverButtonRectTransform.anchorMin,
                                "to", m_BaseFeverBtnAnchors.Min,
                                "time", 0.6f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeOutBack,
                                "onupdate", "ITweenMoveHomeUIFeverButtonUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.FeverButtonRectTransform.anchorMin = m_BaseFeverBtnAnchors.Min;
                            BaseUIControllerBehaviour<HomeUIController>.Instance.FeverButtonRectTransform.anchorMax = m_BaseFeverBtnAnchors.Max;
                        }
                        break;

                    case HomeUIType.STORE:
                        if (isAnimation)
                        {
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.StoreButtonRectTransform.gameObject, iTween.Hash(
                                "from", BaseUIControllerBehaviour<HomeUIController>.Instance.StoreButtonRectTransform.anchorMin,
                                "to", m_BaseStoreBtnAnchors.Min,
                                "time", 0.6f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeOutBack,
                                "onupdate", "ITweenMoveHomeUIStoreButtonUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.StoreButtonRectTransform.anchorMin = m_BaseStoreBtnAnchors.Min;
                            BaseUIControllerBehaviour<HomeUIController>.Instance.StoreButtonRectTransform.anchorMax = m_BaseStoreBtnAnchors.Max;
                        }
                        break;

                    case HomeUIType.OTHER:
                        if (isAnimation)
                        {
                            // callbackStr can fire only through OTHER, so a list without OTHER
                            // never runs it.
                            Hashtable hashtable = new Hashtable();
                            hashtable.Add("from", BaseUIControllerBehaviour<HomeUIController>.Instance.OtherButtonsParentRectTransform.anchorMin);
                            hashtable.Add("to", m_BaseOtherBtnAnchors.Min);
                            hashtable.Add("time", 0.6f);
                            hashtable.Add("delay", delay);
                            hashtable.Add("easetype", iTween.EaseType.easeOutBack);
                            hashtable.Add("onupdate", "ITweenMoveHomeUIOtherButtonUpdate");
                            hashtable.Add("onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject);

                            if (!string.IsNullOrEmpty(callbackStr))
                            {
                                hashtable.Add("oncomplete", callbackStr);
                                hashtable.Add("oncompletetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject);
                            }
                            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.OtherButtonsParentRectTransform.gameObject, hashtable);
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.OtherButtonsParentRectTransform.anchorMin = m_BaseOtherBtnAnchors.Min;
                            BaseUIControllerBehaviour<HomeUIController>.Instance.OtherButtonsParentRectTransform.anchorMax = m_BaseOtherBtnAnchors.Max;
                        }
                        break;

                    case HomeUIType.PURCHASE:
                        if (isAnimation)
                        {
                            // Scales the purchase button back to one.
                            iTween.ScaleTo(BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPurchaseButton.gameObject, iTween.Hash(
                                "scale", Vector3.one,
                                "time", 0.6f,
                                "delay", delay,
                                "easetype", iTween.EaseType.easeOutBack
                                ));
                        }
                        else
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPurchaseButton.transform.localScale = Vector3.one;
                        }
                        break;
                }

                // A step of 0.2 per entry, twice the hide step.
                delay += 0.2f;
            }
        }

        /// <summary>
        /// iTween update target for the field layer. It places the layer from the tweened min
        /// anchor.
        /// </summary>
        private void ITweenBackgroundFeeldUpdate(Vector2 value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenBackgroundUpdate(value, BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldRectTransform, m_BaseFeeldAnchors);
        }

        /// <summary>
        /// iTween update target for the sky layer.
        /// </summary>
        private void ITweenBackgroundSkyUpdate(Vector2 value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenBackgroundUpdate(value, BaseUIControllerBehaviour<HomeUIController>.Instance.SkyRectTransform, m_BaseSkyAnchors);
        }

        /// <summary>
        /// iTween update target for the far layer.
        /// </summary>
        private void ITweenBackgroundFarUpdate(Vector2 value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenBackgroundUpdate(value, BaseUIControllerBehaviour<HomeUIController>.Instance.FarRectTransform, m_BaseFarAnchors);
        }

        /// <summary>
        /// iTween update target for the flight layer.
        /// </summary>
        private void ITweenBackgroundFlightUpdate(Vector2 value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenBackgroundUpdate(value, BaseUIControllerBehaviour<HomeUIController>.Instance.FlightRectTransform, m_BaseFlightAnchors);
        }

        /// <summary>
        /// Keeps the layer's size while it moves: anchorMax = value + (base max - base min). For
        /// example, base anchors of (0, 0.3) to (1, 0.8) with a value of (0, 0.15) give a max of
        /// (1, 0.65).
        /// </summary>
        private void ITweenBackgroundUpdate(Vector2 value, RectTransform targetRect, UIManager.Anchors baseAnchors)
        {
            targetRect.anchorMin = value;
            targetRect.anchorMax = value + baseAnchors.Max - baseAnchors.Min;
        }

        /// <summary>
        /// Completion of the far-layer tween. Once the store tutorial has ended, the widgets slide
        /// in and their arrival grows the build. Otherwise the widgets stay hidden for the tutorial
        /// and the build grows at once.
        /// </summary>
        private void ITweenMoveUpBgUIComplete()
        {
            if (BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.ShowHomeUIs(new HomeUIType[]
                { HomeUIType.COIN, HomeUIType.XP_TEXT, HomeUIType.XP_BAR, HomeUIType.GRADE, HomeUIType.MINIGAME, HomeUIType.FEVER, HomeUIType.STORE, HomeUIType.OTHER, HomeUIType.PURCHASE }, true, "ITweenMoveUpHomeUIComplete");
            }
            else
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenMoveUpHomeUIComplete();
            }
        }

        /// <summary>
        /// iTween update target for the coin row; the same span rule as the background layers
        /// applies.
        /// </summary>
        private void ITweenMoveHomeUICoinContensUpdate(Vector2 value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenMoveHomeUIUpdate(value, BaseUIControllerBehaviour<HomeUIController>.Instance.CoinCntsPtRectTransform, m_BaseCoinCntsPtAnchors);
        }

        /// <summary>
        /// iTween update target for the level text row.
        /// </summary>
        private void ITweenMoveHomeUIXpTextContensUpdate(Vector2 value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenMoveHomeUIUpdate(value, BaseUIControllerBehaviour<HomeUIController>.Instance.LevelTxtCntsPtRectTransform, m_BaseLevelTxtCntsPtAnchors);
        }

        /// <summary>
        /// iTween update target for the XP bar row.
        /// </summary>
        private void ITweenMoveHomeUIBarContensUpdate(Vector2 value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenMoveHomeUIUpdate(value, BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarCntsPtRectTransform, m_BaseXpBarCntsPtAnchors);
        }

        /// <summary>
        /// iTween update target for the grade row.
        /// </summary>
        private void ITweenMoveHomeUIGradeContensUpdate(Vector2 value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenMoveHomeUIUpdate(value, BaseUIControllerBehaviour<HomeUIController>.Instance.GradeCntsPtRectTransform, m_BaseGradeCntsPtAnchors);
        }

        /// <summary>
        /// iTween update target for the mini-game button.
        /// </summary>
        private void ITweenMoveHomeUIMiniGameButtonUpdate(Vector2 value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenMoveHomeUIUpdate(value, BaseUIControllerBehaviour<HomeUIController>.Instance.MiniGameButtonTransform, m_BaseMiniGameBtnAnchors);
        }

        /// <summary>
        /// iTween update target for the fever button.
        /// </summary>
        private void ITweenMoveHomeUIFeverButtonUpdate(Vector2 value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenMoveHomeUIUpdate(value, BaseUIControllerBehaviour<HomeUIController>.Instance.FeverButtonRectTransform, m_BaseFeverBtnAnchors);
        }

        /// <summary>
        /// iTween update target for the store button.
        /// </summary>
        private void ITweenMoveHomeUIStoreButtonUpdate(Vector2 value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenMoveHomeUIUpdate(value, BaseUIControllerBehaviour<HomeUIController>.Instance.StoreButtonRectTransform, m_BaseStoreBtnAnchors);
        }

        /// <summary>
        /// iTween update target for the folding-button parent.
        /// </summary>
        private void ITweenMoveHomeUIOtherButtonUpdate(Vector2 value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.ITweenMoveHomeUIUpdate(value, BaseUIControllerBehaviour<HomeUIController>.Instance.OtherButtonsParentRectTransform, m_BaseOtherBtnAnchors);
        }


        /// <summary>
        /// Same math as ITweenBackgroundUpdate: the min anchor follows the tween and the max keeps
        /// the base span.
        /// </summary>
        private void ITweenMoveHomeUIUpdate(Vector2 value, RectTransform targetRect, UIManager.Anchors baseAnchors)
        {
            targetRect.anchorMin = value;
            targetRect.anchorMax = value + baseAnchors.Max - baseAnchors.Min;
        }

        /// <summary>
        /// Grows the build's y scale from 0 to 1 over 0.5 seconds, then hands over to character
        /// spawning.
        /// </summary>
        private void ITweenMoveUpHomeUIComplete()
        {
            iTween.ScaleTo(BaseUIControllerBehaviour<HomeUIController>.Instance.BuildRectTransform.gameObject, iTween.Hash(
                "y", 1f,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeOutBack,
                "oncomplete", "ITweenScaleUpBuildUIComplete",
                "oncompletetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                ));
        }

        /// <summary>
        /// Fans the four buttons out along y in equal steps, with x fixed at 0.5. For example, a
        /// value of 800 puts setting at 800, ranking at 600, camera at 400 and books at 200. A
        /// value of 0 stacks them all at the closed position.
        /// </summary>
        private void ITweenOtherButtonSlideUpdate(float value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.SettingButtonRectTransform.anchoredPosition = new Vector2(0.5f, value);
            BaseUIControllerBehaviour<HomeUIController>.Instance.RankingButtonRectTransform.anchoredPosition = new Vector2(0.5f, value * 0.75f);
            BaseUIControllerBehaviour<HomeUIController>.Instance.CameraButtonRectTransform.anchoredPosition = new Vector2(0.5f, value * 0.5f);
            BaseUIControllerBehaviour<HomeUIController>.Instance.BooksButtonRectTransform.anchoredPosition = new Vector2(0.5f, value * 0.25f);
        }

        /// <summary>
        /// The flag flips only when the slide ends, so the folding buttons ignore clicks until they
        /// are fully open.
        /// </summary>
        private void ITweenOtherButtonSlideComplete()
        {
            m_IsOtherButtonsOpened = !m_IsOtherButtonsOpened;
            BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
            SetCameraBatchImages();
        }

        /// <summary>
        /// Clears any enemies left from before, turns characters on, then either starts normal play
        /// or continues the tutorial.
        /// </summary>
        private void ITweenScaleUpBuildUIComplete()
        {
            foreach (Transform character in BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent)
            {
                // Only children tagged "Enemy" are destroyed; the player is spawned again below.
                if (character.tag == "Enemy")
                {
                    BaseManagerBehaviour<EnemyManager>.Instance.OnDestroyEnemy(character.gameObject);
                }
            }

            BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent.gameObject.SetActive(true);

            if (BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
            {
                // Normal play: clicks on, the player is spawned with true, enemies are set up and
                // the banner is shown.
                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                BaseManagerBehaviour<PlayerManager>.Instance.OnInstantiatePlayer(true);
                BaseManagerBehaviour<EnemyManager>.Instance.OnInitHomeEnemies();
                BaseManagerBehaviour<ThirdPartyManager>.Instance.HomeUIAdBanner.Show();
            }
            else
            {
                // Before the enemy-tap step is done, XP is set to 0 and a player is spawned.
                // Either way the event moves to TUTORIAL_ENEMIES_TAP.
                if (!BaseManagerBehaviour<TutorialManager>.Instance.IsEnemiesTapEnded)
                {
                    BaseManagerBehaviour<GameManager>.Instance.CurrentXp = 0;
                    BaseUIControllerBehaviour<HomeUIController>.Instance.SetHomeUIXpValueText(BaseManagerBehaviour<GameManager>.Instance.CurrentXp);
                    BaseManagerBehaviour<PlayerManager>.Instance.OnInstantiatePlayer(true);
                }
                BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.TUTORIAL_ENEMIES_TAP);
            }

        }

        /// <summary>
        /// Keeps the title square square by giving it the same width and height.
        /// </summary>
        private void ITweenGameMasterBgSizeUpdate(float value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.GameMasterBgRectTransform.sizeDelta = Vector2.one * value;
        }

        /// <summary>
        /// Moves the game master, which UIManager owns, along the title path.
        /// </summary>
        private void ITweenGameMasterMoveUpdate(Vector2 value)
        {
            BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.anchoredPosition = value;
        }

        /// <summary>
        /// Keeps the fever circle square, as with the title square.
        /// </summary>
        private void ITweenFeverCircleLightSizeUpdate(float value)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.FeverLightImageRectTransform.sizeDelta = Vector2.one * value;
        }

        /// <summary>
        /// Runs when the light reaches size 0. It stops the spin loop and the colour controller,
        /// then deactivates the fever UI object.
        /// </summary>
        private void ITweenFeverCircleLightSizeZeroComplete()
        {
            iTween.Stop(BaseUIControllerBehaviour<HomeUIController>.Instance.FeverLightImageRectTransform.gameObject);
            BaseUIControllerBehaviour<HomeUIController>.Instance.FeverLightImageRectTransform.GetComponent<CircleLightGradientColorController>().OnStop();
            BaseUIControllerBehaviour<FeverUIController>.Instance.gameObject.SetActive(false);
        }

        /// <summary>
        /// Applies one tint to the field, sky, far, build and both flight images, so dimming and
        /// undimming change them together.
        /// </summary>
        private void ITweenBackgroundColorUpdate(Color color)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldRectTransform.GetComponent<Image>().color = color;
            BaseUIControllerBehaviour<HomeUIController>.Instance.SkyRectTransform.GetComponent<Image>().color = color;
            BaseUIControllerBehaviour<HomeUIController>.Instance.FarRectTransform.GetComponent<Image>().color = color;
            BaseUIControllerBehaviour<HomeUIController>.Instance.BuildRectTransform.GetComponent<Image>().color = color;
            BaseUIControllerBehaviour<HomeUIController>.Instance.FlightSmallRectTransform.GetComponent<Image>().color = color;
            BaseUIControllerBehaviour<HomeUIController>.Instance.FlightBigRectTransform.GetComponent<Image>().color = color;
        }

        /// <summary>
        /// Called on every frame of a coin tween with the current whole value. The coin sound plays
        /// only when the value is a multiple of 5 and the event is one of the listed screens. For
        /// example, a count from 100 to 112 can sound at 105 and 110.
        /// </summary>
        public void SetHomeUICoinValueText(int coin)
        {
            if (_tmpCoin != coin)
            {
                if (coin % 5 == 0)
                {
                    if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_ENEMY || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_ENEMY_COUNT || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_MINIGAME || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.PURCHASE || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.DIALOG_COIN_PRESENT)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.ADD_COIN);
                    }
                }
                // The text is written only when the value differs from the last one; the cache
                // below is updated either way.
                BaseUIControllerBehaviour<HomeUIController>.Instance.CoinValueText.text = coin.ToString();
            }
            _tmpCoin = coin;
        }

        /// <summary>
        /// When no time is given, it is chosen from the size of the change: under 100 takes 0.5
        /// seconds, under 250 takes 0.75, under 500 takes 1, under 750 takes 1.25, under 1000 takes
        /// 1.5, and anything larger 1.75. For example, 300 takes 1 second and -80 takes 0.5.
        /// </summary>
        public void AddHomeUICoinValueText(int addCoin, float time = 0f, float delay = 0f)
        {
            if (time == 0f)
            {
                if (Math.Abs(addCoin) < 100)
                {
                    time = 0.5f;
                }
                else if (Math.Abs(addCoin) < 250)
                {
                    time = 0.75f;
                }
                else if (Math.Abs(addCoin) < 500)
                {
                    time = 1f;
                }
                else if (Math.Abs(addCoin) < 750)
                {
                    time = 1.25f;
                }
                else if (Math.Abs(addCoin) < 1000)
                {
                    time = 1.5f;
                }
                else
                {
                    time = 1.75f;
                }
            }

            // _fromCoin follows the running target the same way s_FromXp does. Back-to-back gifts
            // add up instead of restarting from CurrentCoin. -1 means no count is running.
            if (_fromCoin == -1)
            {
                // Only the first count of a chain reads the balance. For example, with 500 coins,
                // adding 100 and then 50 before the first ends gives tweens from 500 to 600 and
                // from 600 to 650.
                _fromCoin = BaseManagerBehaviour<GameManager>.Instance.CurrentCoin;
            }
            // Runs on the coin text's GameObject. The earlier count is not stopped first, unlike
            // the XP count.
            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.CoinValueText.gameObject, iTween.Hash(
                "from", _fromCoin,
                "to", _fromCoin + addCoin,
                "time", time,
                "delay", delay,
                "easetype", iTween.EaseType.linear,
                "onupdate", "SetHomeUICoinValueText",
                "onupdatetarget", gameObject,
                "oncomplete", "SaveHomeUICoinValueText",
                "oncompletetarget", gameObject,
                "oncompleteparams", _fromCoin + addCoin
                ));
            // Moves the running target to this count's end, so the next call continues from there.
            _fromCoin += addCoin;
        }

        /// <summary>
        /// Completion of a coin count. It writes the final value to the text, commits it to
        /// GameManager and refreshes the store badge for the new balance.
        /// </summary>
        private void SaveHomeUICoinValueText(int coin)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.SetHomeUICoinValueText(coin);
            BaseManagerBehaviour<GameManager>.Instance.CurrentCoin = coin;
            // The last running count has ended, so the next one starts from CurrentCoin, which
            // spending may lower meanwhile.
            if (coin == _fromCoin) _fromCoin = -1;
            // IsBuyAbleGoods is read after CurrentCoin has been committed.
            BaseUIControllerBehaviour<HomeUIController>.Instance.StoreBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleGoods);
        }

        /// <summary>
        /// Resets the three XP caches so the next draw rewrites the text, level, limit and bar even
        /// if the values look unchanged.
        /// </summary>
        private void SetInitHomeUIXpValueText(float xp)
        {
            s_TmpXp = -1;
            s_TmpXpLimit = -1;
            s_TmpLevel = -1;

            SetHomeUIXpValueText(xp);
        }

        /// <summary>
        /// Splits the XP span of the current player into ten steps and derives the level, the
        /// next-step limit and the bar fill. For example, an XpLimit of 200 with matching keys
        /// gives steps of 20; XP 65 gives level step 3, a limit of 80 and a bar ratio of 0.25.
        /// </summary>
        private void SetHomeUIXpValueText(float xp)
        {
            // Outside HOME, the two tutorial events and TITLE the call does nothing, so counts
            // that finish on other screens leave the header alone.
            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.TUTORIAL_ENEMIES_TAP && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.TUTORIAL_STORE && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.TITLE)
            {
                return;
            }

            int intXp = (int)xp;
            if (s_TmpXp != intXp)
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.XpValueText.text = intXp.ToString();
            }

            float addXp;
            // When the player changed, the previous player's XpLimit is the starting point. For
            // example, a previous limit of 100 and a current one of 300 give a span of 200 in
            // steps of 20, starting at 100.
            if (BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.Key != BaseManagerBehaviour<PlayerManager>.Instance.PreviousPlayerData.Key)
            {
                addXp = BaseManagerBehaviour<PlayerManager>.Instance.PreviousPlayerData.XpLimit;
            }
            else
            {
                addXp = 0f;
            }
            float xpLimit = BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.XpLimit - addXp;
            float constantXp = xpLimit / 10;
            int clampLevel;
            // Avoids dividing by zero: when either rounded value is 0, the level step is 0.
            if (Mathf.CeilToInt(xp - addXp) == 0 || Mathf.CeilToInt(constantXp) == 0)
            {
                clampLevel = 0;

            }
            else
            {
                // Integer division of the two ceilings. For example, ceil(65) = 65 and 65 / 20 =
                // 3. XP of exactly 60 also gives 3, with an empty bar.
                clampLevel = Mathf.CeilToInt(xp - addXp) / Mathf.CeilToInt(constantXp);
            }


            // Only steps 0 to 10 are drawn. Past the full limit, step 11 or more leaves the old
            // level in place.
            if (s_TmpLevel != clampLevel && 0 <= clampLevel && clampLevel < 11)
            {
                s_TmpLevel = clampLevel;

                if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.TUTORIAL_ENEMIES_TAP)
                {
                    // The sound and effect play only when the new level is above
                    // GameManager.CurrentLevel, so levels going down stay silent.
                    if (BaseManagerBehaviour<GameManager>.Instance.CurrentLevel < BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.LevelBase + clampLevel)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.LEVEL_UP);
                        BaseManagerBehaviour<EffectManager>.Instance.OnLevelUpEffect();
                    }
                }

                BaseUIControllerBehaviour<HomeUIController>.Instance.SetLevelText(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.LevelBase + clampLevel);
                // The step also writes GameManager's level and XP, not only the texts.
                BaseManagerBehaviour<GameManager>.Instance.CurrentLevel = BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.LevelBase + clampLevel;
                BaseManagerBehaviour<GameManager>.Instance.CurrentXp = intXp;
            }

            // Truncates to whole numbers: addXp + constantXp × (step + 1). For example, 0 + 20 × 4
            // = 80.
            int constXpCalc = (int)addXp + ((int)constantXp * (clampLevel + 1));
            if (s_TmpXpLimit != constXpCalc)
            {
                s_TmpXpLimit = constXpCalc;
                BaseUIControllerBehaviour<HomeUIController>.Instance.SetXpLimitText(constXpCalc);
            }

            float barRatio;
            // Progress within the current step, clamped: 0 or less gives an empty bar.
            if ((xp - addXp - (constantXp * clampLevel)) <= 0f)
            {
                barRatio = 0f;
            }
            else
            {
                barRatio = (xp - addXp - (constantXp * clampLevel)) / constantXp;
            }
            // Above 1 the bar is full at 630; otherwise 630 × ratio. For example, 0.25 gives
            // 157.5.
            BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarRectTransform.offsetMax = barRatio > 1f ? Vector2.left * -630f : Vector2.left * -630f * barRatio;

            // Stores the whole-number XP, so the next call rewrites the text only when the whole
            // number changes.
            s_TmpXp = (int)xp;
        }

        /// <summary>
        /// Starts an XP count on the header. The time is picked from the amount: under 10 takes 0.5
        /// seconds, under 25 takes 1, under 50 takes 1.5, under 75 takes 2, under 100 takes 2.5,
        /// and anything larger 3. For example, 30 XP counts in 1.5 seconds.
        /// </summary>
        public void AddHomeUIXpValueText(int addXp)
        {
            // Same allowed events as SetHomeUIXpValueText; anywhere else nothing happens and
            // s_FromXp is not advanced.
            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.TUTORIAL_ENEMIES_TAP && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.TUTORIAL_STORE && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.TITLE)
            {
                return;
            }

            float time = 0f;
            if (addXp < 10)
            {
                time = 0.5f;
            }
            else if (addXp < 25)
            {
                time = 1f;
            }
            else if (addXp < 50)
            {
                time = 1.5f;
            }
            else if (addXp < 75)
            {
                time = 2f;
            }
            else if (addXp < 100)
            {
                time = 2.5f;
            }
            else
            {
                time = 3f;
            }

            // s_FromXp runs ahead of CurrentXp, which is written back when a count completes.
            // Chained adds therefore start from the last target, not from a stale CurrentXp. -1
            // means no add has run yet.
            if (s_FromXp == -1)
            {
                // Only the first add of a chain reads GameManager.CurrentXp.
                s_FromXp = BaseManagerBehaviour<GameManager>.Instance.CurrentXp;
            }
            // Stopping the running count skips its completion. For example, with 40 XP, adding 10
            // and then 5 counts to 50 and then to 55, and CurrentXp is committed only at 55.
            iTween.Stop(BaseUIControllerBehaviour<HomeUIController>.Instance.XpValueText.gameObject);
            iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.XpValueText.gameObject, iTween.Hash(
                "from", (float)s_FromXp,
                "to", (float)(s_FromXp + addXp),
                "time", time,
                "easetype", iTween.EaseType.linear,
                "onupdate", "SetHomeUIXpValueText",
                "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject,
                "oncomplete", "SaveHomeUIXpValueText",
                "oncompletetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject,
                "oncompleteparams", s_FromXp + addXp
                ));
            // Advances the running target, so the next add starts where this one will end.
            s_FromXp += addXp;
        }

        /// <summary>
        /// Completion of an XP count. It redraws, commits XP, sets the fill image and starts
        /// evolving when the limit is reached. It runs only in HOME and in the enemy-tap tutorial.
        /// </summary>
        private void SaveHomeUIXpValueText(int amountXp)
        {
            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.HOME && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.TUTORIAL_ENEMIES_TAP)
            {
                return;
            }

            BaseUIControllerBehaviour<HomeUIController>.Instance.SetHomeUIXpValueText(amountXp);
            // CurrentXp is committed as each count completes, so the XP saved at pause or quit and
            // the score reported are the XP shown.
            BaseManagerBehaviour<GameManager>.Instance.CurrentXp = amountXp;

            // The fill is XP over the whole XpLimit, clamped to 1, unlike the bar, which measures
            // within one step.
            float amountFillRatio = (amountXp / (float)BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.XpLimit);
            BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarImage.fillAmount = amountFillRatio > 1f ? 1f : amountFillRatio;

            // In HOME, reaching the limit turns clicks off and switches to PLAYER_EVOLVE. For
            // example, 210 XP against a limit of 200 gives a full fill and starts the evolve.
            if (amountXp >= BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.XpLimit && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
            {
                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = false;
                BaseManagerBehaviour<GameManager>.Instance.CurrentXp = amountXp;
                BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.PLAYER_EVOLVE);
            }
            else if (amountXp >= BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.XpLimit && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.TUTORIAL_ENEMIES_TAP)
            {
                // The tutorial switches to TUTORIAL_EVOLVE instead and leaves clicks as they are.
                BaseManagerBehaviour<GameManager>.Instance.CurrentXp = amountXp;
                BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.TUTORIAL_EVOLVE);
            }
        }

        /// <summary>
        /// Greys star i-1 for each grade step i above the grade. For example, with
        /// MiniGameManager.Grages of length 6 and grade 3, steps 1 to 5 cover children 0 to 4, and
        /// children 3 and 4 turn grey.
        /// </summary>
        private void SetGradeStarImages(int grandeInt)
        {
            Material grayMaterial = BaseManagerBehaviour<LoadManager>.Instance.GetMaterial(LoadManager.MaterialType.UI_GRAY);
            for (int i = 1; i < MiniGameManager.Grages.Length; i++)
            {
                if (grandeInt < i)
                {
                    BaseUIControllerBehaviour<HomeUIController>.Instance.GradeStarCntsTF.GetChild(i - 1).GetComponent<Image>().material = grayMaterial;
                }
                else
                {
                    // A null material makes the star use the Image's default material.
                    BaseUIControllerBehaviour<HomeUIController>.Instance.GradeStarCntsTF.GetChild(i - 1).GetComponent<Image>().material = null;
                }
            }
        }

        private void SetGradeText(int gradeInt)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.GradeText.text = BaseManagerBehaviour<MiniGameManager>.Instance.GetGradeStr(gradeInt);
        }

        /// <summary>
        /// Once IsAddedFeverLifeCountToCameraCureShare is true the badge stays hidden; until then
        /// it follows the argument.
        /// </summary>
        private void SetCameraBatchImages(bool isOtherButtonOpend)
        {
            if (BaseManagerBehaviour<UtilityManager>.Instance.IsAddedFeverLifeCountToCameraCureShare)
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.CameraBatchImage.gameObject.SetActive(false);
            }
            else
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.CameraBatchImage.gameObject.SetActive(isOtherButtonOpend);
            }

        }

        /// <summary>
        /// Uses the fan state, so the badge shows only while the folding buttons are open.
        /// </summary>
        private void SetCameraBatchImages()
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.SetCameraBatchImages(m_IsOtherButtonsOpened);
        }

        /// <summary>
        /// Loads the layer sprites named by the current player's data. A far name of "None" turns
        /// the far image off instead of loading it.
        /// </summary>
        public void OnInitHomeUIBackgrounds()
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldRectTransform.GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.FeeldImageFileName);
            BaseUIControllerBehaviour<HomeUIController>.Instance.SkyRectTransform.GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.SkyImageFileName);
            if (BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.FarImageFileName == "None")
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.FarRectTransform.GetComponent<Image>().enabled = false;
            }
            else
            {
                // The far image is turned back on because an earlier player may have had it off.
                BaseUIControllerBehaviour<HomeUIController>.Instance.FarRectTransform.GetComponent<Image>().enabled = true;

                BaseUIControllerBehaviour<HomeUIController>.Instance.FarRectTransform.GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.FarImageFileName);
            }
            BaseUIControllerBehaviour<HomeUIController>.Instance.FlightSmallRectTransform.GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.FlightSmallImageFileName);
            BaseUIControllerBehaviour<HomeUIController>.Instance.FlightBigRectTransform.GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.FlightBigImageFileName);
        }

        public void OnInitHomeUIBuilder()
        {
            // The build sprite comes from the current enemy builder's file name.
            BaseUIControllerBehaviour<HomeUIController>.Instance.BuildRectTransform.GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle(BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.FileName);
        }

        public void SetLevelText(int level)
        {
            // Negative levels are shown as 0.
            if (level < 0)
            {
                level = 0;
            }
            BaseUIControllerBehaviour<HomeUIController>.Instance.LevelText.text = "Lv " + level;
        }

        public void AddLevelText(int level)
        {

        }

        private void SetLevelLimitText(int levelLimit)
        {
            // A negative cap falls back to 10 and is then shown normally.
            if (levelLimit < 0)
            {
                levelLimit = 10;
            }

            // The player key "player9" always shows ∞, whatever cap is passed.
            if (BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.Key == "player9")
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.LevelLimitText.text = " / ∞\n";
            }
            else
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.LevelLimitText.text = " / " + levelLimit + "\n";
            }
        }

        public void SetXpLimitText(int xpLimit)
        {
            // A negative limit falls back to 260.
            if (xpLimit < 0)
            {
                xpLimit = 260;
            }
            if (BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.Key == "player9")
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.XpLimitText.text = "  /  ∞ XP";
            }
            else
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.XpLimitText.text = "  /  " + xpLimit + " XP";
            }
        }

        public void AddXpLimitText(int xpLimit)
        {

        }

        //* UI Button Onclick Functions 
        public void OnClickPurchase(Button button)
        {
            // Allowed from home and every store screen. The present is closed before PURCHASE
            // opens with the SPRITE animation.
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable)
            {
                if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_ENEMY || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_ENEMY_COUNT || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_MINIGAME || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_EX_ITEM || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE)
                {
                    BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                    {
                        if (BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.activeSelf)
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.SetActive(false);
                        }
                        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.PURCHASE, UIManager.SwitchAnimationType.SPRITE);
                    }, button);
                }
            }
        }

        public void OnClickMiniGame(Button button)
        {
            // The event is checked here and again inside the callback because it can change while
            // the button animation plays. In that case the callback only turns clicks back on.
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
            {
                BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                {
                    if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
                    {
                        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.MINIGAME_PREPARE, UIManager.SwitchAnimationType.SPRITE);
                    }
                    else
                    {
                        BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    }
                }, button);
            }
        }

        public void OnClickFever(Button button)
        {
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
            {
                // During fever the press plays the unclick animation, offset 150 to the right, and
                // nothing else happens.
                if (BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
                {
                    BaseManagerBehaviour<UIManager>.Instance.OnUnClickButtonAnimation(null, button, Vector2.right * 150f);
                }
                else
                {
                    // With no fever lives left, the press opens the fever-prepare dialog instead
                    // of starting fever.
                    if (BaseManagerBehaviour<FeverManager>.Instance.LifeCount == 0)
                    {
                        BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                        {
                            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
                            {
                                if (BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.activeSelf)
                                {
                                    BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.SetActive(false);
                                }
                                BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.DIALOG_FEVER_PREPARE);
                            }
                            else
                            {
                                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                            }
                        }, button);
                    }
                    else
                    {
                        BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                        {
                            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
                            {
                                if (BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.activeSelf)
                                {
                                    BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.SetActive(false);
                                }
                                // Spends one life before switching to FEVER. Update then redraws
                                // the fever badge from the lower count.
                                BaseManagerBehaviour<FeverManager>.Instance.LifeCount--;
                                BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.FEVER);
                            }
                            else
                            {
                                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                            }
                        }, button);
                    }
                }
            }
        }

        public void OnClickStore(Button button)
        {
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable)
            {
                // Accepted only in HOME and TUTORIAL_STORE.
                if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.TUTORIAL_STORE)
                {
                    if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.TUTORIAL_STORE)
                    {
                        // In the tutorial, the flash is stopped at once and the store image is
                        // cleared.
                        BaseUIControllerBehaviour<HomeUIController>.Instance.OnStopUIAnimation(HomeUIAnimationType.STORE_BUTTON_FLASH);
                    }
                    BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                    {
                        // Once the store tutorial has ended the press opens the store; before that
                        // it advances the tutorial step.
                        if (BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
                        {
                            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
                            {
                                if (BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.activeSelf)
                                {
                                    BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.SetActive(false);
                                }
                                BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.STORE, UIManager.SwitchAnimationType.SPRITE);
                            }
                            else
                                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                        }
                        else
                        {
                            BaseControllerBehaviour<TutorialUIController>.Instance.OnNextStep();
                        }
                    }, button);

                }
            }
        }

        public void OnClickOther(Button button)
        {
            // Opens or closes the folding buttons with the button sound. Clicks stay enabled
            // during the slide.
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
            {
                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.BUTTON);
                // Slide height is 1242 × (height / width) × 0.35. For example, a 1080 × 1920
                // screen gives 1242 × 1.778 × 0.35 ≈ 772.8.
                float toValueY = 1242 * ((float)Screen.height / (float)Screen.width) * 0.35f;
                // Opening runs from 0 to the height with easeOutBack; closing runs back with
                // easeInBack.
                float fromValueY = m_IsOtherButtonsOpened ? toValueY : 0f;
                float toValueNextY = m_IsOtherButtonsOpened ? 0f : toValueY;
                iTween.EaseType easeType = m_IsOtherButtonsOpened ? iTween.EaseType.easeInBack : iTween.EaseType.easeOutBack;
                // Shows the camera badge while the fan moves. The slide's completion sets it from
                // the new state.
                SetCameraBatchImages(true);

                iTween.ValueTo(OtherButton.gameObject, iTween.Hash(
                "from", fromValueY,
                "to", toValueNextY,
                "time", 0.5f,
                "easetype", easeType,
                "onupdate", "ITweenOtherButtonSlideUpdate",
                "onupdatetarget", base.gameObject,
                "oncomplete", "ITweenOtherButtonSlideComplete",
                "oncompletetarget", base.gameObject
                ));
            }
        }

        public void OnClickSetting(Button button)
        {
            // Ignored while the fan is closed or still opening.
            if (!m_IsOtherButtonsOpened)
            {
                return;
            }
            // The same double event check as the other footer buttons.
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
            {
                BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                {
                    if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
                    {
                        if (BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.activeSelf)
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.SetActive(false);
                        }
                        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.SETTING, UIManager.SwitchAnimationType.SPRITE);
                    }
                    else
                    {
                        BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    }
                }, button);

            }
        }

        /// <summary>
        /// Ignored while the fan is closed. When allowed, the press shows the leaderboard and
        /// leaves the event unchanged.
        /// </summary>
        public void OnClickRanking(Button button)
        {
            if (!m_IsOtherButtonsOpened)
            {
                return;
            }
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
            {
                BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                {
                    if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
                    {
                        BaseManagerBehaviour<UtilityManager>.Instance.OnLeaderBoard(UtilityManager.LeaderBoardType.SHOW);
                    }
                    else
                    {
                        BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    }
                }, button);

            }
        }

        /// <summary>
        /// Ignored while the fan is closed. The camera screen opens with the FLASH switch
        /// animation.
        /// </summary>
        public void OnClickCamera(Button button)
        {
            if (!m_IsOtherButtonsOpened)
            {
                return;
            }
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
            {
                BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                {
                    if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
                    {
                        if (BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.activeSelf)
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.SetActive(false);
                        }
                        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.CAMERA, UIManager.SwitchAnimationType.FLASH);
                    }
                    else
                    {
                        BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    }
                }, button);

            }


        }

        /// <summary>
        /// Ignored while the fan is closed. The character book opens with the SPRITE switch
        /// animation.
        /// </summary>
        public void OnClickBooks(Button button)
        {
            if (!m_IsOtherButtonsOpened)
            {
                return;
            }
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
            {
                BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                {
                    if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
                    {
                        if (BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.activeSelf)
                        {
                            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.SetActive(false);
                        }
                        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.BOOKS_CHARACTER, UIManager.SwitchAnimationType.SPRITE);
                    }
                    else
                    {
                        BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    }
                }, button);
            }
        }

        /// <summary>
        /// Plays the clip for the given type. Queued types use QueueMode.CompleteOthers and
        /// PlayMode.StopSameLayer, the inhale clip is blended, and the rest play at once on their
        /// own layers.
        /// </summary>
        public void OnPlayUIAnimation(HomeUIAnimationType type)
        {
            switch (type)
            {
                case HomeUIAnimationType.BUILD_ENEMY_RESPAWN:
                    // The layer is set before every play.
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation["HomeUI@BuildEnemyRespawn"].layer = 1;
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation.PlayQueued("HomeUI@BuildEnemyRespawn", QueueMode.CompleteOthers, PlayMode.StopSameLayer);
                    break;
                case HomeUIAnimationType.BUILD_ENEMY_INHALE:
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation.Blend("HomeUI@BuildEnemyInhale");
                    break;
                case HomeUIAnimationType.XP_BAR_BOUND:
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation["HomeUI@XpBarBound"].layer = 2;
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation.PlayQueued("HomeUI@XpBarBound", QueueMode.CompleteOthers, PlayMode.StopSameLayer);
                    break;
                case HomeUIAnimationType.STORE_BUTTON_FLASH:
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation.Play("HomeUI@StoreButtonFlash");
                    break;
                case HomeUIAnimationType.COIN_PRESENT_GM_IN:
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation["HomeUI@CoinPresentGMIn"].layer = 3;
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation.Play("HomeUI@CoinPresentGMIn");
                    break;
                case HomeUIAnimationType.COIN_PRESENT_GM_OUT:
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation["HomeUI@CoinPresentGMOut"].layer = 3;
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation.Play("HomeUI@CoinPresentGMOut");
                    break;
                case HomeUIAnimationType.FEELD_QUAKE:
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation["HomeUI@FeeldQuake"].layer = 4;
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation.Play("HomeUI@FeeldQuake");
                    break;
                case HomeUIAnimationType.GRADE_CHANGE:
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation["HomeUI@GradeChange"].layer = 5;
                    BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation.Play("HomeUI@GradeChange");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Stops every clip on UIAnimation first, whatever the type, then applies the reset for
        /// that type.
        /// </summary>
        public void OnStopUIAnimation(HomeUIAnimationType type)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.UIAnimation.Stop();
            switch (type)
            {
                case HomeUIAnimationType.BUILD_ENEMY_RESPAWN:
                case HomeUIAnimationType.BUILD_ENEMY_INHALE:
                case HomeUIAnimationType.XP_BAR_BOUND:
                    break;

                case HomeUIAnimationType.STORE_BUTTON_FLASH:
                    // Clearing the colour leaves the store button without its flash tint.
                    StoreButtonRectTransform.GetComponent<Image>().color = Color.clear;
                    break;

                case HomeUIAnimationType.FEELD_QUAKE:
                    // The field's anchored position and size are zeroed and the build is placed at
                    // (10, -40, 0), undoing the quake.
                    BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldRectTransform.anchoredPosition = Vector2.zero;
                    BaseUIControllerBehaviour<HomeUIController>.Instance.FeeldRectTransform.sizeDelta = Vector2.zero;
                    BaseUIControllerBehaviour<HomeUIController>.Instance.BuildRectTransform.anchoredPosition3D = new Vector3(10f, -40f, 0f);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Applies the fever light effect directly, without checking the current event.
        /// </summary>
        public void OnForceHomeUIDecoration(HomeUIDecorationType type)
        {
            switch (type)
            {
                case HomeUIDecorationType.FEVER:
                    // Passes 0.4 followed by twelve colours to the light's controller.
                    BaseUIControllerBehaviour<HomeUIController>.Instance.FeverLightImageRectTransform.GetComponent<CircleLightGradientColorController>().OnStart(0.4f,
                        new Color(230f / 255f, 0f / 255f, 0f / 255f),
                        new Color(243f / 255f, 152f / 255f, 0f / 255f),
                        new Color(255f / 255f, 241f / 255f, 0f / 255f),
                        new Color(143f / 255f, 195f / 255f, 31f / 255f),
                        new Color(0f / 255f, 153f / 255f, 68f / 255f),
                        new Color(0f / 255f, 158f / 255f, 150f / 255f),
                        new Color(0f / 255f, 160f / 255f, 233f / 255f),
                        new Color(0f / 255f, 104f / 255f, 183f / 255f),
                        new Color(29f / 255f, 32f / 255f, 136f / 255f),
                        new Color(146f / 255f, 7f / 255f, 131f / 255f),
                        new Color(228f / 255f, 0f / 255f, 127f / 255f),
                        new Color(229f / 255f, 0f / 255f, 79f / 255f)
                    );
                    // Grows the circle from 0 to 2484 in 0.5 seconds.
                    iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.FeverLightImageRectTransform.gameObject, iTween.Hash(
                                  "from", 0f,
                                  "to", 2484f,
                                  "time", 0.5f,
                                  "easetype", iTween.EaseType.linear,
                                  "onupdate", "ITweenFeverCircleLightSizeUpdate",
                                  "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                    // Spins the circle one turn every 10 seconds until the shrink's completion
                    // stops tweens on it.
                    iTween.RotateBy(BaseUIControllerBehaviour<HomeUIController>.Instance.FeverLightImageRectTransform.gameObject, iTween.Hash(
                        "z", 1f,
                        "islocal", true,
                        "time", 10f,
                        "easetype", iTween.EaseType.linear,
                        "looptype", iTween.LoopType.loop
                        ));
                    break;

                case HomeUIDecorationType.FEVER_TO_NORMAL:
                    // Shrinks the circle back to 0 in 0.5 seconds; its completion stops the light
                    // and hides the fever UI.
                    iTween.ValueTo(BaseUIControllerBehaviour<HomeUIController>.Instance.FeverLightImageRectTransform.gameObject, iTween.Hash(
                                  "from", 2484f,
                                  "to", 0f,
                                  "time", 0.5f,
                                  "easetype", iTween.EaseType.linear,
                                  "onupdate", "ITweenFeverCircleLightSizeUpdate",
                                  "onupdatetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject,
                                  "oncomplete", "ITweenFeverCircleLightSizeZeroComplete",
                                  "oncompletetarget", BaseUIControllerBehaviour<HomeUIController>.Instance.gameObject
                    ));
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Turns the fever light on for the FEVER event, or for HOME while fever is active, and off
        /// for any other event while fever is active. With fever inactive it does nothing. For
        /// example, during fever, going from HOME to STORE shrinks the light and coming back
        /// regrows it.
        /// </summary>
        private void SwitchHomeUIDecoration()
        {
            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.FEVER || (BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME))
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.OnForceHomeUIDecoration(HomeUIDecorationType.FEVER);
            }
            else if (BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.OnForceHomeUIDecoration(HomeUIDecorationType.FEVER_TO_NORMAL);
            }
        }

        /// <summary>
        /// Puts the XP bar container's scale back to one after the bound clip.
        /// </summary>
        public void OnAnimationXpBarBoundComplete()
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.XpBarCntsPtRectTransform.localScale = Vector3.one;
        }

        /// <summary>
        /// Starts the present: the coin count takes twice the particle duration after a 0.3 second
        /// delay. The emission rate scales with the amount, and the out-clip plays three seconds
        /// later.
        /// </summary>
        public void OnAnimationCoinPresentGMInComplete()
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.AddHomeUICoinValueText(BaseUIControllerBehaviour<HomeUIController>.Instance.m_CoinPresentCoin, BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPSys.duration * 2, 0.3f);
            ParticleSystem.EmissionModule emission = BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPSys.emission;

            // The rate is 50 per player9's EvolveCoin, multiplied by the amount. For example, with
            // an EvolveCoin of 10000, 1000 coins give 5 per second, while 200 coins give 1, which
            // is raised to the minimum of 3.
            float ratePerSec = 50f / BaseManagerBehaviour<PlayerManager>.Instance.Players["player9"].EvolveCoin;
            float wantedSecTenCoin = BaseUIControllerBehaviour<HomeUIController>.Instance.m_CoinPresentCoin * ratePerSec;
            // A one-key curve holds the rate constant, with a multiplier of 1.
            AnimationCurve curve = new AnimationCurve();
            curve.AddKey(0f, wantedSecTenCoin < 3f ? 3f : wantedSecTenCoin);
            emission.rate = new ParticleSystem.MinMaxCurve(1f, curve);
            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPSys.Play();

            BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.COIN_APPLY;
            // After three seconds the game master goes quiet, the out-clip plays and the stored
            // amount is cleared.
            BaseManagerBehaviour<UtilityManager>.Instance.OnInvoke(() =>
            {
                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.QUIET;
                BaseUIControllerBehaviour<HomeUIController>.Instance.OnPlayUIAnimation(HomeUIAnimationType.COIN_PRESENT_GM_OUT);
                BaseUIControllerBehaviour<HomeUIController>.Instance.m_CoinPresentCoin = 0;
            }, 3f);
        }
        /// <summary>
        /// Runs when the out-clip ends: the game master goes quiet and the present parent is
        /// deactivated.
        /// </summary>
        public void OnAnimationCoinPresentGMOutComplete()
        {
            BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.QUIET;
            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.SetActive(false);
        }

        private void OnAnimationGradeChangeStarsRefresh()
        {
            // Stars are redrawn from CurrentGradeInt at the moment of the call.
            BaseUIControllerBehaviour<HomeUIController>.Instance.SetGradeStarImages(BaseManagerBehaviour<GameManager>.Instance.CurrentGradeInt);
        }

        private void OnAnimationGradeChangeTextRefresh()
        {
            // The grade text is redrawn from CurrentGradeInt at the moment of the call.
            BaseUIControllerBehaviour<HomeUIController>.Instance.SetGradeText(BaseManagerBehaviour<GameManager>.Instance.CurrentGradeInt);
        }

        /// <summary>
        /// Stores the amount, places the present parent at (750, 750), shows it, reparents the game
        /// master at its centre at scale 0.8 and plays the in-clip.
        /// OnAnimationCoinPresentGMInComplete later counts in the stored amount.
        /// </summary>
        public void InitCoinPresent(int coin)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.m_CoinPresentCoin = coin;
            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentGMParentRT.anchoredPosition = Vector2.one * 750;
            BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentParent.gameObject.SetActive(true);
            BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(
                "anchoredPosition", Vector2.zero,
                "sizeDelta", Vector2.one * 430f,
                "anchorMax", Vector2.one * 0.5f,
                "anchorMin", Vector2.one * 0.5f,
                "pivot", Vector2.one * 0.5f,
                "localScale", Vector3.one * 0.8f,
                "parent", BaseUIControllerBehaviour<HomeUIController>.Instance.CoinPresentGMParentRT.transform
            );
            BaseUIControllerBehaviour<HomeUIController>.Instance.OnPlayUIAnimation(HomeUIAnimationType.COIN_PRESENT_GM_IN);
        }
    }
}
