/*
 * Drives a UI mini-game character between an idle pose, a walk loop and three scripted attack
 * lunges. SetAnimation is the single entry point: the Animator plays the "Default" and "Walk"
 * states, and the legacy Animation plays attack clips built at runtime from the target position
 * passed in a Hashtable. Each attack clip carries two animation events. The effect event fires
 * EffectManager and MiniGame2UIController feedback at the moment of impact. The complete event
 * switches the character back to walking. Both animation components act on the same RectTransform,
 * so each attack first resets the Animator to "Default" before the legacy clip takes over.
 */
namespace Solleren
{
    public class MiniGamePlayerController : UnityEngine.MonoBehaviour
    {
        #region Extentions
        public bool                     IsCritical;
        #endregion
        #region Variables
        /// <summary>
        /// Both components live on this same object and are looked up lazily on the first
        /// SetAnimation call. The Animator owns the idle and walk states, and the legacy Animation
        /// plays the attack clips created in this class.
        /// </summary>
        private UnityEngine.Animator    m_PlayerAnimator;
        private UnityEngine.Animation   m_PlayerAnimation;

        /// <summary>
        /// The attack target in anchored-position units. It keeps its value between calls, so an
        /// attack whose hash has no usable "anchoredPosition" reuses the previous target. Before
        /// any target has been given it is (0,0), and the lunge then stays at the origin.
        /// </summary>
        private UnityEngine.Vector2     m_AttackAnchorPos = UnityEngine.Vector2.zero;
        #endregion

        private void Update()
        {
        }
        /// <summary>
        /// Switches the character to the requested animation. Only the three attack cases read
        /// hash, so callers must pass a non-null table for those. STOP and WALK ignore it, which is
        /// why the recursive STOP calls below can omit it.
        /// </summary>
        public void SetAnimation(MiniGameManager.MiniGamePlayerAnim anim, System.Collections.Hashtable hash = null)
        {
            if (m_PlayerAnimator == null)
            {
                m_PlayerAnimator    = GetComponent<UnityEngine.Animator>();
            }
            if (m_PlayerAnimation == null)
            {
                m_PlayerAnimation   = GetComponent<UnityEngine.Animation>();
            }
            // Shared by all attack cases. It records whether the reused clip already carries this
            // attack's events, so they are added only once.
            bool hasEvent           = false;

            switch (anim)
            {
                case MiniGameManager.MiniGamePlayerAnim.STOP:
                    {
                        m_PlayerAnimator.Play("Default");
                    }
                    break;

                case MiniGameManager.MiniGamePlayerAnim.WALK:
                    {
                        float walkTime      = 0f;
                        UnityEngine.RuntimeAnimatorController controller    = m_PlayerAnimator.runtimeAnimatorController;

                        // Only decides whether a walk clip exists at all. walkTime ends up as the
                        // length of the last clip whose name contains "Walk", or stays 0 when
                        // there is none, in which case the walk starts at frame 0.
                        for (int i = 0; i < controller.animationClips.Length; ++i)
                        {
                            if (0 <= controller.animationClips[i].name.IndexOf("Walk"))
                            {
                                walkTime        = controller.animationClips[i].length;
                            }
                        }
                        // Halts any legacy attack clip that is still running, so it no longer
                        // drives the RectTransform while the Animator walks.
                        m_PlayerAnimation.Stop();
                        // A random start offset within one walk cycle keeps several walkers from
                        // stepping in sync. Play takes it as a fraction of the cycle.
                        m_PlayerAnimator.Play("Walk",   0, walkTime > 0f ? UnityEngine.Random.Range(0f, 1f) : 0f);
                    }
                    break;

                case MiniGameManager.MiniGamePlayerAnim.NORMAL_ATTACK:
                    {
                        // The check compares the exact runtime type, so only a boxed Vector2 is
                        // accepted. Any other value, or a missing key, leaves m_AttackAnchorPos
                        // unchanged.
                        if (hash.Contains("anchoredPosition") && hash["anchoredPosition"].GetType() == typeof(UnityEngine.Vector2))
                        {
                            m_AttackAnchorPos   = (UnityEngine.Vector2)hash["anchoredPosition"];
                        }
                        // The clip is registered under a fixed name and rebuilt on every attack.
                        // ClearCurves drops the old target's curves, and a first attack creates a
                        // legacy clip, which the Animation component needs in order to play it.
                        UnityEngine.AnimationClip clip  = m_PlayerAnimation.GetClip("NormalAttack");

                        if (clip == null)
                        {
                            clip                        = new UnityEngine.AnimationClip();
                            clip.legacy                 = true;
                        }
                        else
                        {
                            clip.ClearCurves();
                        }
                        // The lunge starts and ends at anchored (0,0) and overshoots the target
                        // around 0.25 s. For a target of (200, 100): at 0.2 s it sits at (180,
                        // 105), at 0.25 s at (200, 100), at 0.3 s at (220, 105), and at 0.5 s back
                        // at (0, 0).
                        clip.SetCurve(string.Empty, typeof(UnityEngine.RectTransform), "m_AnchoredPosition.x", new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0.0f, 0.0f), new UnityEngine.Keyframe(0.2f, m_AttackAnchorPos.x * 0.9f), new UnityEngine.Keyframe(0.25f, m_AttackAnchorPos.x), new UnityEngine.Keyframe(0.3f, m_AttackAnchorPos.x * 1.1f), new UnityEngine.Keyframe(0.5f, 0.0f)));
                        clip.SetCurve(string.Empty, typeof(UnityEngine.RectTransform), "m_AnchoredPosition.y", new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0.0f, 0.0f), new UnityEngine.Keyframe(0.2f, m_AttackAnchorPos.y * 1.05f), new UnityEngine.Keyframe(0.25f, m_AttackAnchorPos.y), new UnityEngine.Keyframe(0.3f, m_AttackAnchorPos.y * 1.05f), new UnityEngine.Keyframe(0.5f, 0.0f)));

                        // A reused clip keeps its events across ClearCurves. If either event name
                        // is already present, both are treated as present and nothing is added
                        // again.
                        foreach (UnityEngine.AnimationEvent aniEvent in clip.events)
                        {
                            if (aniEvent.functionName == "AnimationNormalAttackEffect" || aniEvent.functionName == "AnimationNormalAttackComplete")
                            {
                                hasEvent            = true;
                                break;
                            }
                        }

                        if (!hasEvent)
                        {
                            UnityEngine.AnimationEvent aniEvent = new UnityEngine.AnimationEvent();
                            aniEvent.functionName               = "AnimationNormalAttackEffect";
                            // Fires at the 0.25 s key, when the character is exactly on the
                            // target.
                            aniEvent.time                       = 0.25f;
                            clip.AddEvent(aniEvent);

                            aniEvent                            = new UnityEngine.AnimationEvent();
                            aniEvent.functionName               = "AnimationNormalAttackComplete";
                            // Fires on the final key, when the character is back at the origin.
                            aniEvent.time                       = 0.5f;
                            clip.AddEvent(aniEvent);
                        }
                        // Puts the Animator back in "Default" before the legacy clip starts, so
                        // the walk state does not keep animating the character during the lunge.
                        SetAnimation(MiniGameManager.MiniGamePlayerAnim.STOP);

                        m_PlayerAnimation.AddClip(clip,     "NormalAttack");
                        m_PlayerAnimation.Play("NormalAttack");
                    }
                    break;

                case MiniGameManager.MiniGamePlayerAnim.MIDDLE_ATTACK:
                    {
                        // Uses the same position curves and timing as the normal attack. Only the
                        // clip name and the two event method names differ.
                        if (hash.Contains("anchoredPosition") && hash["anchoredPosition"].GetType() == typeof(UnityEngine.Vector2))
                        {
                            m_AttackAnchorPos   = (UnityEngine.Vector2)hash["anchoredPosition"];
                        }
                        UnityEngine.AnimationClip clip  = m_PlayerAnimation.GetClip("MiddleAttack");

                        if (clip == null)
                        {
                            clip                        = new UnityEngine.AnimationClip();
                            clip.legacy                 = true;
                        }
                        else
                        {
                            clip.ClearCurves();
                        }
                        clip.SetCurve(string.Empty, typeof(UnityEngine.RectTransform), "m_AnchoredPosition.x", new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0.0f, 0.0f), new UnityEngine.Keyframe(0.2f, m_AttackAnchorPos.x * 0.9f), new UnityEngine.Keyframe(0.25f, m_AttackAnchorPos.x), new UnityEngine.Keyframe(0.3f, m_AttackAnchorPos.x * 1.1f), new UnityEngine.Keyframe(0.5f, 0.0f)));
                        clip.SetCurve(string.Empty, typeof(UnityEngine.RectTransform), "m_AnchoredPosition.y", new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0.0f, 0.0f), new UnityEngine.Keyframe(0.2f, m_AttackAnchorPos.y * 1.05f), new UnityEngine.Keyframe(0.25f, m_AttackAnchorPos.y), new UnityEngine.Keyframe(0.3f, m_AttackAnchorPos.y * 1.05f), new UnityEngine.Keyframe(0.5f, 0.0f)));

                        foreach (UnityEngine.AnimationEvent aniEvent in clip.events)
                        {
                            if (aniEvent.functionName == "AnimationMiddleAttackEffect" || aniEvent.functionName == "AnimationMiddleAttackComplete")
                            {
                                hasEvent            = true;
                                break;
                            }
                        }

                        if (!hasEvent)
                        {
                            UnityEngine.AnimationEvent aniEvent = new UnityEngine.AnimationEvent();
                            aniEvent.functionName               = "AnimationMiddleAttackEffect";
                            aniEvent.time                       = 0.25f;
                            clip.AddEvent(aniEvent);

                            aniEvent                            = new UnityEngine.AnimationEvent();
                            aniEvent.functionName               = "AnimationMiddleAttackComplete";
                            aniEvent.time                       = 0.5f;
                            clip.AddEvent(aniEvent);
                        }
                        SetAnimation(MiniGameManager.MiniGamePlayerAnim.STOP);

                        m_PlayerAnimation.AddClip(clip,     "MiddleAttack");
                        m_PlayerAnimation.Play("MiddleAttack");
                    }
                    break;

                case MiniGameManager.MiniGamePlayerAnim.BIG_ATTACK:
                    {
                        if (hash.Contains("anchoredPosition") && hash["anchoredPosition"].GetType() == typeof(UnityEngine.Vector2))
                        {
                            m_AttackAnchorPos   = (UnityEngine.Vector2)hash["anchoredPosition"];
                        }
                        UnityEngine.AnimationClip clip  = m_PlayerAnimation.GetClip("BigAttack");

                        if (clip == null)
                        {
                            clip                        = new UnityEngine.AnimationClip();
                            clip.legacy                 = true;
                        }
                        else
                        {
                            clip.ClearCurves();
                        }
                        // The big attack is one second long. The character travels to the target
                        // by 0.667 s, wobbles around it with ±5% offsets until about 0.93 s, and
                        // returns to (0,0) at 1.0 s.
                        clip.SetCurve(string.Empty, typeof(UnityEngine.RectTransform), "m_AnchoredPosition.x", new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0.0f, 0.0f), new UnityEngine.Keyframe(0.6666667f, m_AttackAnchorPos.x), new UnityEngine.Keyframe(0.73333335f, m_AttackAnchorPos.x * 0.95f), new UnityEngine.Keyframe(0.8333333f, m_AttackAnchorPos.x), new UnityEngine.Keyframe(0.93333334f, m_AttackAnchorPos.x * 1.05f), new UnityEngine.Keyframe(1.0f, 0.0f)));
                        clip.SetCurve(string.Empty, typeof(UnityEngine.RectTransform), "m_AnchoredPosition.y", new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0.0f, 0.0f), new UnityEngine.Keyframe(0.6666667f, m_AttackAnchorPos.y), new UnityEngine.Keyframe(0.73333335f, m_AttackAnchorPos.y * 1.05f), new UnityEngine.Keyframe(0.8f, m_AttackAnchorPos.y), new UnityEngine.Keyframe(0.8666667f, m_AttackAnchorPos.y * 1.05f), new UnityEngine.Keyframe(0.93333334f, m_AttackAnchorPos.y), new UnityEngine.Keyframe(1.0f, 0.0f)));
                        // x and y scale grow from 1 to 5 by 0.2 s, shrink to 0.75 at the 0.667 s
                        // impact, and hold 0.75 to the end. The z curve below keeps z fixed at 1.
                        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localScale.x", new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0.0f, 1.0f), new UnityEngine.Keyframe(0.2f, 5.0f), new UnityEngine.Keyframe(0.6666667f, 0.75f), new UnityEngine.Keyframe(1.0f, 0.75f)));
                        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localScale.y", new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0.0f, 1.0f), new UnityEngine.Keyframe(0.2f, 5.0f), new UnityEngine.Keyframe(0.6666667f, 0.75f), new UnityEngine.Keyframe(1.0f, 0.75f)));
                        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localScale.z", new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0.0f, 1.0f)));

                        foreach (UnityEngine.AnimationEvent aniEvent in clip.events)
                        {
                            if (aniEvent.functionName == "AnimationBigAttackEffect" || aniEvent.functionName == "AnimationBigAttackComplete")
                            {
                                hasEvent            = true;
                                break;
                            }
                        }

                        if (!hasEvent)
                        {
                            UnityEngine.AnimationEvent aniEvent = new UnityEngine.AnimationEvent();
                            aniEvent.functionName               = "AnimationBigAttackEffect";
                            // Aligned with the 0.667 s key where the character reaches the target
                            // and its scale reaches 0.75.
                            aniEvent.time                       = 0.6666667f;
                            clip.AddEvent(aniEvent);

                            aniEvent                            = new UnityEngine.AnimationEvent();
                            aniEvent.functionName               = "AnimationBigAttackComplete";
                            aniEvent.time                       = 1.0f;
                            clip.AddEvent(aniEvent);
                        }
                        SetAnimation(MiniGameManager.MiniGamePlayerAnim.STOP);

                        m_PlayerAnimation.AddClip(clip,     "BigAttack");
                        m_PlayerAnimation.Play("BigAttack");
                    }
                    break;
            }
        }
        #region Animation Events
        /// <summary>
        /// Unity invokes these private methods by name from the clip events added in SetAnimation.
        /// Renaming a method without changing the matching functionName string silently breaks that
        /// event.
        /// </summary>
        private void AnimationNormalAttackEffect()
        {
            // Passes this object's RectTransform, or null if the object has only a plain
            // Transform, so the effect can be placed at the character.
            EffectManager.Instance.OnMGNormalAttackEffect(transform as UnityEngine.RectTransform);
            MiniGame2UIController.Instance.OnPlayUIAnimation(MiniGame2UIController.UIAnimationType.TARGET_NORMAL_DAMAGE);
        }
        private void AnimationNormalAttackComplete()
        {
            // Hands control back to the Animator's walk loop once the clip has returned the
            // character to the origin.
            SetAnimation(MiniGameManager.MiniGamePlayerAnim.WALK);
        }
        private void AnimationMiddleAttackEffect()
        {
            EffectManager.Instance.OnMGMiddleAttackEffect(transform as UnityEngine.RectTransform);
            MiniGame2UIController.Instance.OnPlayUIAnimation(MiniGame2UIController.UIAnimationType.TARGET_MIDDLE_DAMAGE);
        }
        private void AnimationMiddleAttackComplete()
        {
            SetAnimation(MiniGameManager.MiniGamePlayerAnim.WALK);
        }
        private void AnimationBigAttackEffect()
        {
            // Only the big attack also plays a sound at impact.
            SoundManager.Instance.OnPlay(SoundManager.SEType.MINIGAME_BIG_ATTACK);
            EffectManager.Instance.OnMGBigAttackEffect(transform as UnityEngine.RectTransform);
            MiniGame2UIController.Instance.OnPlayUIAnimation(MiniGame2UIController.UIAnimationType.TARGET_BIG_DAMAGE);
        }
        private void AnimationBigAttackComplete()
        {
            SetAnimation(MiniGameManager.MiniGamePlayerAnim.WALK);
            // Sets scale to the 0.75 that the BigAttack clip ends on, so the character keeps that
            // size once the legacy clip is no longer driving it.
            transform.localScale = UnityEngine.Vector3.one * 0.75f;
        }
        #endregion
    }
}
