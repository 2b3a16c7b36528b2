// Stand-in for the Nend ad SDK: the banner component. It starts hidden and logs each change
// between shown and hidden.
using UnityEngine;

namespace NendUnityPlugin.AD
{
    public class NendAdBanner : MonoBehaviour
    {
        private bool m_IsShown;

        public void Show()
        {
            if (!m_IsShown)
            {
                m_IsShown = true;
                Debug.Log("[Nend] banner shown");
            }
        }

        public void Hide()
        {
            if (m_IsShown)
            {
                m_IsShown = false;
                Debug.Log("[Nend] banner hidden");
            }
        }
    }
}
