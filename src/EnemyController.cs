/*
 * Runs one enemy on a UI canvas as a state machine driven by assigning CurrentEnemyAnimation.
 * INSTANTIATE builds a legacy clip at runtime that flies the enemy from the respawn anchor to a
 * random field point; the clip's event then starts wandering. Update steers the rigidbody toward a
 * random target, which is replaced when the enemy arrives or after a 3 to 5 s timer. DEAD plays
 * the death state and notifies the managers. INHALE shrinks the enemy back to the respawn anchor
 * and then asks EnemyManager to destroy it. BATTLE tweens the enemy to a fixed point and plays a
 * fighting pose.
 */
using UnityEngine;

namespace Solleren
{
    /// <summary>
    /// 적 오브젝트를 관리하는 클래스
    /// </summary>
    public class EnemyController : MonoBehaviour
    {
        #region Public Variables

        public EnemyType EnemyMoveType;

        /// <summary>
        /// 사용중인 적 애니메이션
        /// <para>Prev Represent:</para>
        /// <para>1) Set 호출 시 해당 종류의 에니메이션 재생</para>
        /// </summary>
        public EnemyManager.EnemyAnimation CurrentEnemyAnimation
        {
            get
            {
                return _CurrentEnemyAnimation;
            }
            set
            {
                // Assigning the current value returns at once. Re-setting WALK_R does not restart
                // the walk cycle, and it does not rerun the spawn or death side effects.
                if (_CurrentEnemyAnimation == value) return;

                switch (value)
                {
                    case EnemyManager.EnemyAnimation.NONE:
                        // When EnemyAnimation is null, the NONE and walk cases return before the
                        // backing field at the end is written, so the state stays as it was.
                        if (null == EnemyAnimation) return;

                        EnemyAnimation.Stop();
                        EnemyAnimator.Stop();
                        break;
                    case EnemyManager.EnemyAnimation.WALK_R:
                        if (null == EnemyAnimation) return;

                        EnemyAnimation.Stop();
                        // The walk state starts at a random normalized time between 0 and 0.5, so
                        // enemies that start walking together are not in step. A negative X scale
                        // mirrors the enemy for WALK_R, and WALK_L restores the unit scale.
                        EnemyAnimator.Play("Walk", 0, Random.Range(0f, 0.5f));
                        transform.localScale = new Vector3(-1, 1, 1);
                        break;
                    case EnemyManager.EnemyAnimation.WALK_L:
                        if (null == EnemyAnimation) return;

                        EnemyAnimation.Stop();
                        EnemyAnimator.Play("Walk", 0, Random.Range(0f, 0.5f));
                        transform.localScale = Vector3.one;
                        break;
                    case EnemyManager.EnemyAnimation.DEAD:
                        // DEAD acts only while m_IsRespawned is set. Otherwise it still records
                        // DEAD as the current state but plays nothing. The collider is switched
                        // off first so the enemy cannot be tapped again, and the iTween stop ends
                        // a battle tween that may still be running.
                        if (!m_IsRespawned) break;

                        EnemyCollider.enabled = false;
                        iTween.Stop(gameObject);

                        BaseManagerBehaviour<EnemyManager>.Instance.OnDisableEnemy();
                        SoundManager.Instance.OnPlay(SoundManager.SEType.ENEMY_TAP);

                        EnemyAnimator.Play("Dead");
                        // A gold enemy releases a coin soul from its position; every other type
                        // releases an XP soul.
                        if (EnemyMoveType == EnemyType.ENEMY_GOLD)
                        {
                            SoulManager.Instance.OnRespawnSoul(SoulManager.SoulAnimationType.ENEMY_TO_COIN, transform);
                        }
                        else
                        {
                            SoulManager.Instance.OnRespawnSoul(SoulManager.SoulAnimationType.ENEMY_TO_XP, transform);
                        }
                        EffectManager.Instance.OnEnemyTouchEffect(transform);
                        break;
                    case EnemyManager.EnemyAnimation.INSTANTIATE:
                        // This flag is what lets DEAD and OnEnable act later. The respawn sound
                        // plays only during the HOME or TUTORIAL_ENEMIES_TAP game events, while
                        // the UI respawn animation plays in every case.
                        m_IsRespawned = true;
                        if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.TUTORIAL_ENEMIES_TAP)
                        {
                            BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.ENEMY_RESPAWN);
                        }
                        BaseUIControllerBehaviour<HomeUIController>.Instance.OnPlayUIAnimation(HomeUIController.HomeUIAnimationType.BUILD_ENEMY_RESPAWN);

                        // A clip already stored as "Instantiate" is reused. Otherwise a new clip
                        // is created, and it is marked legacy so the Animation component can play
                        // it. A reused clip has its old curves cleared because each spawn picks a
                        // new target.
                        AnimationClip InstantiateAnimationClip = EnemyAnimation.GetClip("Instantiate");
                        if (null == InstantiateAnimationClip)
                        {
                            InstantiateAnimationClip = new AnimationClip();
                            InstantiateAnimationClip.legacy = true;
                        }
                        else
                        {
                            InstantiateAnimationClip.ClearCurves(); // 애니메이션 커브정보 삭제
                            // Events stay on a reused clip, so they are cleared too: the one added
                            // below must fire once per spawn.
                            InstantiateAnimationClip.events = new AnimationEvent[0];
                        }

                        // The landing point is drawn uniformly inside CanvasFeeldAnchors.
                        // Wandering later uses FeeldAnchors instead.
                        float localPositionX = Random.Range(HomeUIController.CanvasFeeldAnchors.Min.x, HomeUIController.CanvasFeeldAnchors.Max.x);
                        float localPositionY = Random.Range(HomeUIController.CanvasFeeldAnchors.Min.y, HomeUIController.CanvasFeeldAnchors.Max.y);

                        // X moves from the respawn anchor's minimum X at 0 s to the landing X at
                        // 0.75 s.
                        InstantiateAnimationClip.SetCurve(
                            string.Empty,
                            typeof(RectTransform),
                            "m_AnchoredPosition.x",
                            new AnimationCurve(new Keyframe(0f, HomeUIController.CanvasRespawnAnchors.Min.x),
                                new Keyframe(0.75f, localPositionX))
                        );

                        // The middle key at 0.375 s gives Y an arc. For example, with
                        // CanvasRespawnAnchors.Min.y of 100, Y passes 160 halfway before settling
                        // on the landing Y.
                        InstantiateAnimationClip.SetCurve(
                            string.Empty,
                            typeof(RectTransform),
                            "m_AnchoredPosition.y",
                            new AnimationCurve(new Keyframe(0f, HomeUIController.CanvasRespawnAnchors.Min.y),
                                new Keyframe(0.375f, HomeUIController.CanvasRespawnAnchors.Min.y * 1.6f),
                                new Keyframe(0.75f, localPositionY))
                        );

                        // X and Y scale grow from 0 to 1 over the same 0.75 s. Z is held at 1 by a
                        // single key. The X scale ends at 1, so the enemy faces left until a walk
                        // state sets its facing.
                        InstantiateAnimationClip.SetCurve(
                            string.Empty,
                            typeof(Transform),
                            "localScale.x",
                            new AnimationCurve(new Keyframe(0f, 0f),
                            new Keyframe(0.75f, 1f))
                        );

                        InstantiateAnimationClip.SetCurve(
                            string.Empty,
                            typeof(Transform),
                            "localScale.y",
                            new AnimationCurve(new Keyframe(0f, 0f),
                            new Keyframe(0.75f, 1f))
                        );

                        InstantiateAnimationClip.SetCurve(
                            string.Empty,
                            typeof(Transform),
                            "localScale.z",
                            new AnimationCurve(new Keyframe(0f, 1f))
                        );

                        // The event sits at the end of the curves, 0.75 s. It is resolved by
                        // method name on this object and calls AnimationInstantiateComplete, which
                        // starts wandering.
                        AnimationEvent InstntiateAnimationEvent = new AnimationEvent();
                        InstntiateAnimationEvent.functionName = "AnimationInstantiateComplete";
                        InstntiateAnimationEvent.time = 0.75f;
                        InstantiateAnimationClip.AddEvent(InstntiateAnimationEvent);

                        EnemyAnimation.AddClip(InstantiateAnimationClip, "Instantiate");
                        // Blend starts the clip without stopping other states, with a target
                        // weight of 0.1 and a fade length of 0.
                        EnemyAnimation.Blend("Instantiate", 0.1f, 0f);
                        break;
                    case EnemyManager.EnemyAnimation.INHALE:
                        // Clearing the flag means a later DEAD assignment does nothing and
                        // OnEnable no longer starts wandering.
                        m_IsRespawned = false;

                        AnimationClip InhaleAnimationClip = EnemyAnimation.GetClip("Inhale");
                        if (null == InhaleAnimationClip)
                        {
                            InhaleAnimationClip = new AnimationClip();
                            InhaleAnimationClip.legacy = true;
                        }
                        else
                        {
                            InhaleAnimationClip.ClearCurves(); // 애니메이션 커브정보 삭제
                            InhaleAnimationClip.events = new AnimationEvent[0];
                        }

                        // The start keys read the anchored position at this moment, so the shrink
                        // begins from wherever the enemy stands. Over 0.5 s it ends at the respawn
                        // anchor's minimum corner with zero scale.
                        RectTransform prevRectTransform = (RectTransform)transform;

                        InhaleAnimationClip.SetCurve(
                            string.Empty,
                            typeof(RectTransform),
                            "m_AnchoredPosition.x",
                            new AnimationCurve(new Keyframe(0f, prevRectTransform.anchoredPosition.x),
                                new Keyframe(0.5f, HomeUIController.CanvasRespawnAnchors.Min.x))
                        );

                        InhaleAnimationClip.SetCurve(
                            string.Empty,
                            typeof(RectTransform),
                            "m_AnchoredPosition.y",
                            new AnimationCurve(new Keyframe(0f, prevRectTransform.anchoredPosition.y),
                                new Keyframe(0.5f, HomeUIController.CanvasRespawnAnchors.Min.y))
                        );

                        InhaleAnimationClip.SetCurve(
                            string.Empty,
                            typeof(Transform),
                            "localScale.x",
                            new AnimationCurve(new Keyframe(0f, 1f),
                            new Keyframe(0.5f, 0f))
                        );

                        InhaleAnimationClip.SetCurve(
                            string.Empty,
                            typeof(Transform),
                            "localScale.y",
                            new AnimationCurve(new Keyframe(0f, 1f),
                            new Keyframe(0.5f, 0f))
                        );

                        InhaleAnimationClip.SetCurve(
                            string.Empty,
                            typeof(Transform),
                            "localScale.z",
                            new AnimationCurve(new Keyframe(0f, 1f))
                        );

                        // At 0.5 s, the end of the curves, AnimationInHaleComplete hands the
                        // object to EnemyManager to be destroyed.
                        AnimationEvent InHaleAnimationEvent = new AnimationEvent();
                        InHaleAnimationEvent.functionName = "AnimationInHaleComplete";
                        InHaleAnimationEvent.time = 0.5f;
                        InhaleAnimationClip.AddEvent(InHaleAnimationEvent);

                        EnemyAnimation.AddClip(InhaleAnimationClip, "Inhale");

                        // The tween, the animator and all other Animation states are stopped first
                        // so nothing else moves the transform. PlayNow then starts Inhale
                        // immediately instead of queuing it.
                        iTween.Stop(gameObject);
                        EnemyAnimator.Stop();
                        EnemyAnimation.Stop();
                        EnemyAnimation.PlayQueued("Inhale", QueueMode.PlayNow);
                        break;
                    case EnemyManager.EnemyAnimation.BATTLE:
                        EnemyAnimation.Stop();
                        EnemyAnimator.Play("Walk");
                        // The target is local (Max.x / 2, 0, 0), so Y and Z end at 0; for example,
                        // Max.x of 600 gives X 300. The tween runs 1 s at linear speed and then
                        // calls ITweenBattlePositionComplete on this object.
                        iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.right * (HomeUIController.CanvasFeeldAnchors.Max.x / 2f), "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "ITweenBattlePositionComplete", "oncompletetarget", gameObject));
                        break;
                }

                // The value is stored only after the switch. Any code that reads
                // CurrentEnemyAnimation while the switch runs still sees the previous state.
                _CurrentEnemyAnimation = value;
            }
        }

        #endregion

        #region Private Variables

        [SerializeField]
        private Animator EnemyAnimator;
        [SerializeField]
        private new Animation EnemyAnimation;
        [SerializeField]
        private ParticleSystem[] BloodPS;
        [SerializeField]
        private CircleCollider2D EnemyCollider;
        [SerializeField]
        private Rigidbody2D EnemyRigidBody;

        /// <summary>
        /// This is the fraction of the remaining gap covered per second while on screen, drawn from
        /// 0.1 to 2 for each new target.
        /// </summary>
        private float m_MoveSpeed;
        /// <summary>
        /// The wander target is in the rigidbody's coordinates.
        /// </summary>
        private Vector2 m_MoveToPos;
        /// <summary>
        /// This is a generation counter. Each new target increments it, and a timer acts only when
        /// its captured value still matches.
        /// </summary>
        private int m_MoveCount;
        private bool m_IsRespawned; // 해당 오브젝트의 라이프사이클과 일치시키기 위해 속성값 추가
        private RectTransform m_RectTransform;
        /// <summary>
        /// This holds the distance to the target measured in the last on-screen walk frame. Below
        /// 0.1 it triggers a new target.
        /// </summary>
        private float m_Distance;
        /// <summary>
        /// Update recomputes this every frame before anything else reads it.
        /// </summary>
        private bool m_IsOutsideCamera;

        private EnemyManager.EnemyAnimation _CurrentEnemyAnimation;

        #endregion

        #region Mono Functions

        private void Start()
        {
            m_RectTransform = (RectTransform)transform;
        }

        private void Update()
        {
            // The enemy counts as outside when its anchored position lies beyond the
            // CanvasCameraAnchors rectangle on either axis. A point exactly on an edge counts as
            // inside.
            m_IsOutsideCamera = (UIManager.CanvasCameraAnchors.Min.x > m_RectTransform.anchoredPosition3D.x ||
                UIManager.CanvasCameraAnchors.Max.x < m_RectTransform.anchoredPosition3D.x ||
                UIManager.CanvasCameraAnchors.Min.y > m_RectTransform.anchoredPosition3D.y ||
                UIManager.CanvasCameraAnchors.Max.y < m_RectTransform.anchoredPosition3D.y);

            if (CurrentEnemyAnimation == EnemyManager.EnemyAnimation.WALK_R ||
                CurrentEnemyAnimation == EnemyManager.EnemyAnimation.WALK_L)
            {
                if (!m_IsOutsideCamera)
                {
                    // Each frame covers deltaTime * m_MoveSpeed of the remaining gap, so the enemy
                    // slows as it nears the target. For example, with a speed of 1, a deltaTime of
                    // 0.02 and a gap of 10, it moves 0.2 and leaves a gap of 9.8.
                    EnemyRigidBody.position += (m_MoveToPos - EnemyRigidBody.position) * (Time.deltaTime * m_MoveSpeed);
                    m_Distance = Vector2.Distance(m_MoveToPos, EnemyRigidBody.position);

                    if (m_Distance < 0.1f)
                    {
                        InitIMoveParameter();
                    }
                }
                else
                {
                    // Off screen the enemy moves at a fixed factor of 0.1 through MovePosition and
                    // the arrival check is skipped. Only the timer picks a new target here.
                    EnemyRigidBody.MovePosition(EnemyRigidBody.position + (m_MoveToPos - EnemyRigidBody.position) * (Time.deltaTime * 0.1f));
                }

                // Off screen, the animator and collider are switched off, so the enemy cannot be
                // tapped there. They are switched back on when it returns into view.
                if (m_IsOutsideCamera)
                {
                    if (EnemyAnimator.enabled) EnemyAnimator.enabled = false;
                    if (EnemyCollider.enabled) EnemyCollider.enabled = false;
                }
                else
                {
                    if (!EnemyAnimator.enabled) EnemyAnimator.enabled = true;
                    if (!EnemyCollider.enabled) EnemyCollider.enabled = true;
                }
            }

            // Below 10 frames per second (deltaTime above 0.1 s, for example 0.125 s, which is 8
            // fps), the animator is switched off in every state but DEAD. DEAD always switches it
            // back on so the death state can play. This block never re-enables it in other states.
            if (1f / Time.deltaTime < 10f && CurrentEnemyAnimation != EnemyManager.EnemyAnimation.DEAD)
            {
                if (EnemyAnimator.enabled) EnemyAnimator.enabled = false;
            }
            else if (CurrentEnemyAnimation == EnemyManager.EnemyAnimation.DEAD)
            {
                if (!EnemyAnimator.enabled) EnemyAnimator.enabled = true;
            }
        }
        
        private void OnEnable()
        {
            // Only an enemy that has already spawned picks a new target here. The Animation
            // component is then switched off and on again.
            if (m_IsRespawned)
            {
                InitIMoveParameter();
                EnemyAnimation.enabled = false;
                EnemyAnimation.enabled = true;
            }
        }

        #endregion

        #region Private Functions

        private void InitIMoveParameter()
        {
            m_IsRespawned = true;
            // DEAD can already be set when this runs, for example when an enemy tapped during its
            // spawn clip reaches the 0.75 s event. In that case the enemy is destroyed instead of
            // walking.
            if (CurrentEnemyAnimation == EnemyManager.EnemyAnimation.DEAD)
            {
                OnAnimationDeadComplete();
                return;
            }

            // A new speed is drawn from 0.1 to 2 for each target.
            m_MoveSpeed = Random.Range(0.1f, 2f);

            // Facing is chosen by comparing the new target X with the current position.
            float prevRandomPositionX = EnemyRigidBody.position.x;
            // The target is drawn inside FeeldAnchors. The Vector3's Z is dropped when it is
            // stored as a Vector2.
            m_MoveToPos = new Vector3(Random.Range(HomeUIController.FeeldAnchors.Min.x, HomeUIController.FeeldAnchors.Max.x),
                Random.Range(HomeUIController.FeeldAnchors.Min.y, HomeUIController.FeeldAnchors.Max.y), 0f);

            // A target directly above or below counts as right. Keeping the same direction is a
            // no-op because of the setter's same-value guard, so only a change of direction flips
            // the scale and restarts the walk.
            if (m_MoveToPos.x >= prevRandomPositionX)
            {
                CurrentEnemyAnimation = EnemyManager.EnemyAnimation.WALK_R;
            }
            else
            {
                CurrentEnemyAnimation = EnemyManager.EnemyAnimation.WALK_L;
            }

            // Whatever happens, a new target is picked after 3 to 5 s of walking; the check inside
            // skips this once the enemy leaves the walk states, or once a newer target replaced
            // this one, so only one timer runs per enemy.
            int lMoveCount = ++m_MoveCount;
            // For example, the first call sets the count to 1 and captures 1. An arrival 2 s later
            // makes it 2. When the first timer fires at 4 s, it sees 1 against 2 and does nothing.
            BaseManagerBehaviour<UtilityManager>.Instance.OnInvoke(() =>
            {
                if (lMoveCount == m_MoveCount && (CurrentEnemyAnimation == EnemyManager.EnemyAnimation.WALK_R ||
                CurrentEnemyAnimation == EnemyManager.EnemyAnimation.WALK_L))
                {
                    InitIMoveParameter();
                }
            }, Random.Range(3f, 5f));
        }

        private void ITweenBattlePositionComplete()
        {
            // Gold enemies stop at the battle point without a pose.
            if (EnemyMoveType != EnemyType.ENEMY_GOLD)
            {
                transform.localScale = Vector3.one;
                EnemyAnimator.Stop();

                // The clip name comes from the enum value plus one; for example, the value 0 gives
                // "Enemy1FightingPose". That clip must exist on the Animation component.
                string nEnemyAnimationClipName = "Enemy" + ((int)EnemyMoveType + 1).ToString() + "FightingPose";

                // StopAll ends every other clip, including a leftover Instantiate or Inhale state,
                // before the pose plays at once.
                EnemyAnimation.PlayQueued(nEnemyAnimationClipName,
                    QueueMode.PlayNow,
                    PlayMode.StopAll);

                // The battle UI is told to start only after the pose has begun.
                BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.OnBattleAnimationStart();
            }
        }

        #endregion

        #region Inspector Functions

        /// <summary>
        /// 적 오브젝트 Inhale 종료 시 호출되는 CallBack Function
        /// </summary>
        private void AnimationInHaleComplete()
        {
            // Runs at the 0.5 s event that INHALE adds to its clip.
            BaseManagerBehaviour<EnemyManager>.Instance.OnDestroyEnemy(gameObject);
        }

        /// <summary>
        /// 적 오브젝트 BuildTime 종료 시 호출되는 CallBack Function
        /// </summary>
        private void AnimationInstantiateComplete()
        {
            // The 0.75 s event of the spawn clip lands here, so wandering starts only after the
            // fly-in ends.
            InitIMoveParameter();
        }

        /// <summary>
        /// 적 오브젝트 Dead 시작 시 호출되는 CallBack Function
        /// </summary>
        private void AnimationBloodStart()
        {
            // Every configured particle system plays; an empty array plays nothing.
            foreach (ParticleSystem bloodPS in BloodPS)
            {
                bloodPS.Play();
            }
        }

        /// <summary>
        /// 적 오브젝트 Dead 종료 시 호출되는 CallBack Function
        /// </summary>
        private void OnAnimationDeadComplete()
        {
            // InitIMoveParameter also calls this when it finds the enemy already DEAD.
            BaseManagerBehaviour<EnemyManager>.Instance.OnDestroyEnemy(gameObject);
        }

        #endregion
    }
}
