using UnityEngine;

namespace Solleren
{
    /// <summary>
    /// 카메라 오브젝트의 상호작용을 제어하는 클래스
    /// </summary>
    public class MainCameraController : BaseControllerBehaviour<MainCameraController>
    {
        #region Mono Functions

        /// <summary>
        /// Empty on purpose; the class only supplies the controller singleton.
        /// </summary>
        private void Start()
        {

        }

        private void Update()
        {

        }

        #endregion
    }
}
