/*
 * Makes the home-screen character wander inside the field rectangle given by
 * HomeUIController.CanvasFeeldAnchors. The character tweens with iTween to random points over
 * random durations and faces its walking direction. Setting CurrentPlayerAnimation plays the
 * matching Animator state, sets facing and, for evolve and battle, starts a fixed move.
 * ITweenMoveToComplete then branches on GameManager's current event to start the next wander or
 * hand off to the evolve or battle UI. Taps during HOME trigger a jump and send a soul effect
 * whose kind depends on a shared tap counter.
 */
namespace Solleren
{
    public class PlayerController : UnityEngine.MonoBehaviour
    {
        #region Variables
        [UnityEngine.SerializeField]
        private UnityEngine.Animator    PlayerAnimator;

        private float                   m_MoveChangeTime;
        private UnityEngine.Vector3     m_MoveToPos;

        private PlayerManager.PlayerAnimation _CurrentPlayerAnimation;
        #endregion
        #region Monobehaviours
        /// <summary>
        /// While in a walk state, re-issues the tween toward m_MoveToPos every frame. On arrival,
        /// ITweenMoveToComplete picks the next target.
        /// </summary>
        private void Update()
        {
            if (CurrentPlayerAnimation == PlayerManager.PlayerAnimation.WALK_R || CurrentPlayerAnimation == PlayerManager.PlayerAnimation.WALK_L)
            {
                iTween.MoveTo(gameObject, iTween.Hash("position", m_MoveToPos, "islocal", true, "time", m_MoveChangeTime, "easetype", iTween.EaseType.linear, "oncomplete", "ITweenMoveToComplete", "oncompletetarget", gameObject));
            }
        }
        public void OnTriggerStay2D(UnityEngine.Collider2D other)
        {
            // When this character is higher on screen than the object it touches, it takes the
            // sibling slot just before that object's parent, so it is drawn behind it. For
            // example, a parent at index 3 moves the player to index 2, and a parent at index 0
            // moves it to 0. The other collider must have a parent transform.
            if (transform.position.y > other.transform.parent.position.y)
            {
                if (other.transform.parent.GetSiblingIndex() > 0)
                {
                    transform.SetSiblingIndex(other.transform.parent.GetSiblingIndex() - 1);
                }
                else
                {
                    transform.SetSiblingIndex(0);
                }
            }
        }
        #endregion

        private void OnEnable()
        {
            InitITweenParameter();
        }
        public void OnTouch()
        {
            if (GameManager.Instance.CurrentGameEvent == GameEvent.HOME)
            {
                SoundManager.Instance.OnPlay(SoundManager.SEType.CHARACTER_TAP);
                CurrentPlayerAnimation                  = PlayerManager.PlayerAnimation.JUMP;

                // Every sixth tap sends a soul to the build target. Starting from 6, five taps
                // count down to 1, and the sixth resets the counter to 6 and uses PLAYER_TO_BUILD.
                if (PlayerManager.CurrentTouchCount <= 1)
                {
                    PlayerManager.CurrentTouchCount     = 6;
                    SoulManager.Instance.OnRespawnSoul(SoulManager.SoulAnimationType.PLAYER_TO_BUILD, transform);
                }
                else
                {
                    --PlayerManager.CurrentTouchCount;
                    SoulManager.Instance.OnRespawnSoul(SoulManager.SoulAnimationType.PLAYER_TO_COUNT, transform);
                }
            }
        }

        public PlayerManager.PlayerAnimation CurrentPlayerAnimation
        {
            get     { return _CurrentPlayerAnimation; }
            set
            {
                // The setter only switches state and facing. Walking motion itself is started by
                // Update, whereas EVOLVE and ENEMY_BATTLE start their own one-off tweens here.
                switch (value)
                {
                    case PlayerManager.PlayerAnimation.JUMP:
                        {
                            // Stops the wander tween and restarts Jump from its first frame, even
                            // if a jump is already playing.
                            iTween.Stop(gameObject);
                            PlayerAnimator.Play("Jump", 0, 0f);
                        }
                        break;

                    case PlayerManager.PlayerAnimation.WALK_R:
                        {
                            PlayerAnimator.Play("Walk");
                            // WALK_L uses unit scale and WALK_R mirrors x, so the sprite faces its
                            // walking direction.
                            transform.localScale    = new UnityEngine.Vector3(-1f, 1f, 1f);
                        }
                        break;

                    case PlayerManager.PlayerAnimation.WALK_L:
                        {
                            PlayerAnimator.Play("Walk");
                            transform.localScale    = UnityEngine.Vector3.one;
                        }
                        break;

                    case PlayerManager.PlayerAnimation.EVOLVE:
                        {
                            iTween.Stop(gameObject);
                            PlayerAnimator.Play("Walk");
                            iTween.MoveTo(gameObject, iTween.Hash("position", UnityEngine.Vector3.zero, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear, "oncomplete", "ITweenMoveToComplete", "oncompletetarget", gameObject));
                        }
                        break;

                    case PlayerManager.PlayerAnimation.ENEMY_BATTLE:
                        {
                            iTween.Stop(gameObject);
                            PlayerAnimator.Play("Walk");
                            // Walks to half the field's left bound on the local x axis with y at
                            // 0. With Min.x = -400 the target is (-200, 0, 0), reached in one
                            // second.
                            iTween.MoveTo(gameObject, iTween.Hash("position", UnityEngine.Vector3.right * (HomeUIController.CanvasFeeldAnchors.Min.x / 2f), "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "ITweenMoveToComplete", "oncompletetarget", gameObject));
                        }
                        break;
                }
                _CurrentPlayerAnimation     = value;
            }
        }
        #region Animation Events
        public void OnAnimationJumpComplete()
        {
            // Resumes wandering after a jump, except while evolving, so the move to the centre is
            // not replaced.
            if (CurrentPlayerAnimation != PlayerManager.PlayerAnimation.EVOLVE)
            {
                InitITweenParameter();
            }
        }
        #endregion

        private void InitITweenParameter()
        {
            // Each leg takes a random 5–8 s regardless of distance, so walking speed varies per
            // leg.
            m_MoveChangeTime    = UnityEngine.Random.Range(5f, 8f);
            float prevX         = m_MoveToPos.x;
            m_MoveToPos         = new UnityEngine.Vector3
                                (
                                    UnityEngine.Random.Range(HomeUIController.CanvasFeeldAnchors.Min.x, HomeUIController.CanvasFeeldAnchors.Max.x),
                                    UnityEngine.Random.Range(HomeUIController.CanvasFeeldAnchors.Min.y, HomeUIController.CanvasFeeldAnchors.Max.y),
                                    0f
                                );

            #region Direction
            // Facing compares the new target with the previous one, not with the current position.
            // An equal x counts as moving right.
            if (m_MoveToPos.x >= prevX)
            {
                CurrentPlayerAnimation  = PlayerManager.PlayerAnimation.WALK_R;
            }
            else
            {
                CurrentPlayerAnimation  = PlayerManager.PlayerAnimation.WALK_L;
            }
            #endregion
        }
        #region ITween
        private void ITweenMoveToComplete()
        {
            if (GameManager.Instance.CurrentGameEvent == GameEvent.PLAYER_EVOLVE)
            {
                PlayerEvolveUIController.Instance.OnAnimationStart();
            }
            else if (GameManager.Instance.CurrentGameEvent == GameEvent.ENEMY_BATTLE)
            {
                // Faces right and takes the fighting pose before the battle UI starts.
                transform.localScale        = new UnityEngine.Vector3(-1f, 1f, 1f);
                PlayerAnimator.Play("FightingPose");
                EnemyBattleUIController.Instance.OnBattleAnimationStart();
            }
            else
            {
                InitITweenParameter();
            }
        }
        #endregion
    }
}
