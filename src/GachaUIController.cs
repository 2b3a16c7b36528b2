/*
 * Runs the gacha reward sequence. OnInit first draws a random ex item and applies its effect, then
 * sets the UFO, light and game-master layout, and builds the result panel's sprite, description
 * and rarity stars. A tap listener is added that leaves for STORE_EX_ITEM. Once the screen switch
 * ends, music and the UFO animation start. OnAnimationUFOInComplete then drops the sparkle
 * particles for 5 s, and ITweenLightKiraRTComplete fires the explosion and, 0.5 s later, swaps the
 * UFO for the result panel and shows the tap prompt. OnCleanUp removes the cloned stars and stops
 * the result particles before leaving.
 */
using UnityEngine;
using UnityEngine.UI;
using Solleren_Json;

namespace Solleren
{
    /// <summary>
    /// ガチャ演出時のUI用クラス.
    /// </summary>
    public class GachaUIController : BaseUIControllerBehaviour<GachaUIController>
    {
        /// <summary>
        /// UI用コンポーネント,各種UIのアニメーション用Animationコンポーネント.
        /// </summary>
        [Header("Gacha")]
        [SerializeField]
        private Animation UIAnimation;
        /// <summary>
        /// UI用コンポーネント,来た時のパーティクルシステムコンポーネント.
        /// </summary>
        [SerializeField]
        private ParticleSystem LightKira2PS;
        /// <summary>
        /// UI用コンポーネント,来た時の爆発エフェクトのパーティクルシステムコンポーネント.
        /// </summary>
        [SerializeField]
        private ParticleSystem ScreenBombPS;
        /// <summary>
        /// UI用コンポーネント,UFOが落ちてくる時に動くコンテンツのRect Transformコンポーネント.
        /// </summary>
        [SerializeField]
        private RectTransform UFOContentsRT;
        /// <summary>
        /// 参照コンポーネント,ガチャ結果を表示する親ゲームオブジェクトのTransformコンポーネント.
        /// </summary>
        [SerializeField]
        private Transform GachaResultParent;
        /// <summary>
        /// 参照コンポーネント,ガーディアンの親ゲームオブジェクトのTransformコンポーネント.
        /// </summary>
        [SerializeField]
        private Transform GameMasterParent;
        /// <summary>
        /// UI用コンポーネント,光のTransformコンポーネント.
        /// </summary>
        [SerializeField]
        private Transform LightTF;
        /// <summary>
        /// UI用コンポーネント,来た時のパーティクルシステムのRect Transformコンポーネント.
        /// </summary>
        private RectTransform m_LightKira2RT;

        #region Gacha Result
        /// <summary>
        /// UI用コンポーネント,レアリティーを獲得獲得したことをわからせるためのスクロールする星の親Transoform.
        /// </summary>
        [Header("Gacha Result")]
        [SerializeField]
        private Transform ScrollStarParent;
        /// <summary>
        /// UI用コンポーネント,レアリティーを獲得獲得したことをわからせるためのスクロールする星.
        /// </summary>
        [SerializeField]
        private Transform BaseStarNode;
        /// <summary>
        /// UI用コンポーネント,道具を獲得したことを祝う時のパーティクルシステムコンポーネント.
        /// </summary>
        [SerializeField]
        private ParticleSystem ResultLightKira2PS;
        /// <summary>
        /// UI用コンポーネント,道具を獲得したことを祝う時のパーティクルシステムコンポーネント.
        /// </summary>
        [SerializeField]
        private ParticleSystem ResultWavePS;
        /// <summary>
        /// UI用コンポーネント,道具のサムネイル画像のImageコンポーネント.
        /// </summary>
        [SerializeField]
        private Image ExItemThumbanil;
        /// <summary>
        /// UI用コンポーネント,道具の説明用テキストのTextコンポーネント.
        /// </summary>
        [SerializeField]
        private Text ExItemDescriptionText;
        /// <summary>
        /// 獲得した道具のクラスデータ.
        /// </summary>
        private ExItemClass m_SelectedExItem;
        #endregion

        /// <summary>
        /// 初期化メソッド.
        /// </summary>
        public void OnInit()
        {
            // This must run first, because the sprite, description and star count below all read
            // m_SelectedExItem.
            BaseUIControllerBehaviour<GachaUIController>.Instance.SelectExItem();

            // The sparkle is parented to the UFO contents so it moves with them. It is anchored at
            // (0.5, 0.3) with a 100×100 size.
            BaseUIControllerBehaviour<GachaUIController>.Instance.m_LightKira2RT = (RectTransform)LightKira2PS.transform;
            BaseUIControllerBehaviour<GachaUIController>.Instance.m_LightKira2RT.SetParent(UFOContentsRT.transform, false);
            BaseUIControllerBehaviour<GachaUIController>.Instance.m_LightKira2RT.anchorMin = new Vector2(0.5f, 0.3f);
            BaseUIControllerBehaviour<GachaUIController>.Instance.m_LightKira2RT.anchorMax = new Vector2(0.5f, 0.3f);
            BaseUIControllerBehaviour<GachaUIController>.Instance.m_LightKira2RT.anchoredPosition3D = Vector3.zero;
            BaseUIControllerBehaviour<GachaUIController>.Instance.m_LightKira2RT.sizeDelta = Vector2.one * 100;
            // Anchors are fractions of the parent rect, so x 1.3 puts the UFO contents 30% past
            // the parent's right edge, near the top (0.95). They are shown at 0.6 scale.
            BaseUIControllerBehaviour<GachaUIController>.Instance.UFOContentsRT.anchorMin = new Vector2(1.3f, 0.95f);
            BaseUIControllerBehaviour<GachaUIController>.Instance.UFOContentsRT.anchorMax = new Vector2(1.3f, 0.95f);
            BaseUIControllerBehaviour<GachaUIController>.Instance.UFOContentsRT.anchoredPosition3D = Vector3.zero;
            BaseUIControllerBehaviour<GachaUIController>.Instance.UFOContentsRT.localScale = Vector3.one * 0.6f;
            // The light starts at zero scale, so it is invisible at first.
            BaseUIControllerBehaviour<GachaUIController>.Instance.LightTF.localScale = Vector3.zero;
            BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.HEADER, false);

            BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = false;
            // After the switch ends, music is silenced for 1 s. Then the evolution music and the
            // UFO animation start together.
            BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
            {
                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.NONE);
                BaseManagerBehaviour<UtilityManager>.Instance.OnInvoke(() =>
                {
                    BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.EVOLUTION);
                    UIAnimation.Play("GachaUI@UFOIn");
                }, 1);
            });
            BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;

            // The layout is passed as alternating property-name and value entries, ending with the
            // parent transform.
            BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(
                new object[] {
                    "anchoredPosition", Vector2.zero,
                    "sizeDelta", Vector2.one * 430,
                    "anchorMax", Vector2.one * 0.5f,
                    "anchorMin", Vector2.one * 0.5f,
                    "pivot", new Vector2(0.5f, 0.05f),
                    "localScale", Vector3.one * 1,
                    "parent", BaseUIControllerBehaviour<GachaUIController>.Instance.GameMasterParent
                }
                );

            // The UFO is visible and the result hidden at the start. ITweenLightKiraRTComplete
            // swaps the two.
            BaseUIControllerBehaviour<GachaUIController>.Instance.UFOContentsRT.gameObject.SetActive(true);
            BaseUIControllerBehaviour<GachaUIController>.Instance.GachaResultParent.gameObject.SetActive(false);
            BaseUIControllerBehaviour<GachaUIController>.Instance.ExItemThumbanil.sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("ExItems_Dither_multiple", m_SelectedExItem.FileName, true);
            // Naming the template "BaseNode" lets OnCleanUp tell it apart from the clones, whose
            // names differ.
            BaseUIControllerBehaviour<GachaUIController>.Instance.BaseStarNode.name = "BaseNode";

            var exItemDescriptionText = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("【", "{}", "】", "\n", "Effect", ":", "{}");
            // "{0}" becomes the item name. "{1}" becomes a per-type effect text whose own "{0}" is
            // the item's Value; a Value of 10 puts "10" into that text. Other types leave "{1}" in
            // place.
            exItemDescriptionText = exItemDescriptionText.Replace("{0}", m_SelectedExItem.Name);
            if (m_SelectedExItem.Type == StoreManager.ExItemType.XP_UP_RATIO)
            {
                exItemDescriptionText = exItemDescriptionText.Replace("{1}", BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("ExImteXpUpRatioDescription").Replace("{0}", m_SelectedExItem.Value.ToString()));
            }
            else if (m_SelectedExItem.Type == StoreManager.ExItemType.FEVER_ACTIVE_LIFE_TIME)
            {
                exItemDescriptionText = exItemDescriptionText.Replace("{1}", BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("ExImteFeverLifeTimeDescription").Replace("{0}", m_SelectedExItem.Value.ToString()));
            }
            else if (m_SelectedExItem.Type == StoreManager.ExItemType.FEVER_LIFE_COUNT)
            {
                exItemDescriptionText = exItemDescriptionText.Replace("{1}", BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("ExImteFeverLifeCountDescription").Replace("{0}", m_SelectedExItem.Value.ToString()));
            }
            BaseUIControllerBehaviour<GachaUIController>.Instance.ExItemDescriptionText.text = exItemDescriptionText;

            // Stars are only added, up to Rare children in total. For example, 1 child and Rare 3
            // give 2 clones. If there are already Rare or more children, nothing changes here.
            if (ScrollStarParent.childCount < BaseUIControllerBehaviour<GachaUIController>.Instance.m_SelectedExItem.Rare)
            {
                var createStarObject = BaseUIControllerBehaviour<GachaUIController>.Instance.m_SelectedExItem.Rare - ScrollStarParent.childCount;
                for (var i = 0; i < createStarObject; i++)
                {
                    // Unity appends "(Clone)" to an instantiated object's name, so these clones do
                    // not match "BaseNode" and are removed by OnCleanUp.
                    var circleStarGO = Instantiate(BaseUIControllerBehaviour<GachaUIController>.Instance.BaseStarNode.gameObject);
                    circleStarGO.transform.SetParent(BaseUIControllerBehaviour<GachaUIController>.Instance.ScrollStarParent, false);
                }
            }

            // A tap hides the prompt over 0.5 s. Only after that does it turn clicks off and fade
            // to STORE_EX_ITEM.
            BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapButton.onClick.AddListener(() =>
            {
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, true, 0.5f, () =>
                {
                    BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = false;
                    BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.STORE_EX_ITEM, UIManager.SwitchAnimationType.FADE);
                });
            });
        }

        /// <summary>
        /// ゲットできる道具の中からランダマイズして1つ選ぶ.
        /// </summary>
        private void SelectExItem()
        {
            // The int Random.Range excludes its upper bound, so the index is 0..Count-1. The list
            // needs at least one entry.
            var randomId = Random.Range(0, BaseManagerBehaviour<StoreManager>.Instance.GetableExItemList.Count);
            var key = ((ExItemClass)BaseManagerBehaviour<StoreManager>.Instance.GetableExItemList[randomId]).Key;
            var exItem = StoreManager.ExItems[key];
            exItem.IsHave = true;
            // The effect is added at once, before any animation runs. Types other than these three
            // change no stat.
            switch (exItem.Type)
            {
                case StoreManager.ExItemType.XP_UP_RATIO:
                    BaseManagerBehaviour<GameManager>.Instance.CurrentXpUpRatio += exItem.Value;
                    break;
                case StoreManager.ExItemType.FEVER_ACTIVE_LIFE_TIME:
                    BaseManagerBehaviour<FeverManager>.Instance.FeverActiveTime += exItem.Value;
                    break;
                case StoreManager.ExItemType.FEVER_LIFE_COUNT:
                    BaseManagerBehaviour<FeverManager>.Instance.FeverBaseLifeCount += exItem.Value;
                    break;
            }
            BaseUIControllerBehaviour<GachaUIController>.Instance.m_SelectedExItem = exItem;
        }

        /// <summary>
        /// UIアニメーション終了時用UI用アニメーションイベント.
        /// </summary>
        private void OnAnimationUFOInComplete()
        {
            // The sparkle leaves the UFO contents for this controller's transform and keeps its
            // local values. Its anchors stay at (0.5, 0.3) from OnInit, so the tweened y is
            // measured from that anchor point.
            BaseUIControllerBehaviour<GachaUIController>.Instance.LightKira2PS.transform.SetParent(transform, false);
            BaseUIControllerBehaviour<GachaUIController>.Instance.LightKira2PS.Play();
            // Over 5 s the sparkle falls linearly from y 1022 to y 200. ITweenLightKiraRTUpdate
            // applies each value to m_LightKira2RT.
            iTween.ValueTo(BaseUIControllerBehaviour<GachaUIController>.Instance.LightKira2PS.gameObject,
                iTween.Hash("from", Vector2.up * 1022,
                                "to", Vector2.up * 200,
                                "time", 5,
                                "easetype", iTween.EaseType.linear,
                                "onupdate", "ITweenLightKiraRTUpdate",
                                "onupdatetarget", BaseUIControllerBehaviour<GachaUIController>.Instance.gameObject,
                                "oncomplete", "ITweenLightKiraRTComplete",
                                "oncompletetarget", BaseUIControllerBehaviour<GachaUIController>.Instance.gameObject));

            // The field quake runs during the fall and is stopped 0.5 s after the explosion.
            BaseUIControllerBehaviour<HomeUIController>.Instance.OnPlayUIAnimation(HomeUIController.HomeUIAnimationType.FEELD_QUAKE);
        }

        /// <summary>
        /// ITweenのMethod(ITweenLightKiraRTUpdate),来た報酬表示までのパーティクルと共にゆっくりと落ちてくる. ガチャに関する演出.
        /// </summary>
        private void ITweenLightKiraRTUpdate(Vector2 anchoredPosition)
        {
            BaseUIControllerBehaviour<GachaUIController>.Instance.m_LightKira2RT.anchoredPosition = anchoredPosition;
        }

        /// <summary>  
        /// ITweenのOnComplete(ITweenLightKiraRTComplete), 来た報酬表示時の爆発とともにガチャ結果を表示する.
        /// </summary>
        private void ITweenLightKiraRTComplete()
        {
            BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.EVOLUTION_BOMB);
            BaseUIControllerBehaviour<GachaUIController>.Instance.ScreenBombPS.Play();

            // The result appears 0.5 s after the explosion starts, which gives the burst time to
            // cover the swap.
            BaseManagerBehaviour<UtilityManager>.Instance.OnInvoke(() =>
            {
                BaseUIControllerBehaviour<HomeUIController>.Instance.OnStopUIAnimation(HomeUIController.HomeUIAnimationType.FEELD_QUAKE);
                BaseUIControllerBehaviour<GachaUIController>.Instance.LightKira2PS.Stop();
                BaseUIControllerBehaviour<GachaUIController>.Instance.UFOContentsRT.gameObject.SetActive(false);
                BaseUIControllerBehaviour<GachaUIController>.Instance.GachaResultParent.gameObject.SetActive(true);
                ResultLightKira2PS.Play();
                ResultWavePS.Play();

                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.NEW_CHARACTER);

                BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapText.text = "Tap!!";
                // The tap prompt text is a fixed literal, not localized text like the other UI
                // strings.
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, true, 0.5f, 1);
            }, 0.5f);
        }

        /// <summary>
        /// ストアの道具取得ホーム画面に遷移する時の,獲得した道具のレアリティーの星を減らしている時用メソッド.
        /// </summary>
        public void OnCleanUp()
        {
            // Destroy takes effect at the end of the frame, so removing children during this loop
            // does not disturb it. Only the "BaseNode" template survives.
            foreach (Transform rareStar in BaseUIControllerBehaviour<GachaUIController>.Instance.ScrollStarParent)
            {
                if (rareStar.gameObject.name != "BaseNode")
                {
                    Destroy(rareStar.gameObject);
                }
            }

            // These two particle systems are started in ITweenLightKiraRTComplete and are stopped
            // here.
            ResultLightKira2PS.Stop();
            ResultWavePS.Stop();
        }
    }
}
