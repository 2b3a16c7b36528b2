/*
 * Places a UI character from an iTween-style list of alternating key and value arguments and plays
 * its legacy clips through CurrentGameMasterAnimation. OnSet stops the animation, pairs the
 * arguments into a Hashtable, and replaces a default only when a key's value has exactly the
 * expected type. It then writes every RectTransform property and turns the active Images white.
 * Recognized keys are islocal, parent, anchoredPosition, sizeDelta, anchorMax, anchorMin, pivot,
 * localScale, quaternion and animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Solleren
{
    /// <summary>
    /// 게임마스터 오브젝트를 관리하는 클래스
    /// </summary>
    public class GameMasterController : MonoBehaviour
    {
        #region Public Variables

        /// <summary>
        /// 사용 중인 게임마스터 애니메이션
        /// <para>Prev Represent:</para>
        /// <para>1) Set 호출 시 해당 종류의 에니메이션 재생</para>
        /// </summary>
        public UIManager.GameMasterAnimation CurrentGameMasterAnimation
        {
            get
            {
                return m_CurrentGameMasterAnimation;
            }
            set
            {
                // There is no same-value guard, so each assignment calls Play or Stop again. QUIET
                // and OPEN_MOUSE both play "GameMaster@OpenMouse". A value not listed plays
                // nothing but is still stored.
                switch (value)
                {
                    case UIManager.GameMasterAnimation.NONE:
                        GameMasterAnimation.Stop();
                        break;
                    case UIManager.GameMasterAnimation.QUIET:
                        GameMasterAnimation.Play("GameMaster@OpenMouse");
                        break;
                    case UIManager.GameMasterAnimation.OPEN_MOUSE:
                        GameMasterAnimation.Play("GameMaster@OpenMouse");
                        break;
                    case UIManager.GameMasterAnimation.TALKING:
                        GameMasterAnimation.Play("GameMaster@Talking");
                        break;
                    case UIManager.GameMasterAnimation.COIN_APPLY:
                        GameMasterAnimation.Play("GameMaster@CoinApply");
                        break;
                }

                m_CurrentGameMasterAnimation = value;
            }
        }

        #endregion

        #region Private Variables

        [SerializeField]
        private new Animation GameMasterAnimation;
        [SerializeField]
        private RectTransform GameMasterRectTransform;

        /// <summary>
        /// The state starts as NONE, and only the setter changes it.
        /// </summary>
        private UIManager.GameMasterAnimation m_CurrentGameMasterAnimation = UIManager.GameMasterAnimation.NONE;

        #endregion

        #region Public Functions

        /// <summary>
        /// 오브젝트 초기 설정
        /// </summary>
        public void OnSet(params object[] args)
        {
            // These defaults, a 430 by 430 box centered on the parent with a centered pivot, unit
            // scale and no rotation, apply to every key not supplied. Each call therefore resets
            // the whole layout; OnSet("sizeDelta", new Vector2(200, 200)) also puts the position
            // back to zero.
            Vector2 anchoredPosition = Vector2.zero;
            Vector2 sizeDelta = Vector2.one * 430f;
            Vector2 anchorMax = Vector2.one * 0.5f;
            Vector2 anchorMin = Vector2.one * 0.5f;
            Vector2 pivot = Vector2.one * 0.5f;
            Vector3 localScale = Vector3.one;
            Quaternion quaternion = Quaternion.identity;

            // This runs before the argument check, so even a rejected call stops the current clip.
            CurrentGameMasterAnimation = UIManager.GameMasterAnimation.NONE;

            bool isLocal = true;

            // With an odd count, the error is logged and the method returns before any transform
            // is touched. Hashtable.Add throws on a key that appears twice.
            Hashtable hashtable = new Hashtable(args.Length / 2);
            if (args.Length % 2 != 0)
            {
                Debug.LogError("GameMaster Error: Hash requires an even number of arguments!");
                return;
            }
            else
            {
                // For example, ("parent", t, "islocal", false) gives two entries.
                for (int i = 0; i < args.Length - 1; i += 2)
                {
                    hashtable.Add(args[i], args[i + 1]);
                }
            }

            // islocal is read before parent regardless of where it appears in the arguments, so
            // SetParent always sees it. Without it, isLocal stays true and SetParent keeps the
            // local values.
            if (hashtable.Contains("islocal"))
            {
                // The value's exact runtime type is compared, so an int such as 1 is ignored
                // instead of being read as true.
                if (hashtable["islocal"].GetType() == typeof(bool))
                {
                    isLocal = (bool)hashtable["islocal"];
                }
            }

            if (hashtable.Contains("parent"))
            {
                // Only values whose exact type is Transform or RectTransform are used; either one
                // is cast to Transform.
                if (hashtable["parent"].GetType() == typeof(Transform) ||
                    hashtable["parent"].GetType() == typeof(RectTransform))
                {
                    transform.SetParent((Transform)hashtable["parent"], !isLocal);
                }
            }
            if (hashtable.Contains("anchoredPosition"))
            {
                if (hashtable["anchoredPosition"].GetType() == typeof(Vector2))
                {
                    anchoredPosition = (Vector2)hashtable["anchoredPosition"];
                }
            }
            if (hashtable.Contains("sizeDelta"))
            {
                if (hashtable["sizeDelta"].GetType() == typeof(Vector2))
                {
                    sizeDelta = (Vector2)hashtable["sizeDelta"];
                }
            }
            if (hashtable.Contains("anchorMax"))
            {
                if (hashtable["anchorMax"].GetType() == typeof(Vector2))
                {
                    anchorMax = (Vector2)hashtable["anchorMax"];
                }
            }
            if (hashtable.Contains("anchorMin"))
            {
                if (hashtable["anchorMin"].GetType() == typeof(Vector2))
                {
                    anchorMin = (Vector2)hashtable["anchorMin"];
                }
            }
            if (hashtable.Contains("pivot"))
            {
                if (hashtable["pivot"].GetType() == typeof(Vector2))
                {
                    pivot = (Vector2)hashtable["pivot"];
                }
            }
            if (hashtable.Contains("localScale"))
            {
                if (hashtable["localScale"].GetType() == typeof(Vector3))
                {
                    localScale = (Vector3)hashtable["localScale"];
                }
            }
            if (hashtable.Contains("quaternion"))
            {
                if (hashtable["quaternion"].GetType() == typeof(Quaternion))
                {
                    quaternion = (Quaternion)hashtable["quaternion"];
                }
            }
            if (hashtable.Contains("animation"))
            {
                // The value must be boxed as the enum itself; a plain int does not match and
                // leaves NONE in place.
                if (hashtable["animation"].GetType() == typeof(UIManager.GameMasterAnimation))
                {
                    CurrentGameMasterAnimation = (UIManager.GameMasterAnimation)hashtable["animation"];
                }
            }

            // All seven properties are written on every call, so the defaults above take effect
            // for every key that was left out.
            GameMasterRectTransform.anchoredPosition = anchoredPosition;
            GameMasterRectTransform.sizeDelta = sizeDelta;
            GameMasterRectTransform.anchorMax = anchorMax;
            GameMasterRectTransform.anchorMin = anchorMin;
            GameMasterRectTransform.pivot = pivot;
            GameMasterRectTransform.localScale = localScale;
            GameMasterRectTransform.localRotation = quaternion;

            // GetComponentsInChildren also returns this object's own Image and skips inactive
            // children, so only active Images are reset.
            foreach (Image _image in GetComponentsInChildren<Image>())
            {
                _image.color = Color.white;
            }
        }

        #endregion

        #region Inspector Functions

        public void OnAnimationWaveHandComplete()
        {

        }

        #endregion
    }
}
