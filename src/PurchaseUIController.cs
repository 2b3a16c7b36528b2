/*
 * Builds the coin shop list from the Soomla currency packs and reacts to Soomla store events. Each
 * pack gets a node cloned from one of two template children, and on later calls the nodes are
 * reused, with one-time packs that were already bought hidden. A button tap shows a busy
 * indicator, disables clicks and calls StoreInventory.BuyItem. The purchase, cancel,
 * balance-change and error handlers all end in onMarcketPurchaseFinishLastCall, which stops the
 * indicator, re-enables clicks and rebuilds the list. The game master character is shown unless
 * OnClickGM has set IsAddCoinHideCommanded.
 */
using UnityEngine;
using UnityEngine.UI;

using Soomla;
using Soomla.Store;

using System;
using System.Collections.Generic;


namespace Solleren
{
    /// <summary>
    /// 購入 UI／コントローラ
    /// </summary>
    public class PurchaseUIController : BaseUIControllerBehaviour<PurchaseUIController>
    {
        [SerializeField] private Animation UIAnimaiton;
        [SerializeField] private Transform NodeParent;
        /// <summary>
        /// Container that the game master is moved into while this screen is open.
        /// </summary>
        [SerializeField] private RectTransform GMParentRT;

        /// <summary>
        /// Templates taken from NodeParent's first two children: index 0 for regular packs, index 1
        /// for one-time (beginner) packs.
        /// </summary>
        private Transform m_BaseNode;
        private Transform m_BeginnerBaseNode;

        /// <summary>
        /// Number of template children in front of the pack nodes; every pack node's child index is
        /// offset by this.
        /// </summary>
        private const int BASE_NODE_COUNT = 2;


        #region Unity Stock Methods
        /* ////////////////////////////////////////////////////////////////////////////////// */
        /*    
         * Unity Stock Methods
         * 
         * */
        protected override void Awake()
        {
            base.Awake();


            // Depends on hierarchy order: the templates must stay the first two children of
            // NodeParent.
            PurchaseUIController.Instance.m_BaseNode = NodeParent.GetChild(0);
            PurchaseUIController.Instance.m_BeginnerBaseNode = NodeParent.GetChild(1);
        }
        private void Start()
        {
            // These subscriptions are made once in Start; the handlers close the indicator that
            // the buy button opened.
            StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
            StoreEvents.OnMarketPurchase += onMarketPurchase;
            StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;

            StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
            
            StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
            

            // Templates stay inactive and are only used as sources for Instantiate.
            PurchaseUIController.Instance.m_BaseNode.gameObject.SetActive(false);
            PurchaseUIController.Instance.m_BeginnerBaseNode.gameObject.SetActive(false);
        }
        #endregion


        #region Original Methods
        /* ////////////////////////////////////////////////////////////////////////////////// */
        /*    基本処理
         * 
         * */
        public void OnInit()
        {
            // OnInit sets up music, the header and the game master, then builds the pack nodes.
            SoundManager.Instance.OnPlay(SoundManager.MusicType.PURCHASE);

            CommonUIController.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.HEADER, false, 0.5f, 0.0f, null);


            // After OnClickGM has set IsAddCoinHideCommanded, the game master is neither shown nor
            // moved.
            this.GMParentRT.gameObject.SetActive(!UtilityManager.Instance.IsAddCoinHideCommanded);
            if(!UtilityManager.Instance.IsAddCoinHideCommanded)
            {
                // Anchors the container at the top-left corner (Vector2.up is (0,1)) and offsets
                // it 100 units on each axis.
                this.GMParentRT.anchoredPosition = Vector2.one * 100.0f;
                this.GMParentRT.anchorMin = Vector2.up;
                this.GMParentRT.anchorMax = Vector2.up;

                // Centers the game master inside the container at 430 units square, with its scale
                // at (-0.6, 0.6, 0.6), so it is mirrored horizontally at 60% size.
                UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet("anchoredPosition", Vector2.zero,
                                                                                                       "sizeDelta", Vector2.one * 430.0f,
                                                                                                       "anchorMax", Vector2.one * 0.5f,
                																					   "anchorMin", Vector2.one * 0.5f,
                                                                                                       "pivot", Vector2.one * 0.5f,
                                                                                                       "localScale", new Vector3(-1.0f, 1.0f, 1.0f) * 0.6f,
                                                                                                       "parent", PurchaseUIController.Instance.GMParentRT.transform);
            }

            // Clicks are enabled and the fall animation plays only after the screen switch has
            // ended.
            UIManager.Instance.OnSwitchUIEndedCallback(() =>
            {
                UIManager.Instance.IsClickEnable = true;

                if(!UtilityManager.Instance.IsAddCoinHideCommanded)
                {
                    PurchaseUIController.Instance.UIAnimaiton.Play("Purchase@GMFall");
                    UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.COIN_APPLY;
                }
            });
            UIManager.Instance.IsSwitchUICompleted = true;


            PurchaseUIController.Instance.InitNodes();
        }


        private void InitNodes()
        {
            // Nodes count as built when the children past the templates equal the pack count. For
            // example, with 5 packs the first call sees 2 - 2 = 0 ≠ 5 and creates 5 nodes, and a
            // later call sees 7 - 2 = 5 and reuses them.
            bool isCached = NodeParent.childCount - BASE_NODE_COUNT == PurchaseManager.Instance.PurchaseAssets.GetCurrencyPacks().Length;


            for(int i = 0; i < PurchaseManager.Instance.PurchaseAssets.GetCurrencyPacks().Length; i++)
            {
                VirtualCurrencyPack _tmpPack = PurchaseManager.Instance.PurchaseAssets.GetCurrencyPacks()[i];
                Transform _tmpNode = null;


                if(isCached)
                {
                    // Reuse depends on each pack's ChildNumber matching its position in
                    // GetCurrencyPacks, since the nodes were appended in that order.
                    _tmpNode = PurchaseUIController.Instance.NodeParent.GetChild(_tmpPack.ChildNumber + BASE_NODE_COUNT);
                }
                else
                {
                    // One-time packs are cloned from the beginner template, and all other packs
                    // from the regular one.
                    _tmpNode = _tmpPack.IsOnce ? UnityEngine.Object.Instantiate(PurchaseUIController.Instance.m_BeginnerBaseNode) : UnityEngine.Object.Instantiate(PurchaseUIController.Instance.m_BaseNode);
                }


                // Already-bought one-time packs still get a node, parented but inactive, so the
                // child count stays equal to the pack count and the next call detects the cache.
                if(PurchaseManager.Instance.IsPurchasedOnceItem(_tmpPack))
                {
                    _tmpNode.gameObject.name = "BaseNode";
                    _tmpNode.gameObject.SetActive(false);
                    _tmpNode.SetParent(NodeParent, false);
                }
                else
                {
                    if(isCached)
                    {
                        // Reused nodes for packs that can still be bought already have their
                        // labels and listener, so they are left untouched.
                        continue;
                    }


                    // The amount label is the pack's coin amount followed by the localized coin
                    // word; the fever label stays empty when FeverCount is 0.
                    _tmpNode.GetChild(1).GetComponent<Text>().text = _tmpPack.CurrencyAmount + LoadManager.Instance.OnLocalizeText(" ", "Coin");
                    _tmpNode.GetChild(2).GetComponent<Text>().text = _tmpPack.FeverCount > 0 ? LoadManager.Instance.OnLocalizeText("(", "+", "Fever", " ") + _tmpPack.FeverCount + LoadManager.Instance.OnLocalizeText("Time", ")") : string.Empty;

                    
                    Button _tmpButton = _tmpNode.GetChild(3).GetComponent<Button>();
                    // Clears runtime listeners on the fresh clone before wiring this pack; the
                    // closure captures the loop-local pack and button, so each button buys its own
                    // pack.
                    _tmpButton.onClick.RemoveAllListeners();
                	_tmpButton.interactable = true;
                    _tmpButton.onClick.AddListener(delegate
                    {
                        if(UIManager.Instance.IsClickEnable)
                        {
                            UIManager.Instance.OnClickButtonAnimation(() =>
                            {
                                UtilityManager.Instance.OnIndicatorStart(false);
                                // The indicator started here is stopped by
                                // onMarcketPurchaseFinishLastCall when any store outcome arrives.
                                StoreInventory.BuyItem(_tmpPack.ItemId);
                            }, _tmpButton, 1.5f, 0.2f);
						}
                    });


                    // The price label requires each pack to be a PurchaseWithMarket pack, whose
                    // market price string it shows.
                    var purchaseTypeMarket = _tmpPack.PurchaseType as PurchaseWithMarket;
                    _tmpNode.GetChild(3).GetChild(0).GetComponent<Text>().text = purchaseTypeMarket.MarketItem.MarketPriceAndCurrency;


                    _tmpNode.gameObject.name = "BaseNode";
                    _tmpNode.gameObject.SetActive(true);
                    // SetParent with false keeps the template's local layout rather than its world
                    // position.
                    _tmpNode.SetParent(PurchaseUIController.Instance.NodeParent, false);
                }
            }
        }


        public void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
        {

            Debug.Log("---- onMarketPurchaseStarted ----");
            Debug.Log("ID:" + pvi.ID);
            Debug.Log("ItemId:" + pvi.ItemId);
            Debug.Log("------------------------------------");
        }


        public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
        {
            Debug.Log("---- onMarketPurchase ----");
            Debug.Log("ID:" + pvi.ID);
            Debug.Log("ItemId:" + pvi.ItemId);
            Debug.Log("------------------------------------");

            var tmpPacks = PurchaseManager.Instance.PurchaseAssets.GetCurrencyPacks();
            foreach(var tmpPack in tmpPacks)
            {
                // The purchased item is matched by comparing each pack's ID with the event's
                // ItemId, and the matching pack grants coins and any fever lives.
                if(tmpPack.ID == pvi.ItemId)
                {
                    HomeUIController.Instance.AddHomeUICoinValueText(tmpPack.CurrencyAmount, 0.0f, 0.0f);
                    
                    if(tmpPack.FeverCount > 0)
                    {
                        FeverManager.Instance.LifeCount += tmpPack.FeverCount;
                    }


                    // Marking a one-time pack as bought makes the rebuild below hide its node.
                    if(tmpPack.IsOnce)
                    {
                        PurchaseManager.Instance.SetPurchasedOnceItem(tmpPack);
                    }

                    ThirdPartyManager.Instance.AnalyticsPurchased(pvi.ItemId);
                }
            }

            // The rebuild runs whether or not a pack matched.
            PurchaseUIController.Instance.onMarcketPurchaseFinishLastCall();
        }

        public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
        {
            Debug.Log("---- onMarketPurchaseCancelled ----");
            Debug.Log("ID:" + pvi.ID);
            Debug.Log("ItemId:" + pvi.ItemId);
            Debug.Log("------------------------------------");

            PurchaseUIController.Instance.onMarcketPurchaseFinishLastCall();
        }


        /// <summary>
        /// The balance change also ends in the finish step, so the indicator and click lock are
        /// cleared through this path as well.
        /// </summary>
        public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
        {
            Debug.Log("---- onCurrencyBalanceChanged ----");
            Debug.Log("ItemId:" + virtualCurrency.ItemId);
            Debug.Log("balance:" + balance);
            Debug.Log("amountAdded:" + amountAdded);
            Debug.Log("------------------------------------");
            
            PurchaseUIController.Instance.onMarcketPurchaseFinishLastCall();
        }

        public void onUnexpectedStoreError(int errorCode)
        {
            Debug.Log ("---- onUnexpectedStoreError ----");
            Debug.Log ("errorCode:" + errorCode);
            Debug.Log("------------------------------------");
            
            PurchaseUIController.Instance.onMarcketPurchaseFinishLastCall();

            // After closing the busy state, a one-button dialog tells the user the communication
            // failed and the purchase was cancelled; its callback does nothing further.
            DialogManager.Instance.SetLabel("OK", "OK", "OK");
            DialogManager.Instance.ShowSubmitDialog("通信に失敗しました。\n購入処理はキャンセルされました。",
                                                    (result) => 
                                                    {
                                                    });
		}


        /// <summary>
        /// This is the common end of every store outcome, and it refreshes the node list so it
        /// matches the current purchase records.
        /// </summary>
        private void onMarcketPurchaseFinishLastCall()
        {
            UtilityManager.Instance.OnIndicatorStop();
            UIManager.Instance.IsClickEnable = true;
            PurchaseUIController.Instance.InitNodes();
        }


        /// <summary>
        /// Tapping the game master adds 200 coins to the home coin display and sets
        /// IsAddCoinHideCommanded, so later OnInit calls keep the game master hidden and skip its
        /// fall animation.
        /// </summary>
        public void OnClickGM()
        {
            PurchaseUIController.Instance.UIAnimaiton.Stop();


            HomeUIController.Instance.AddHomeUICoinValueText(200, 0.0f, 0.0f);


            UtilityManager.Instance.IsAddCoinHideCommanded = true;
            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.QUIET;
            this.GMParentRT.gameObject.SetActive(false);
        }
        #endregion
    }
}
