/*
 * Controls the fever screen. OnInit resets the cat, girl and title images to fixed start
 * positions, hides the cats, and plays the fade-in animation. The other public methods are short
 * hooks. The one run after the fade-in starts the fever in FeverManager, two play character and
 * cat sound effects, and one forces the fever decoration on the home screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Solleren_Json;

namespace Solleren
{
    /// <summary>
    /// フィーバー中のUI用クラス.
    /// </summary>
    public class FeverUIController : BaseUIControllerBehaviour<FeverUIController>
    {
        /// <summary>
        /// パーティクルの位置の列挙型.
        /// </summary>
        public enum ParticleType
        {
            /// <summary>
            /// パーティクルの位置,回転ギミック.
            /// </summary>
            ROTATION,
            /// <summary>
            /// パーティクルの位置,画面中央のギミック.
            /// </summary>
            CENTER
        }

        #region Inspector
        /// <summary>
        /// UI用コンポーネント,各種UIアニメーション用Animationコンポーネント.
        /// </summary>
        [SerializeField]
        private Animation UIAnimation;
        /// <summary>
        /// UI用コンポーネント,フィーバー中のペロリナ画像のImageコンポーネント.
        /// </summary>
        [SerializeField]
        private Image FeverGirlImage;
        /// <summary>
        /// UI用コンポーネント,フィーバー中のタイトルのS.E.N.Kが転がっている画像のImageコンポーネント.
        /// </summary>
        [SerializeField]
        private Image TitleImage;
        /// <summary>
        /// UI用コンポーネント,フィーバー中の猫たちのImageコンポーネントの配列.
        /// </summary>
        [SerializeField]
        private Image[] CatsImages;
        #endregion

        /// <summary>
        /// 初期化メソッド.
        /// </summary>
        public void OnInit()
        {
            foreach (var catImage in CatsImages)
            {
                // Each cat is placed 1000 units down and disabled on every init. A repeated fever
                // therefore starts from the same layout.
                catImage.rectTransform.anchoredPosition = Vector2.down * 1000;
                catImage.enabled = false;
            }

            // The girl and title start 1242 units to the left and right of their anchors before
            // the fade-in plays.
            FeverGirlImage.rectTransform.anchoredPosition = Vector2.left * 1242;
            TitleImage.rectTransform.anchoredPosition = Vector2.right * 1242;
            UIAnimation.Play("FeverUI@FadeIn");
        }

        /// <summary>
        /// フィーバーの最中のホーム背景を設定.
        /// </summary>
        public void OnSetHomeUIFeverDecoration()
        {
            // HomeUIController is switched to its FEVER decoration type, not left to choose its
            // own.
            BaseUIControllerBehaviour<HomeUIController>.Instance.OnForceHomeUIDecoration(HomeUIController.HomeUIDecorationType.FEVER);
        }

        /// <summary>
        /// UI用アニメーションイベント.
        /// </summary>
        public void OnAnimationFadeInComplete()
        {
            // The fever itself starts only after the fade-in has finished, not in OnInit.
            BaseManagerBehaviour<FeverManager>.Instance.OnStartFever();
        }

        /// <summary>
        /// UI用アニメーションイベント,ペロリナの玉モンアニメーション開始時.
        /// </summary>
        public void OnAnimaitonCharacterFadeIn()
        {
            BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.FEVER_CHARACTER_IN);
        }

        /// <summary>
        /// UI用アニメーションイベント,猫の玉モンのアニメーション演出が始まったら.
        /// </summary>
        public void OnAnimationCatsIn()
        {
            BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.FEVER_CAT_IN);
        }
    }
}
