/*
 * Moves a UI object leftward in a loop. It waits Delay seconds, slides from just off one side to
 * just past the other over MoveTime seconds, then waits and repeats.
 */
using UnityEngine;

namespace Solleren
{
    /// <summary>
    /// 비행선 오브젝트를 관리하는 클래스
    /// </summary>
    public class HomeFlightController : MonoBehaviour
    {
        #region Public Variables

        [SerializeField]
        private float MoveTime = 15f;
        [SerializeField]
        private float Delay = 2f;

        #endregion

        #region Private Variables

        private RectTransform m_RT;
        private float m_SinceMoveTime;
        private float m_RemainDelayTime;
        private float m_StartPosX;
        private float m_EndPosX;
        private float m_MoveDistance;

        #endregion

        #region Mono Functions

        private void Start()
        {
            m_SinceMoveTime = 0f;
            m_RemainDelayTime = Delay;
            m_RT = (RectTransform)transform;
            // For example, a sizeDelta of (200, 100) gives a start X of 100, a distance of 1442
            // and an end X of -1342.
            m_StartPosX = Mathf.Max(m_RT.sizeDelta.x, m_RT.sizeDelta.y) / 2f;
            m_MoveDistance = 1242f + (m_StartPosX * 2);
            m_EndPosX = m_StartPosX - m_MoveDistance;
        }

        private void Update()
        {
            if (0f <= m_RemainDelayTime)
            {
                m_RemainDelayTime -= Time.deltaTime;
            }
            else
            {
                m_SinceMoveTime += Time.deltaTime;
                // X falls linearly with time. Once it passes the end X, the delay restarts and the
                // object stays there until the next slide begins again from the start X.
                float prevPosX = m_StartPosX - (m_MoveDistance * m_SinceMoveTime) / MoveTime;
                if (prevPosX < m_EndPosX)
                {
                    m_RemainDelayTime = Delay;
                    m_SinceMoveTime = 0f;
                }
                m_RT.anchoredPosition = Vector2.right * prevPosX;
            }
        }

        #endregion
    }
}
