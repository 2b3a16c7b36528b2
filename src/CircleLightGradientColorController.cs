using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
    /// <summary>
    /// Sits on the fever light's Image. While started, it fades the Image's colour from each given
    /// colour to the next, wrapping from the last back to the first, until stopped.
    /// </summary>
    public class CircleLightGradientColorController : MonoBehaviour
    {
        private Color[] m_Colors;
        private float m_StepTime;
        private float m_ElapsedTime;
        private int m_ColorIndex;
        private bool m_IsPlaying;

        /// <summary>
        /// Starts the cycle from the first colour; stepTime is the seconds taken to fade from one
        /// colour to the next.
        /// </summary>
        public void OnStart(float stepTime, params Color[] colors)
        {
            m_Colors = colors;
            m_StepTime = stepTime;
            m_ElapsedTime = 0f;
            m_ColorIndex = 0;
            m_IsPlaying = true;
        }

        /// <summary>
        /// Stops the cycle; the colour stays where it is.
        /// </summary>
        public void OnStop()
        {
            m_IsPlaying = false;
        }

        void Update()
        {
            if (!m_IsPlaying)
                return;

            m_ElapsedTime += Time.deltaTime;
            while (m_ElapsedTime >= m_StepTime)
            {
                m_ElapsedTime -= m_StepTime;
                m_ColorIndex = (m_ColorIndex + 1) % m_Colors.Length;
            }

            Color next = m_Colors[(m_ColorIndex + 1) % m_Colors.Length];
            GetComponent<Graphic>().color = Color.Lerp(m_Colors[m_ColorIndex], next, m_ElapsedTime / m_StepTime);
        }
    }
}
