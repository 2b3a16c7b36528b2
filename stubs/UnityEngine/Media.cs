// Stand-in for Unity's AudioSource and ParticleSystem: plain holders that keep what is set. An
// AudioSource knows which clip it plays and for how long (the host shows it as the speaker); a
// particle system plays until stopped, or for its duration when it does not loop.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [System.NonSerialized] float m_PlayTime = -1f;
        [System.NonSerialized] readonly List<KeyValuePair<AudioClip, float>> m_OneShots = new List<KeyValuePair<AudioClip, float>>();

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying => m_PlayTime >= 0f || m_OneShots.Count > 0;

        public float time => m_PlayTime >= 0f ? m_PlayTime : 0f;

        /// <summary>The clips of the one-shots still sounding (stand-in only, for the host's display).</summary>
        public string[] OneShotsPlaying => m_OneShots.ConvertAll(s => s.Key.name).ToArray();

        public void Play()
        {
            if (clip != null)
                m_PlayTime = 0f;
        }

        public void Stop()
        {
            m_PlayTime = -1f;
            m_OneShots.Clear();
        }

        public void Pause() { m_PlayTime = -1f; }

        public void PlayOneShot(AudioClip oneShot) => PlayOneShot(oneShot, 1f);

        /// <summary>
        /// The volumeScale argument is ignored in this stub, while Unity multiplies the one-shot's
        /// loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null)
                m_OneShots.Add(new KeyValuePair<AudioClip, float>(oneShot, Time.time + oneShot.length));
        }

        internal override bool Ticks => true;

        internal override void EngineTick(float deltaTime)
        {
            m_OneShots.RemoveAll(s => s.Value <= Time.time);
            if (m_PlayTime < 0f || clip == null)
                return;
            m_PlayTime += deltaTime * System.Math.Abs(pitch);
            if (m_PlayTime >= clip.length)
                m_PlayTime = loop && clip.length > 0f ? m_PlayTime % clip.length : -1f;
        }
    }

    public class ParticleSystem : Component
    {
        [System.NonSerialized] float m_Start = -1f;

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; curveMultiplier = 1f; curve = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { constant = 0f; curveMultiplier = multiplier; this.curve = curve; }
            public float constant { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct EmissionModule
        {
            internal ParticleSystem m_System;
            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
            public MinMaxCurve rate { get { return m_System.m_Rate; } set { m_System.m_Rate = value; } }
        }

        internal bool m_EmissionEnabled = true;
        internal MinMaxCurve m_Rate = new MinMaxCurve(10f);

        public EmissionModule emission => new EmissionModule { m_System = this };
        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        public float duration { get; set; } = 5f;
        public float playbackSpeed { get; set; } = 1f;
        public bool loop { get; set; } = true;

        public bool isPlaying => m_Start >= 0f && (loop || Time.time - m_Start < duration + startLifetime) && gameObject.activeInHierarchy;

        public void Play() => Play(true);
        /// <summary>
        /// withChildren is ignored, so only this system starts, while Unity also plays the child
        /// particle systems when it is true.
        /// </summary>
        public void Play(bool withChildren) { m_Start = Time.time; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { m_Start = -1f; }
        /// <summary>
        /// Pause and both Clear overloads do nothing in this stub, while Unity freezes the
        /// particles or removes the live ones.
        /// </summary>
        public void Pause() { }
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }
}
