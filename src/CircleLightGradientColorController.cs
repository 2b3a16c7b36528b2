using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
    /// <summary>
    /// Sits on the fever light's Image (any Graphic on the same object). While started, it fades
    /// the Graphic's colour from each given colour to the next, wrapping from the last back to
    /// the first, until stopped.
    /// </summary>
    public class CircleLightGradientColorController : MonoBehaviour
    {
        private Graphic m_Graphic;
        private Color[] m_Colors;
        private float m_StepTime;
        private float m_ElapsedTime;
        private int m_ColorIndex;
        private bool m_IsPlaying;

        /// <summary>
        /// Starts (or restarts from the first colour) the cycle. stepTime is the seconds taken to
        /// fade from one colour to the next, so a whole round of n colours takes n * stepTime
        /// (12 colours at 0.4 s: 4.8 s). No colours do nothing; one colour, or a stepTime of 0 or
        /// less, holds the first colour.
        /// </summary>
        public void OnStart(float stepTime, params Color[] colors)
        {
            m_Graphic = GetComponent<Graphic>();
            if (colors == null || colors.Length == 0)
            {
                m_IsPlaying = false;
                return;
            }

            m_Colors = colors;
            m_StepTime = stepTime;
            m_ElapsedTime = 0f;
            m_ColorIndex = 0;
            m_IsPlaying = true;

            if (m_Graphic != null)
                m_Graphic.color = m_Colors[0];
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
            if (!m_IsPlaying || m_Graphic == null)
                return;

            if (m_Colors.Length == 1 || m_StepTime <= 0f)
            {
                m_Graphic.color = m_Colors[0];
                return;
            }

            m_ElapsedTime += Time.deltaTime;
            // A long frame may pass more than one step.
            while (m_ElapsedTime >= m_StepTime)
            {
                m_ElapsedTime -= m_StepTime;
                m_ColorIndex = (m_ColorIndex + 1) % m_Colors.Length;
            }

            Color next = m_Colors[(m_ColorIndex + 1) % m_Colors.Length];
            m_Graphic.color = Color.Lerp(m_Colors[m_ColorIndex], next, m_ElapsedTime / m_StepTime);
        }
    }
}
