/*
 * Scrolls a RawImage's texture sideways by moving the x offset of its uvRect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solleren {
    public class UIAnimationController : MonoBehaviour {
        [SerializeField]
        private UIAnimationType UIAnimationTypes;
        [SerializeField]
        private RawImage TargetRawImage;

        /// <summary>
        /// Each instance scrolls by its own offset, once a frame.
        /// </summary>
        private float _RotateTime = 0;

        void Update() {
            // Moves the offset one full texture width per second and subtracts one once it reaches
            // 1; the width and height stay unchanged.
            _RotateTime += Time.deltaTime;
            if (_RotateTime >= 1) _RotateTime--;
            TargetRawImage.uvRect = new Rect(_RotateTime, 0, TargetRawImage.uvRect.width, TargetRawImage.uvRect.height);
        }

        private enum UIAnimationType {
            ELECTRIC
        }
    }
}
