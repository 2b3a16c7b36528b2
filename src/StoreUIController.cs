/*
 * Runs the store screen: a category panel with badge images, plus detail lists whose rows are
 * built from JSON data and the managers' item tables. OnInit branches on CurrentGameEvent and
 * GameEventHistory[1]. Each branch places the game master character, refreshes the badges, fills
 * the rows, and then either slides the panel with iTween or waits for UIManager's switch-ended
 * callback. Every route ends by starting a typewriter description through the base class's
 * DrowText members, which Update advances each frame. Rows are cloned from a template kept at
 * child 1 of the scroll parent, with the gacha row template at child 0. Each row's buy button runs
 * a closure that checks ownership, coins and unlock rules before calling BuyNode.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
    /// <summary>
    /// The controller reaches itself through the base class's static Instance (Update, ITweenSlide,
    /// ITweenSelectSlideUpdate) and every manager through BaseManagerBehaviour&lt;T&gt;.Instance.
    /// Those manager objects must therefore exist when OnInit, the click handlers or the purchase
    /// closures run.
    /// </summary>
    public class StoreUIController : BaseDrowTextBehaviour<StoreUIController>
    {
        /// <summary>
        /// Holds the "StoreUI@EnemyButtonFlash" clip, which is played only in the tutorial branch
        /// of OnInit and stopped by OnClickEnemy.
        /// </summary>
        [SerializeField] Animation UIAnimation;
        /// <summary>
        /// This panel is moved by ITweenSlide. Its anchors are always written as the Awake snapshot
        /// plus the tween value, never accumulated from their current values.
        /// </summary>
        [SerializeField] RectTransform SlideParentRectTransform;
        /// <summary>
        /// Parent of every list row. When Awake runs, child 0 must be the gacha row template and
        /// child 1 the regular row template. Item row n then lives at index n + 1, so index 0 stays
        /// reserved for the gacha row.
        /// </summary>
        [SerializeField] RectTransform ScrollNodeParentRT;

        /// <summary>
        /// The category screen uses StoreDescriptionText as its typewriter target, and the item
        /// lists use StoreDetailDescriptionText. Each time one becomes the target, the other is
        /// cleared so stale text never sits beside the new message.
        /// </summary>
        [SerializeField] Text StoreDescriptionText;
        [SerializeField] Text StoreDetailDescriptionText;

        /// <summary>
        /// Badge images, shown or hidden from the matching StoreManager IsBuyAble flags each time
        /// the category screen is set up.
        /// </summary>
        [Header("Batchs")]
        [SerializeField] Image EnemyBatchImage;
        [SerializeField] Image EnemyCountBatchImage;
        [SerializeField] Image MiniGameBatchImage;
        [SerializeField] Image GachaBatchImage;

        /// <summary>
        /// The game master is reparented under StoreGameMasterParent at scale 1.1 on the category
        /// screen, and under StoreDetailGameMasterParent at scale 0.9 on the item lists.
        /// </summary>
        [Header("GameMaster Parent")]
        [SerializeField] Transform StoreGameMasterParent;
        [SerializeField] Transform StoreDetailGameMasterParent;

        /// <summary>
        /// Static, so the snapshot is shared by every instance. Each Awake overwrites it, and every
        /// tween frame offsets from it.
        /// </summary>
        static UIManager.Anchors m_BaseSlideParentAnchors;

        /// <summary>
        /// Row templates taken from the scroll parent in Awake. m_NodeBase also serves as the first
        /// visible item row, because InitNodes fills child 1 before it instantiates anything.
        /// </summary>
        Transform m_GachaNodeBase;
        Transform m_NodeBase;

        /// <summary>
        /// Localized strings cached in Start. InitNodes reads them, so row building relies on Start
        /// having already run.
        /// </summary>
        string m_BoughtStr;
        string m_OpenLimitationStr;
        string m_EnemyDescription;
        string m_EnemyBuilderDescription;
        string m_MiniGameDescription;

        protected override void Awake()
        {
            // The base Awake runs before anything here touches Instance-dependent state.
            base.Awake();

            // The snapshot is taken before any tween has moved the panel, so offsets of zero
            // always restore the layout set in the editor.
            m_BaseSlideParentAnchors = new UIManager.Anchors(SlideParentRectTransform);

            // Both templates are renamed and deactivated. Each clone starts as a copy of whichever
            // template state exists at that moment, and InitNodes overwrites every field it uses
            // and activates the clone.
            ScrollNodeParentRT.GetChild(0).name = "BaseNode";
            m_GachaNodeBase = ScrollNodeParentRT.GetChild(0);
            ScrollNodeParentRT.GetChild(0).gameObject.SetActive(false);

            ScrollNodeParentRT.GetChild(1).name = "BaseNode";
            m_NodeBase = ScrollNodeParentRT.GetChild(1);
            ScrollNodeParentRT.GetChild(1).gameObject.SetActive(false);            
        }

        void Start()
        {
            // The localized lookups happen in Start rather than Awake, so LoadManager has finished
            // its own Awake before OnLocalizeText is called.
            m_BoughtStr = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("Bought");
            m_OpenLimitationStr = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("OpenLimitation");
            m_EnemyDescription = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("enemyDescription");
            m_EnemyBuilderDescription = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("enemyBuilderDescription");
            m_MiniGameDescription = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("miniGameDescription");
        }

        void Update()
        {
            // Advances the typewriter every frame. When no text is being drawn, nothing visible
            // changes.
            Instance.DrowTextUpdate();
        }

        /// <summary>
        /// Counter for the draw sound in OnDrowTextUpdated.
        /// </summary>
        int tmp;

        protected override void OnDrowTextUpdated()
        {
            // Any integer modulo 1 is zero, so this branch is taken on every call. The counter is
            // reset to 0 and incremented back to 1 each time, and the draw sound plays once per
            // update.
            if (tmp % 1 == 0)
            {
                tmp = 0;
                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.DROW_MESSAGE);
            }

            tmp++;
        }

        protected override void OnDrowTextComplete()
        {
            // Once the text is fully drawn, the game master returns to QUIET. It is switched to
            // TALKING whenever a new description starts.
            BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.QUIET;
        }

        public void OnInit()
        {
            // First store visit, coming from the tutorial. Only the enemy badge can show, the
            // minigame and enemy-count badges are forced off, and the gacha badge is left
            // unchanged. The description waits until UIManager reports that the screen switch has
            // ended.
            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.TUTORIAL_STORE)
            {
                // OnSet receives alternating property-name/value pairs. Here the game master
                // becomes a 430 x 430 rect centred on its new parent (anchors and pivot at 0.5),
                // at scale 1.1 for the category screen.
                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(new object[]
                {
                    "anchoredPosition", Vector2.zero,
                    "sizeDelta", Vector2.one * 430.0f,
                    "anchorMax", Vector2.one * 0.5f,
                    "anchorMin", Vector2.one * 0.5f,
                    "pivot", Vector2.one * 0.5f,
                    "localScale", Vector3.one * 1.1f,
                    "parent", StoreGameMasterParent
                });

                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.QUIET;

                EnemyBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleEnemy);

                EnemyCountBatchImage.gameObject.SetActive(false);
                MiniGameBatchImage.gameObject.SetActive(false);
                 
                // The detail text is cleared and the main text becomes the typewriter target
                // before InitDrowTextBase, so the tutorial message is drawn into
                // StoreDescriptionText.
                StoreDetailDescriptionText.text = string.Empty;
                DrowText = StoreDescriptionText;

                InitDrowTextBase();
                
                // Runs only after the screen switch ends. At that point music starts, clicks are
                // re-enabled, and the game master starts talking as the tutorial description
                // begins to draw.
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.STORE);

                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.TALKING;
                    base.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("TutorialStoreDescription"));
                });

                // The switch is flagged complete only after the callback above has been
                // registered.
                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;

                // Flashes the enemy button, the one category that OnClickEnemy accepts before the
                // tutorial is finished.
                UIAnimation.Play("StoreUI@EnemyButtonFlash");
            }

            else if(BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.HOME)
            {
                // Normal entry from HOME. The header is hidden, all four badges are refreshed, and
                // the regular store description starts once the switch animation ends.
                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(new object[]
                {
                    "anchoredPosition", Vector2.zero,
                    "sizeDelta", Vector2.one * 430.0f,
                    "anchorMax", Vector2.one * 0.5f,
                    "anchorMin", Vector2.one * 0.5f,
                    "pivot", Vector2.one * 0.5f,
                    "localScale", Vector3.one * 1.1f,
                    "parent", StoreGameMasterParent
                });

                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.QUIET;

                // Hides the common header over 0.5 seconds with no delay, passing no completion
                // callback.
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.HEADER, false, 0.5f, 0.0f, null);

                EnemyBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleEnemy);
                EnemyCountBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleEnemyBuilder);
                MiniGameBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleMiniGame);
                GachaBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleGacha);

                StoreDetailDescriptionText.text = string.Empty;
                DrowText = StoreDescriptionText;

                InitDrowTextBase();
                
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.STORE);

                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.TALKING;
                    base.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("StoreDescription"));
                });

                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
            }

            else if(BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE &&
                (BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE_ENEMY ||
                BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE_ENEMY_COUNT ||
                BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE_MINIGAME ||
                BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE_EX_ITEM))
            {
                // Returning from one of the item lists. Only the game master and badges are
                // refreshed here. ITweenSlide, running while the current event is STORE, slides
                // the panel back from left to zero, and its completion starts the description.
                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(new object[]
                {
                    "anchoredPosition", Vector2.zero,
                    "sizeDelta", Vector2.one * 430.0f,
                    "anchorMax", Vector2.one * 0.5f,
                    "anchorMin", Vector2.one * 0.5f,
                    "pivot", Vector2.one * 0.5f,
                    "localScale", Vector3.one * 1.1f,
                    "parent", StoreGameMasterParent
                });

                EnemyBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleEnemy);
                EnemyCountBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleEnemyBuilder);
                MiniGameBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleMiniGame);
                GachaBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleGacha);

                // When the slide finishes, ITweenSelectSlideComplete re-enables clicks and starts
                // the STORE description.
                ITweenSlide();
            }

            else if(BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_MINIGAME && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE)
            {
                // Minigame list. The game master moves to the detail parent at scale 0.9, the list
                // scrolls back to the top, the gacha row is hidden, and one row is built per JSON
                // entry.
                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(new object[]
                {
                    "anchoredPosition", Vector2.zero,
                    "sizeDelta", Vector2.one * 430.0f,
                    "anchorMax", Vector2.one * 0.5f,
                    "anchorMin", Vector2.one * 0.5f,
                    "pivot", Vector2.one * 0.5f,
                    "localScale", Vector3.one * 0.9f,
                    "parent", StoreDetailGameMasterParent
                });

                // Resets the scroll position so the list always opens at its first row.
                ScrollNodeParentRT.anchoredPosition3D = Vector3.zero;

                if (m_GachaNodeBase.gameObject.activeSelf) m_GachaNodeBase.gameObject.SetActive(false);

                JsonNode jsonNode = BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.MINIGAMES);

                // JSON index i becomes row i at child i + 1. Each key must exist in
                // MiniGameManager.MiniGames, because the indexer is used without a check.
                for (int i = 0; i < jsonNode.Count; i++)
                {
                    string key = jsonNode[i]["key"].Get<string>();
                    InitNodes(MiniGameManager.MiniGames[key], jsonNode, i);
                }

                // Hides rows left over from a longer list shown earlier. For example, 3 entries
                // hide every child from index 4 onward.
                CleanUnMatterNode(jsonNode.Count);
                // Because the current event is not STORE, the panel slides from zero to one parent
                // width left to reveal the list.
                ITweenSlide();
            }

            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_ENEMY && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE)
            {
                // Enemy list. It follows the same steps as the minigame list, with rows built from
                // EnemyManager.Enemies.
                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(new object[]
                {
                    "anchoredPosition", Vector2.zero,
                    "sizeDelta", Vector2.one * 430.0f,
                    "anchorMax", Vector2.one * 0.5f,
                    "anchorMin", Vector2.one * 0.5f,
                    "pivot", Vector2.one * 0.5f,
                    "localScale", Vector3.one * 0.9f,
                    "parent", StoreDetailGameMasterParent
                });

                ScrollNodeParentRT.anchoredPosition3D = Vector3.zero;

                if (m_GachaNodeBase.gameObject.activeSelf) m_GachaNodeBase.gameObject.SetActive(false);

                JsonNode jsonNode = BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.ENEMIES);

                for (int i = 0; i < jsonNode.Count; i++)
                {
                    string key = jsonNode[i]["key"].Get<string>();
                    InitNodes(EnemyManager.Enemies[key], jsonNode, i);
                }

                CleanUnMatterNode(jsonNode.Count);
                ITweenSlide();
            }

            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_ENEMY_COUNT && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE)
            {
                // Enemy-count list. It follows the same steps, with rows built from
                // EnemyManager.EnemyBuilders.
                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(new object[]
                {
                    "anchoredPosition", Vector2.zero,
                    "sizeDelta", Vector2.one * 430.0f,
                    "anchorMax", Vector2.one * 0.5f,
                    "anchorMin", Vector2.one * 0.5f,
                    "pivot", Vector2.one * 0.5f,
                    "localScale", Vector3.one * 0.9f,
                    "parent", StoreDetailGameMasterParent
                });

                ScrollNodeParentRT.anchoredPosition3D = Vector3.zero;

                if (m_GachaNodeBase.gameObject.activeSelf) m_GachaNodeBase.gameObject.SetActive(false);

                JsonNode jsonNode = BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.ENEMY_BUILDERS);

                for (int i = 0; i < jsonNode.Count; i++)
                {
                    string key = jsonNode[i]["key"].Get<string>();
                    InitNodes(EnemyManager.EnemyBuilders[key], jsonNode, i);
                }

                CleanUnMatterNode(jsonNode.Count);
                ITweenSlide();
            }

            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_EX_ITEM && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.STORE)
            {               
                // Extra-item list. The gacha row is shown at child 0 with its price, followed by
                // only the items the player already owns.
                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(new object[]
                {
                    "anchoredPosition", Vector2.zero,
                    "sizeDelta", Vector2.one * 430.0f,
                    "anchorMax", Vector2.one * 0.5f,
                    "anchorMin", Vector2.one * 0.5f,
                    "pivot", Vector2.one * 0.5f,
                    "localScale", Vector3.one * 0.9f,
                    "parent", StoreDetailGameMasterParent
                });

                ScrollNodeParentRT.anchoredPosition3D = Vector3.zero;

                // Worked values: once a gacha has been bought the label is "1000". Before that it
                // is "140" followed by the localized GachaFirstPrice text. These match the prices
                // charged in OnClickGacha.
                string gachaPriceStr = BaseManagerBehaviour<StoreManager>.Instance.IsGachaExperienced ? 1000.ToString() : (140.ToString()) + BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText(" ", "GachaFirstPrice");                
                m_GachaNodeBase.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = gachaPriceStr;

                if (!m_GachaNodeBase.gameObject.activeSelf) m_GachaNodeBase.gameObject.SetActive(true);

                // With nothing left to win, the gacha row's second label shows GachaCompleted.
                // Otherwise that label keeps its existing text.
                if (BaseManagerBehaviour<StoreManager>.Instance.GetableExItemList.Count <= 0)
                {
                    m_GachaNodeBase.GetChild(1).GetChild(1).GetComponent<Text>().text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("GachaCompleted");
                }

                JsonNode jsonNode = BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.EX_ITEMS);
                
                // nodeCount advances only for owned items, so rows stay packed. For example, if
                // only JSON entries 0 and 3 are owned, they fill rows 0 and 1 (children 1 and 2).
                int nodeCount = 0;
                for (int i = 0; i < jsonNode.Count; i++)
                {
                    string key = jsonNode[i]["key"].Get<string>();
                    if(StoreManager.ExItems[key].IsHave)
                    {
                        InitNodes(StoreManager.ExItems[key], jsonNode, nodeCount);
                        nodeCount++;
                    }
                }

                // The packed count is passed here, not the JSON length, so rows for items that are
                // not owned are hidden.
                CleanUnMatterNode(nodeCount);
                ITweenSlide();
            }

            else if(BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.PURCHASE)
            {
                // Back from a purchase to the category screen. The buyable flags are recalculated
                // before the badges read them. There is no slide; the description starts directly
                // when the switch ends.
                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(new object[]
                {
                    "anchoredPosition", Vector2.zero,
                    "sizeDelta", Vector2.one * 430.0f,
                    "anchorMax", Vector2.one * 0.5f,
                    "anchorMin", Vector2.one * 0.5f,
                    "pivot", Vector2.one * 0.5f,
                    "localScale", Vector3.one * 1.1f,
                    "parent", StoreGameMasterParent
                });                

                // This must run before the badge lines below, which read the updated IsBuyAble
                // flags.
                BaseManagerBehaviour<StoreManager>.Instance.OnCheckNextBuyAbleGoods();

                EnemyBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleEnemy);

                EnemyCountBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleEnemyBuilder);

                MiniGameBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleMiniGame);

                GachaBatchImage.gameObject.SetActive(BaseManagerBehaviour<StoreManager>.Instance.IsBuyAbleGacha);                

                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    // Called directly rather than through a tween, so the panel stays where it was
                    // while clicks are re-enabled and the description starts.
                    ITweenSelectSlideComplete();
                });

                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
            }

            else if ((BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_ENEMY || 
                BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_ENEMY_COUNT || 
                BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_MINIGAME ||
                BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_EX_ITEM) && 
                BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.PURCHASE)
            {                
                // Back from a purchase to an item list. The rows are not rebuilt and keep the
                // state they had before the switch; only the game master is placed and the
                // description is restarted.
                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(new object[]
                {
                    "anchoredPosition", Vector2.zero,
                    "sizeDelta", Vector2.one * 430.0f,
                    "anchorMax", Vector2.one * 0.5f,
                    "anchorMin", Vector2.one * 0.5f,
                    "pivot", Vector2.one * 0.5f,
                    "localScale", Vector3.one * 0.9f,
                    "parent", StoreDetailGameMasterParent
                });

                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    ITweenSelectSlideComplete();
                });

                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
            }

            else if(BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE_EX_ITEM && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.GACHA)
            {
                // Back from the gacha to the extra-item list. The gacha price is shown as the
                // repeat price, the header is hidden, and the owned-item rows are rebuilt.
                // CleanUnMatterNode and ITweenSlide are not called.
                BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(new object[]
                {
                    "anchoredPosition", Vector2.zero,
                    "sizeDelta", Vector2.one * 430.0f,
                    "anchorMax", Vector2.one * 0.5f,
                    "anchorMin", Vector2.one * 0.5f,
                    "pivot", Vector2.one * 0.5f,
                    "localScale", Vector3.one * 0.9f,
                    "parent", StoreDetailGameMasterParent
                });

                // OnClickGacha sets IsGachaExperienced before switching to GACHA, so the repeat
                // price of 1000 is written directly.
                m_GachaNodeBase.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = 1000.ToString();
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.HEADER, false, 0.5f, 0.0f);

                if (BaseManagerBehaviour<StoreManager>.Instance.GetableExItemList.Count <= 0)
                {
                    m_GachaNodeBase.GetChild(1).GetChild(1).GetComponent<Text>().text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("GachaCompleted");
                }

                // Music restarts, clicks are re-enabled, and the extra-item description is drawn
                // after the switch back from the gacha ends.
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                    ITweenSelectSlideComplete();
                    BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.STORE);
                });

                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;

                // Rows are rebuilt in packed order, so an item won in the gacha now appears among
                // the owned rows.
                JsonNode jsonNode = BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.EX_ITEMS);

                int nodeCount = 0;
                for (int i = 0; i < jsonNode.Count; i++)
                {
                    string key = jsonNode[i]["key"].Get<string>();
                    if (StoreManager.ExItems[key].IsHave)
                    {
                        InitNodes(StoreManager.ExItems[key], jsonNode, nodeCount);
                        nodeCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the row at child childCount + 1 from one item record. The exact type of
        /// currentClass selects the branch. Each branch sets the name, description, price, lock
        /// state and a purchase closure, and the shared tail writes them into the row. A row that
        /// already exists is reused, and a missing one is cloned from m_NodeBase. Children of the
        /// row's first child are used as: 0 icon, 1 name, 2 description, 3 coin icon, 4 price, 5
        /// buy button (0 label, 1 lock image), 6 unlock condition, 7 rarity stars.
        /// </summary>
        private void InitNodes<T>(T currentClass, JsonNode jsonNode, int childCount)
        {
            string conditionString = string.Empty;
            string nameString = string.Empty;
            string descriptionString = string.Empty;
            int price = 0;
            bool isHave = false;
            bool isLocked = false;

            System.Action action = null;
            // Index 0 of the scroll parent holds the gacha row, so row 0 is child 1, row 1 is
            // child 2, and so on.
            int nodeCount = childCount + 1;
            int rare = 0;

            // childCount is used as a JSON index. For extra items it is the packed row index, so
            // key and preKey may name a different entry; only the other branches' closures use
            // them.
            string key = jsonNode[childCount]["key"].Get<string>();
            // The previous JSON entry's key, whose IsHave the purchase closures require. For the
            // first entry it is the entry's own key.
            string preKey = childCount == 0 ? key : jsonNode[childCount - 1]["key"].Get<string>();

            // If child nodeCount does not exist yet, a copy of m_NodeBase is made. SetParent at
            // the end appends it as the last child, which is index nodeCount when rows are filled
            // in order from 0.
            Transform node = (ScrollNodeParentRT.childCount <= nodeCount) ? Instantiate(m_NodeBase) : ScrollNodeParentRT.GetChild(nodeCount);

            if (currentClass.GetType() == typeof(MiniGameClass))
            {
                MiniGameClass currentMiniGame = (MiniGameClass)(object)currentClass;

                // Placeholders are filled by literal Replace, not string.Format, so a localized
                // string without "{1}" simply keeps its text.
                descriptionString = m_MiniGameDescription.Replace("{0}", currentMiniGame.WinXp.ToString());
                descriptionString = descriptionString.Replace("{1}", currentMiniGame.WinCoin.ToString());               
                price = currentMiniGame.Price;
                isHave = currentMiniGame.IsHave;

                // A minigame that is not owned shows its grade followed by ": ???" instead of its
                // target name.
                nameString = isHave ? BaseManagerBehaviour<MiniGameManager>.Instance.GetGradeStr(currentMiniGame.GradeInt) + ":" + currentMiniGame.TargetName : BaseManagerBehaviour<MiniGameManager>.Instance.GetGradeStr(currentMiniGame.GradeInt) + ": ???";

                // "none" means no prerequisite. Otherwise the row is locked until the named
                // minigame reaches the required clear count.
                if(!string.Equals(currentMiniGame.Openlimitation.MiniGameKey, "none"))
                {
                    MiniGameClass previousMiniGameClass = MiniGameManager.MiniGames[currentMiniGame.Openlimitation.MiniGameKey];

                    if (previousMiniGameClass.ClearCount < currentMiniGame.Openlimitation.ClearCount)
                    {
                        isLocked = true;

                        string str = m_OpenLimitationStr.Replace("{0}", BaseManagerBehaviour<MiniGameManager>.Instance.GetGradeStr(previousMiniGameClass.GradeInt));
                        str = str.Replace("{1}", currentMiniGame.Openlimitation.ClearCount.ToString());
                        // Worked example: requiring 5 clears of a minigame that has 2 fills {1}
                        // with 5 and {2} with 3, the clears still needed.
                        conditionString = str.Replace("{2}", (currentMiniGame.Openlimitation.ClearCount - previousMiniGameClass.ClearCount).ToString());
                    }
                }

                // The closure captures isLocked and preKey as they were when the row was built,
                // but re-reads IsHave and the coin count at click time.
                action = () =>
                {
                    // All four must hold: not yet owned, previous entry owned, enough coins, not
                    // locked. Because CurrentCoin >= Price is checked first, BuyNode cannot push
                    // coins below zero.
                    if (!currentMiniGame.IsHave && MiniGameManager.MiniGames[preKey].IsHave && BaseManagerBehaviour<GameManager>.Instance.CurrentCoin >= currentMiniGame.Price && !isLocked)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.STORE_BOUGHT);

                        currentMiniGame.IsHave = true;

                        BuyNode(nodeCount, currentMiniGame.Price);

                        // The row is updated in place, because InitNodes is not re-run after a
                        // purchase: the real name appears, the icon loses its tint, and the label
                        // reads Bought.
                        node.GetChild(0).GetChild(1).GetComponent<Text>().text = BaseManagerBehaviour<MiniGameManager>.Instance.GetGradeStr(currentMiniGame.GradeInt) + ":" + currentMiniGame.TargetName;
                        node.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
                        node.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = m_BoughtStr;

                        // Recalculates which item is buyable next so the category badges are
                        // correct when the player returns.
                        BaseManagerBehaviour<StoreManager>.Instance.OnCheckNextBuyAbleMiniGame();

                        BaseManagerBehaviour<ThirdPartyManager>.Instance.AnalyticsStoreItemUnLock(currentMiniGame.Key);
                    }

                    else
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.UNCLICK);
                        // A failed purchase plays the UNCLICK sound and a rejection animation on
                        // the row's button, offset 150 units to the right.
                        BaseManagerBehaviour<UIManager>.Instance.OnUnClickButtonAnimation(null, node.GetChild(0).GetChild(5).GetComponent<Button>(), Vector2.right * 150.0f);
                    }
                };

                isHave = currentMiniGame.IsHave;

                node.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
                node.GetChild(0).GetChild(0).GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("miniGameCharacters_Dither_multiple", currentMiniGame.SpriteName);
                                                
                // A reused row may still hold an enemy preview under its icon from an earlier
                // enemy list, so it is hidden here.
                if (node.GetChild(0).GetChild(0).childCount > 0) node.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);

                if (isHave)
                {
                    node.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
                    node.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = m_BoughtStr;
                }

                else
                {
                    // Color.black * 0.5f gives (0, 0, 0, 0.5), a half-transparent dark tint for
                    // minigames that are not owned.
                    node.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.black * 0.5f;
                    node.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = "Get";
                }
            }
            
            else if(currentClass.GetType() == typeof(EnemyClass))
            {
                EnemyClass currentEnemy = (EnemyClass)(object)currentClass;

                descriptionString = m_EnemyDescription.Replace("{0}", currentEnemy.GrantXp.ToString());
                price = currentEnemy.Price;
                isHave = currentEnemy.IsHave;
                // Enemies that are not owned show "???" until bought, and the closure then writes
                // the real name into the row.
                nameString = isHave ? currentEnemy.Name : "???";

                if (!string.Equals(currentEnemy.Openlimitation.MiniGameKey, "none"))
                {
                    MiniGameClass previousMiniGameClass = MiniGameManager.MiniGames[currentEnemy.Openlimitation.MiniGameKey];
                    if (previousMiniGameClass.ClearCount < currentEnemy.Openlimitation.ClearCount)
                    {
                        isLocked = true;

                        string str = m_OpenLimitationStr.Replace("{0}", BaseManagerBehaviour<MiniGameManager>.Instance.GetGradeStr(previousMiniGameClass.GradeInt));
                        str = str.Replace("{1}", currentEnemy.Openlimitation.ClearCount.ToString());
                        conditionString = str.Replace("{2}", (currentEnemy.Openlimitation.ClearCount - previousMiniGameClass.ClearCount).ToString());
                    }
                }

                action = () =>
                {
                    // The same four purchase conditions as for minigames, with the previous entry
                    // looked up in EnemyManager.Enemies.
                    if (!currentEnemy.IsHave && EnemyManager.Enemies[preKey].IsHave && BaseManagerBehaviour<GameManager>.Instance.CurrentCoin >= currentEnemy.Price && !isLocked)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.STORE_BOUGHT);

                        currentEnemy.IsHave = true;
                        node.GetChild(0).GetChild(1).GetComponent<Text>().text = currentEnemy.Name;

                        BuyNode(nodeCount, currentEnemy.Price);

                        // Every Image under the icon, including those of the enemy preview, is
                        // whitened to remove the black silhouette.
                        foreach (Image image in node.GetChild(0).GetChild(0).GetComponentsInChildren<Image>())
                        {
                            image.color = Color.white;
                        }

                        node.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = m_BoughtStr;
                        BaseManagerBehaviour<StoreManager>.Instance.OnCheckNextBuyAbleEnemy();
                        
                        // Buying an enemy during the tutorial sets IsStoreEnded. That unlocks the
                        // minigame, enemy-count and extra-item buttons, shows the header, and
                        // draws the tutorial completion message.
                        if (!BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
                        {
                            BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded = true;
                            BaseManagerBehaviour<EnemyManager>.Instance.OnInitHomeEnemies();

                            BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.HEADER, true, 0.5f, 0.0f);

                            Instance.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("TutorialCompleteDescription"));
                        }

                        BaseManagerBehaviour<ThirdPartyManager>.Instance.AnalyticsStoreItemUnLock(currentEnemy.Key);
                    }

                    else
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.UNCLICK);
                        BaseManagerBehaviour<UIManager>.Instance.OnUnClickButtonAnimation(null, node.GetChild(0).GetChild(5).GetComponent<Button>(), Vector2.right * 150.0f);
                    }
                };

                isHave = currentEnemy.IsHave;

                GameObject enemy = null;

                // An earlier preview is destroyed rather than hidden, because a fresh prefab
                // instance is created for every enemy row on each rebuild.
                if (node.GetChild(0).GetChild(0).childCount > 0) Destroy(node.GetChild(0).GetChild(0).GetChild(0).gameObject);

                // The preview is spawned at the origin and parented with worldPositionStays false,
                // so it sits at its local origin under the icon at 0.8 scale.
                enemy = Instantiate(BaseManagerBehaviour<LoadManager>.Instance.GetPrefab(EnemyManager.Enemies[currentEnemy.Key].PrefabName), Vector3.zero, Quaternion.identity);
                enemy.transform.localScale = Vector3.one * 0.8f;
                // The Animator and EnemyController are disabled so the preview stays as a still
                // picture and runs no enemy behaviour.
                enemy.GetComponent<Animator>().enabled = false;
                enemy.transform.SetParent(node.GetChild(0).GetChild(0), false);

                enemy.GetComponent<EnemyController>().CurrentEnemyAnimation = EnemyManager.EnemyAnimation.NONE;
                enemy.GetComponent<EnemyController>().enabled = false;

                // The icon's own sprite Image is disabled, so only the prefab preview shows in
                // this slot.
                node.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;

                if (isHave)
                {
                    foreach (Image image in node.GetChild(0).GetChild(0).GetComponentsInChildren<Image>())
                    {
                        image.color = Color.white;
                    }
                    node.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = m_BoughtStr;
                }

                else
                {
                    foreach (Image image in node.GetChild(0).GetChild(0).GetComponentsInChildren<Image>())
                    {
                        // Enemies that are not owned are tinted solid black (alpha 1), a full
                        // silhouette, unlike the half-transparent tint used for minigames and
                        // enemy counts.
                        image.color = Color.black;
                    }
                    node.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = "Get";
                }
            }

            else if (currentClass.GetType() == typeof(EnemyBuilderClass))
            {
                EnemyBuilderClass currentEnemyBuilder = (EnemyBuilderClass)(object)currentClass;

                // Every enemy-count row shares the same localized label. Rows are told apart by
                // the count and initial speed in the description.
                nameString = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("enemyCountLabel");
                descriptionString = m_EnemyBuilderDescription.Replace("{0}", currentEnemyBuilder.Count.ToString());
                descriptionString = descriptionString.Replace("{1}", currentEnemyBuilder.InitSpeed.ToString());
                price = currentEnemyBuilder.Price;

                if (!string.Equals(currentEnemyBuilder.Openlimitation.MiniGameKey, "none"))
                {
                    MiniGameClass previousMiniGameClass = MiniGameManager.MiniGames[currentEnemyBuilder.Openlimitation.MiniGameKey];
                    if (previousMiniGameClass.ClearCount < currentEnemyBuilder.Openlimitation.ClearCount)
                    {
                        isLocked = true;

                        string str = m_OpenLimitationStr.Replace("{0}", BaseManagerBehaviour<MiniGameManager>.Instance.GetGradeStr(previousMiniGameClass.GradeInt));
                        str = str.Replace("{1}", currentEnemyBuilder.Openlimitation.ClearCount.ToString());
                        conditionString = str.Replace("{2}", (currentEnemyBuilder.Openlimitation.ClearCount - previousMiniGameClass.ClearCount).ToString());
                    }
                }

                action = () =>
                {
                    // The same purchase rules again, with the previous entry looked up in
                    // EnemyManager.EnemyBuilders.
                    if (!currentEnemyBuilder.IsHave && EnemyManager.EnemyBuilders[preKey].IsHave && BaseManagerBehaviour<GameManager>.Instance.CurrentCoin >= currentEnemyBuilder.Price && !isLocked)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.STORE_BOUGHT);

                        currentEnemyBuilder.IsHave = true;

                        BuyNode(nodeCount, currentEnemyBuilder.Price);

                        node.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
                        node.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = m_BoughtStr;
                        BaseManagerBehaviour<StoreManager>.Instance.OnCheckNextBuyAbleEnemyCount();

                        // Rebuilds the home screen's builder display so the new enemy count takes
                        // effect there.
                        BaseUIControllerBehaviour<HomeUIController>.Instance.OnInitHomeUIBuilder();

                        BaseManagerBehaviour<ThirdPartyManager>.Instance.AnalyticsStoreItemUnLock(currentEnemyBuilder.Key);
                    }

                    else
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.UNCLICK);
                        BaseManagerBehaviour<UIManager>.Instance.OnUnClickButtonAnimation(null, node.GetChild(0).GetChild(5).GetComponent<Button>(), Vector2.right * 150.0f);
                    }
                };

                // isHave is read only here for this branch. The button label comes from the shared
                // tail: Bought when owned, and otherwise Get or empty when locked.
                isHave = currentEnemyBuilder.IsHave;

                node.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
                node.GetChild(0).GetChild(0).GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle(currentEnemyBuilder.FileName);

                if (node.GetChild(0).GetChild(0).childCount > 0) node.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);

                if (isHave)
                {
                    node.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
                }

                else
                {
                    node.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.black * 0.5f;
                }
            }
            
            else if(currentClass.GetType() == typeof(ExItemClass))
            {
                // Extra items have no price and no purchase action. The list only passes owned
                // items here, so the tail always disables the button and the null action is never
                // wired.
                ExItemClass exItem = (ExItemClass)(object)currentClass;
                isHave = exItem.IsHave;
                rare = exItem.Rare;
                node.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
                node.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
                node.GetChild(0).GetChild(0).GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("ExItems_Dither_multiple", exItem.FileName);

                nameString = exItem.Name;

                // An item type outside these three leaves the description empty.
                if (exItem.Type == StoreManager.ExItemType.XP_UP_RATIO)
                {
                    descriptionString = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("ExImteXpUpRatioDescription").Replace("{0}", exItem.Value.ToString());
                }

                else if (exItem.Type == StoreManager.ExItemType.FEVER_ACTIVE_LIFE_TIME)
                {
                    descriptionString = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("ExImteFeverLifeTimeDescription").Replace("{0}", exItem.Value.ToString());
                }

                else if (exItem.Type == StoreManager.ExItemType.FEVER_LIFE_COUNT)
                {
                    descriptionString = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("ExImteFeverLifeCountDescription").Replace("{0}", exItem.Value.ToString());
                }

                if (node.GetChild(0).GetChild(0).childCount > 0) node.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
            }

            node.gameObject.SetActive(true);
            node.GetChild(0).GetChild(1).GetComponent<Text>().text = nameString;
            node.GetChild(0).GetChild(2).GetComponent<Text>().text = descriptionString;
            // The lock image on the buy button is visible only when an unlock requirement is
            // unmet.
            node.GetChild(0).GetChild(5).GetChild(1).GetComponent<Image>().enabled = isLocked;
            node.GetChild(0).GetChild(6).GetComponent<Text>().text = conditionString;

            // Rarity is shown with up to four star images. For example, rare 2 shows stars 0 and 1
            // white and clears stars 2 and 3, while rare 0 hides the whole group.
            node.GetChild(0).GetChild(7).gameObject.SetActive(0 < rare);
            if(0 < rare)
            {
                node.GetChild(0).GetChild(7).gameObject.SetActive(true);
                for (int i = 1; i <= 4; i++)
                {
                    node.GetChild(0).GetChild(7).GetChild(i - 1).GetComponent<Image>().color = (i <= rare) ? Color.white : Color.clear;
                }
            }

            // A price of 0, which always applies to extra items, empties the price text and hides
            // the coin icon.
            if (0 < price)
            {
                node.GetChild(0).GetChild(4).GetComponent<Text>().text = price.ToString();

                if (!node.GetChild(0).GetChild(3).GetComponent<Image>().enabled)
                {
                    node.GetChild(0).GetChild(3).GetComponent<Image>().enabled = true;
                }
            }

            else
            {
                node.GetChild(0).GetChild(4).GetComponent<Text>().text = string.Empty;

                if (node.GetChild(0).GetChild(3).GetComponent<Image>().enabled)
                {
                    node.GetChild(0).GetChild(3).GetComponent<Image>().enabled = false;
                }
            }

            // Owned rows lose the button image and interactivity, so the stale closure cannot be
            // triggered.
            if (isHave)
            {
                node.GetChild(0).GetChild(5).GetComponent<Button>().image.enabled = false;
                node.GetChild(0).GetChild(5).GetComponent<Button>().interactable = false;
                node.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = m_BoughtStr;
            }

            else
            {
                node.GetChild(0).GetChild(5).GetComponent<Button>().image.enabled = true;
                node.GetChild(0).GetChild(5).GetComponent<Button>().interactable = true;
                // Rows are reused between lists and visits, so old listeners must be removed, or a
                // click would also run closures for items shown earlier.
                node.GetChild(0).GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
                // The listener wraps action in a lambda, so the closure built above is the one
                // invoked on click.
                node.GetChild(0).GetChild(5).GetComponent<Button>().onClick.AddListener(() => { action(); });
                node.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = isLocked ? string.Empty : "Get";
            }

            // Newly cloned rows are attached here. worldPositionStays false keeps the template's
            // local layout.
            node.SetParent(ScrollNodeParentRT.transform, false);
            node.gameObject.SetActive(true);
        }

        /// <summary>
        /// Charges for a purchase and disables the buy button at child nodeCount, the same child
        /// InitNodes filled. The home coin text is shown first, then CurrentCoin is reduced.
        /// Callers check CurrentCoin &gt;= price beforehand.
        /// </summary>
        private void BuyNode(int nodeCount, int price)
        {
            BaseUIControllerBehaviour<HomeUIController>.Instance.AddHomeUICoinValueText(-price, 0.0f);
            BaseManagerBehaviour<GameManager>.Instance.CurrentCoin -= price;
            ScrollNodeParentRT.GetChild(nodeCount).GetChild(0).GetChild(5).GetComponent<Button>().image.enabled = false;
            ScrollNodeParentRT.GetChild(nodeCount).GetChild(0).GetChild(5).GetComponent<Button>().interactable = false;
        }

        /// <summary>
        /// Hides every row after the first matterNodeCount item rows. Row n is child n + 1, so the
        /// loop starts at matterNodeCount + 1 and child 0 is never touched. With 0, every item row
        /// including the template at child 1 is hidden.
        /// </summary>
        private void CleanUnMatterNode(int matterNodeCount)
        {
            for (int i = matterNodeCount + 1; i < ScrollNodeParentRT.childCount; i++)
            {
                ScrollNodeParentRT.GetChild(i).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Opens the minigame list only after the tutorial has ended. Before that, the rejection
        /// animation plays. Every click is ignored while IsClickEnable is false.
        /// </summary>
        public void OnClickMiniGame(Button button)
        {
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable)
            {
                if (BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
                {
                    BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() => BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.STORE_MINIGAME, UIManager.SwitchAnimationType.NONE), button);
                }

                else
                {
                    BaseManagerBehaviour<UIManager>.Instance.OnUnClickButtonAnimation(null, button, Vector2.right * 150.0f);
                }
            }
        }

        /// <summary>
        /// The enemy list is open from the start, because the tutorial requires buying an enemy.
        /// </summary>
        public void OnClickEnemy(Button button)
        {
            // The flash is stopped and the button tinted clear before the IsClickEnable check, so
            // a click during the tutorial ends the flash even if the switch is then ignored.
            if(BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.TUTORIAL_STORE)
            {
                UIAnimation.Stop();
                button.GetComponent<Image>().color = Color.clear;
            }

            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable)
            {
                BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() => BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.STORE_ENEMY, UIManager.SwitchAnimationType.NONE), button);
            }
        }

        public void OnClickEnemyCount(Button button)
        {
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable)
            {
                if (BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
                {
                    BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() => BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.STORE_ENEMY_COUNT, UIManager.SwitchAnimationType.NONE), button);
                }

                else
                {
                    BaseManagerBehaviour<UIManager>.Instance.OnUnClickButtonAnimation(null, button, Vector2.right * 150.0f);
                }
            }
        }

        /// <summary>
        /// Opens the extra-item list only after the tutorial store step has ended.
        /// </summary>
        public void OnClickExItem(Button button)
        {
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable)
            {
                if (BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
                {
                    BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() => BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.STORE_EX_ITEM, UIManager.SwitchAnimationType.NONE), button);
                }

                else
                {
                    BaseManagerBehaviour<UIManager>.Instance.OnUnClickButtonAnimation(null, button, Vector2.right * 150.0f);
                }
            }
        }

        /// <summary>
        /// The gacha costs 140 the first time and 1000 afterwards. It is rejected when coins are
        /// short or GetableExItemList is empty. On success, the callback marks the gacha as
        /// experienced, shows the price subtracted on the home coin text, and switches to GACHA
        /// with a fade.
        /// </summary>
        public void OnClickGacha(Button button)
        {
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable)
            {
                int gachaPrice = BaseManagerBehaviour<StoreManager>.Instance.IsGachaExperienced ? 1000 : 140;
                if (gachaPrice <= BaseManagerBehaviour<GameManager>.Instance.CurrentCoin && 0 < BaseManagerBehaviour<StoreManager>.Instance.GetableExItemList.Count)
                {
                    BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                    {                        
                        BaseManagerBehaviour<StoreManager>.Instance.IsGachaExperienced = true;
                        BaseUIControllerBehaviour<HomeUIController>.Instance.AddHomeUICoinValueText(-gachaPrice, 0.0f);
                        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.GACHA, UIManager.SwitchAnimationType.FADE);
                        BaseManagerBehaviour<ThirdPartyManager>.Instance.AnalyticsGacha();
                    }, button);
                }

                else
                {
                    BaseManagerBehaviour<UIManager>.Instance.OnUnClickButtonAnimation(null, button, Vector2.right * 150.0f);
                }
            }            
        }

        /// <summary>
        /// Animates a Vector2 offset over 0.5 seconds with easeInBack. On the category screen it
        /// runs from Vector2.left (-1, 0) to zero, sliding the panel in from one parent width left.
        /// On a list it runs from zero to (-1, 0). Update and completion are delivered by iTween
        /// calling methods by name on Instance's GameObject, so renaming ITweenSelectSlideUpdate or
        /// ITweenSelectSlideComplete stops those calls.
        /// </summary>
        void ITweenSlide()
        {
            Hashtable hashTable = new Hashtable();
            if(BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.STORE)
            {
                hashTable.Add("from", Vector2.left);
                hashTable.Add("to", Vector2.zero);
            }

            else
            {
                hashTable.Add("from", Vector2.zero);
                hashTable.Add("to", Vector2.left);
            }

            hashTable.Add("time", 0.5f);
            hashTable.Add("easetype", iTween.EaseType.easeInBack);
            hashTable.Add("onupdate", "ITweenSelectSlideUpdate");
            hashTable.Add("onupdatetarget", Instance.gameObject);
            hashTable.Add("oncomplete", "ITweenSelectSlideComplete");
            hashTable.Add("oncompletetarget", Instance.gameObject);

            iTween.ValueTo(SlideParentRectTransform.gameObject, hashTable);
        }

        /// <summary>
        /// Applies each tween value to both anchors so the panel keeps its size. For example, with
        /// snapshot anchors (0,0) to (1,1) and value (-0.5, 0), they become (-0.5,0) to (0.5,1).
        /// </summary>
        void ITweenSelectSlideUpdate(Vector2 value)
        {
            Instance.SlideParentRectTransform.anchorMin = m_BaseSlideParentAnchors.Min + value;
            Instance.SlideParentRectTransform.anchorMax = m_BaseSlideParentAnchors.Max + value;
        }

        /// <summary>
        /// Shared finish for slides and for switch-ended callbacks. It re-enables clicks, chooses
        /// which text box is the typewriter target for the current event, and starts that event's
        /// description. An event not listed here starts no text, but the game master is still set
        /// to TALKING.
        /// </summary>
        void ITweenSelectSlideComplete()
        {
            BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;

            switch(BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent)
            {
                case GameEvent.STORE:
                    StoreDetailDescriptionText.text = string.Empty;
                    DrowText = StoreDescriptionText;
                    base.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("StoreDescription"));
                    break;
                case GameEvent.STORE_MINIGAME:
                    StoreDescriptionText.text = string.Empty;
                    DrowText = StoreDetailDescriptionText;
                    base.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("StoreMiniGameDescription"));
                    break;
                case GameEvent.STORE_ENEMY:
                    StoreDescriptionText.text = string.Empty;
                    DrowText = StoreDetailDescriptionText;
                    base.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("StoreEnemyDescription"));
                    break;
                case GameEvent.STORE_ENEMY_COUNT:
                    StoreDescriptionText.text = string.Empty;
                    DrowText = StoreDetailDescriptionText;
                    base.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("StoreEnemyCountDescription"));
                    break;
                case GameEvent.STORE_EX_ITEM:
                    StoreDescriptionText.text = string.Empty;
                    DrowText = StoreDetailDescriptionText;
                    base.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("StoreExItemDescription"));
                    break;
            }

            // TALKING stays in effect until OnDrowTextComplete sets QUIET.
            BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.TALKING;
        }
    }
}
