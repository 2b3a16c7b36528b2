/*
 * Scripts the tutorial sequences in which the game-master character appears, a speech balloon
 * opens and types a localized message, and the scene moves on to gameplay, evolve or store.
 * OnNextStep advances a StepType counter one value at a time, and each step either plays a clip on
 * the Animation component or skips ahead. The OnAnimation* methods update the shared GM status
 * and, where a step is waiting on them, call OnNextStep again, so the order of StepType values is
 * the order of the script. OnInit picks the starting group from the current game event.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Solleren {
    public class TutorialUIController : BaseDrowTextBehaviour<TutorialUIController> {
        [SerializeField]
        private Animation UIAnimation;
        [SerializeField]
        private RectTransform GMParentRecttransform;
        [SerializeField]
        private Image BalloonImage;

        /// <summary>
        /// Current script position; OnNextStep reads it, adds one and acts on the result.
        /// </summary>
        private StepType m_CurrentStepType;
        /// <summary>
        /// Whether the GM is offscreen, onscreen with its balloon open, or onscreen with it closed;
        /// steps check it to skip animations that would change nothing.
        /// </summary>
        private GMStatusType m_CurrentGmStatus = GMStatusType.GM_OUT;
        private string m_CurrentMessage;
        private int tmp;
        /// <summary>
        /// Last integer seen from the spawn tween, so each new integer spawns one enemy.
        /// </summary>
        private int m_TmpITweenValue;

        void Update() {
            // Advances the typewriter text once per frame.
            BaseControllerBehaviour<TutorialUIController>.Instance.DrowTextUpdate();
        }

        protected override void OnDrowTextUpdated() {
            // Any int modulo 1 is 0, so the draw sound plays on every text update and tmp is left
            // at 1.
            if (tmp % 1 == 0) {
                tmp = 0;
                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.DROW_MESSAGE);
            }
            tmp++;
        }

        public void OnInit() {
            // Hands the shared game master a centred layout with its pivot at its bottom edge, 430
            // units square, scaled to 0.8 and parented under this UI.
            BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(
                "anchoredPosition", Vector2.zero,
                "sizeDelta", Vector2.one * 430f,
                "anchorMax", Vector2.one * 0.5f,
                "anchorMin", Vector2.one * 0.5f,
                "pivot", new Vector2(0.5f, 0),
                "localScale", Vector3.one * 0.8f,
                "parent", BaseControllerBehaviour<TutorialUIController>.Instance.GMParentRecttransform.transform
            );

            BaseControllerBehaviour<TutorialUIController>.Instance.InitDrowTextBase();

            // Gives each clip its own layer; on Unity's Animation component a higher layer takes
            // precedence, so GMOut overrides the message clips and GMIn if they overlap.
            BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation["TutorialUI@GMIn"].layer = 2;
            BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation["TutorialUI@MessageOpen"].layer = 3;
            BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation["TutorialUI@MessageClose"].layer = 4;
            BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation["TutorialUI@GMOut"].layer = 5;

            // Each case sets the step one before its first real step, because OnNextStep adds one
            // before acting; events not listed do nothing.
            switch (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent) {
                case GameEvent.TUTORIAL_ENEMIES_TAP:
                    // Forces GM_OUT so that ENEMIES_TAP_GM_IN plays the entry animation.
                    BaseManagerBehaviour<TutorialManager>.Instance.IsTalkEnded = true;
                    BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentGmStatus = GMStatusType.GM_OUT;
                    BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentStepType = StepType.TUTORIAL_ENEMIES_TAP_INIT;
                    BaseControllerBehaviour<TutorialUIController>.Instance.DrowText.alignment = TextAnchor.MiddleCenter;
                    BaseControllerBehaviour<TutorialUIController>.Instance.OnNextStep();
                    break;
                case GameEvent.TUTORIAL_EVOLVE:
                    // Starts at EVOLVE_MESSAGE_CLOSE, so this group only closes the balloon and
                    // sends the GM out.
                    BaseManagerBehaviour<TutorialManager>.Instance.IsEnemiesTapEnded = true;
                    BaseManagerBehaviour<TutorialManager>.Instance.IsEvolveEnded = true;
                    BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentStepType = StepType.TUTORIAL_EVOLVE_INIT;
                    BaseControllerBehaviour<TutorialUIController>.Instance.OnNextStep();
                    break;
                case GameEvent.TUTORIAL_STORE:
                    BaseManagerBehaviour<TutorialManager>.Instance.IsEvolveEnded = true;
                    BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentStepType = StepType.TUTORIAL_STORE_INIT;
                    // Store messages are top-aligned, while enemies-tap messages are centred.
                    BaseControllerBehaviour<TutorialUIController>.Instance.DrowText.alignment = TextAnchor.UpperCenter;
                    BaseControllerBehaviour<TutorialUIController>.Instance.OnNextStep();
                    break;
            }
        }

        public void OnNextStep() {
            int stepTypInt = (int)BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentStepType + 1;
            // Enum.ToObject does not check the value: TUTORIAL_EVOLVE_INIT (4) becomes
            // EVOLVE_MESSAGE_CLOSE (5), while STORE_GM_OUT (11) becomes 12, which matches no case;
            // an INIT value reached by incrementing, such as ENEMIES_TAP (3) to 4, also matches no
            // case, so the script stops there.
            BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentStepType = (StepType)Enum.ToObject(typeof(StepType), stepTypInt);

            switch (BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentStepType) {
                case StepType.ENEMIES_TAP_GM_IN:
                    // If the GM is offscreen, GMIn plays and OnAnimationGMInComplete advances;
                    // otherwise this step is skipped at once.
                    if (BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentGmStatus == GMStatusType.GM_OUT) {
                        BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation.PlayQueued("TutorialUI@GMIn", QueueMode.PlayNow);
                    } else {
                        BaseControllerBehaviour<TutorialUIController>.Instance.OnNextStep();
                    }
                    break;
                case StepType.ENEMIES_TAP_MESSAGE:
                    BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentMessage = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("TutorialEnemyTapMessage");
                    BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation.PlayQueued("TutorialUI@MessageOpen", QueueMode.PlayNow);
                    // Advances to ENEMIES_TAP 1.5 s after the balloon starts opening, without
                    // waiting for the text to finish.
                    BaseControllerBehaviour<TutorialUIController>.Instance.Invoke("OnNextStep", 1.5f);
                    break;
                case StepType.ENEMIES_TAP:
                    BaseControllerBehaviour<TutorialUIController>.Instance.m_TmpITweenValue = 0;
                    // The coroutine runs on the GameManager object rather than on this one.
                    BaseManagerBehaviour<GameManager>.Instance.StartCoroutine(BaseControllerBehaviour<TutorialUIController>.Instance.TapEnemyInstator());
                    break;
                case StepType.EVOLVE_MESSAGE_CLOSE:
                    // Closes the balloon only if it is open; OnAnimationMessageCloseComplete then
                    // advances to EVOLVE_GM_OUT, and a closed balloon skips straight there.
                    if (BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentGmStatus == GMStatusType.GM_IN_MESSAGE_OPEN) {
                        BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation.PlayQueued("TutorialUI@MessageClose", QueueMode.PlayNow);
                    } else {
                        BaseControllerBehaviour<TutorialUIController>.Instance.OnNextStep();
                    }
                    break;
                case StepType.EVOLVE_GM_OUT:
                    // If the GM is already out, nothing happens and the evolve script ends here;
                    // otherwise GMOut plays while clicks are disabled and the event switches to
                    // PLAYER_EVOLVE with no transition animation.
                    if (BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentGmStatus != GMStatusType.GM_OUT) {
                        BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation.PlayQueued("TutorialUI@GMOut", QueueMode.PlayNow);
                        BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = false;
                        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.PLAYER_EVOLVE, UIManager.SwitchAnimationType.NONE);
                    }
                    break;
                case StepType.STORE_GM_IN:
                    if (BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentGmStatus == GMStatusType.GM_OUT) {
                        BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation.PlayQueued("TutorialUI@GMIn", QueueMode.PlayNow);
                    } else {
                        BaseControllerBehaviour<TutorialUIController>.Instance.OnNextStep();
                    }
                    break;
                case StepType.STORE_MESSAGE:
                    BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentMessage = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("TutorialStoreMessage");
                    BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation.PlayQueued("TutorialUI@MessageOpen", QueueMode.PlayNow);
                    // No timed advance is scheduled here; after the text finishes the balloon
                    // closes through InvokeMessageClose, but that close does not advance from this
                    // step, so the script waits for another OnNextStep call.
                    break;
                case StepType.STORE_MESSAGE_CLOSE:
                    // Any state other than a closed balloon, GM_OUT included, plays the close
                    // clip, whose completion advances to STORE_GM_OUT; a closed balloon skips
                    // straight there.
                    if (BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentGmStatus != GMStatusType.GM_IN_MESSAGE_CLOSE) {
                        BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation.PlayQueued("TutorialUI@MessageClose", QueueMode.PlayNow);
                    } else {
                        BaseControllerBehaviour<TutorialUIController>.Instance.OnNextStep();
                    }
                    break;
                case StepType.STORE_GM_OUT:
                    BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation.PlayQueued("TutorialUI@GMOut", QueueMode.PlayNow);
                    // Starts the switch to STORE with the sprite transition while GMOut plays.
                    BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.STORE, UIManager.SwitchAnimationType.SPRITE);
                    break;
            }
        }

        protected override void OnDrowTextComplete() {
            // Once the whole message is drawn the GM stops talking, and the balloon closes 1.5 s
            // later.
            BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.QUIET;
            BaseControllerBehaviour<TutorialUIController>.Instance.Invoke("InvokeMessageClose", 1.5f);
        }

        private void InvokeMessageClose() {
            // The balloon may already be closing or closed by the time the delayed call runs, so
            // the close clip plays only while it is open.
            if (m_CurrentGmStatus == GMStatusType.GM_IN_MESSAGE_OPEN) {
                BaseControllerBehaviour<TutorialUIController>.Instance.UIAnimation.PlayQueued("TutorialUI@MessageClose", QueueMode.PlayNow);
            }
        }

        private IEnumerator TapEnemyInstator() {
            // Spawns 100 enemies, one per frame, then waits one more frame.
            for (int i = 0; i < 100; i++) {
                BaseManagerBehaviour<EnemyManager>.Instance.OnRandomInstantiateEnemy();
                yield return null;
            }

            yield return null;

            // Tweens an integer from 0 to 30 over 30 × InitSpeed seconds, so another enemy spawns
            // about every InitSpeed seconds; with InitSpeed 0.5 that is 30 spawns over 15 s, 130
            // in total with the first burst.
            iTween.ValueTo(
                BaseControllerBehaviour<TutorialUIController>.Instance.gameObject
                , iTween.Hash(
                    "from", 0
                    , "to", 30
                    , "time", 30f * BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.InitSpeed
                    , "looptype", iTween.LoopType.none
                    , "easetype", iTween.EaseType.linear
                    , "onupdate", "ITweenInitHomeEnemiesUpdate"
                    , "onupdatetarget", BaseControllerBehaviour<TutorialUIController>.Instance.gameObject
                )
            );
        }

        /// <summary>
        /// The GM is now visible with its balloon closed; advancing moves on to the message step.
        /// </summary>
        public void OnAnimationGMInComplete() {
            BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentGmStatus = GMStatusType.GM_IN_MESSAGE_CLOSE;
            BaseControllerBehaviour<TutorialUIController>.Instance.OnNextStep();
        }

        public void OnAnimationMessageOpneStart() {
            BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentGmStatus = GMStatusType.GM_IN_MESSAGE_OPEN;
            // Clears the text before the balloon opens so earlier text doesn't show.
            BaseControllerBehaviour<TutorialUIController>.Instance.InitDrowTextBase();
        }

        public void OnAnimationMessageOpenComplete() {
            BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentGmStatus = GMStatusType.GM_IN_MESSAGE_OPEN;
            // Starts typing the message the step stored and switches the GM to its talking
            // animation.
            BaseControllerBehaviour<TutorialUIController>.Instance.OnDrowTextStart(
                BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentMessage
            );
            BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.TALKING;
        }

        public void OnAnimationMessageCloseStart() {
            BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentGmStatus = GMStatusType.GM_IN_MESSAGE_CLOSE;
            BaseControllerBehaviour<TutorialUIController>.Instance.InitDrowTextBase();
        }

        public void OnAnimationMessageCloseComplete() {
            // Collapses the balloon to zero scale once the close clip has played.
            BaseControllerBehaviour<TutorialUIController>.Instance.BalloonImage.transform.localScale = Vector3.zero;
            BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentGmStatus = GMStatusType.GM_IN_MESSAGE_CLOSE;
            BaseControllerBehaviour<TutorialUIController>.Instance.InitDrowTextBase();
            // Only the two close steps wait on this callback; a close started by
            // InvokeMessageClose during any other step doesn't advance the script.
            if (BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentStepType == StepType.EVOLVE_MESSAGE_CLOSE
            || BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentStepType == StepType.STORE_MESSAGE_CLOSE) {
                BaseControllerBehaviour<TutorialUIController>.Instance.OnNextStep();
            }
        }

        public void OnAnimationGMOutComplete() {
            // Resets the status so a later GM-in step plays the entry clip again.
            BaseControllerBehaviour<TutorialUIController>.Instance.m_CurrentGmStatus = GMStatusType.GM_OUT;
        }

        private void ITweenInitHomeEnemiesUpdate(int value) {
            // iTween can report the same integer on several frames; comparing with the last one
            // spawns once per new value, so values 1 through 30 each spawn once, since the stored
            // value starts at 0.
            if (BaseControllerBehaviour<TutorialUIController>.Instance.m_TmpITweenValue != value) {
                BaseControllerBehaviour<TutorialUIController>.Instance.m_TmpITweenValue = value;
                BaseManagerBehaviour<EnemyManager>.Instance.OnRandomInstantiateEnemy();
                // When the tween reaches 10, FeverManager's LifeCount is set to 1.
                if (BaseControllerBehaviour<TutorialUIController>.Instance.m_TmpITweenValue == 10) {
                    BaseManagerBehaviour<FeverManager>.Instance.LifeCount = 1;
                }
            }
        }

        /// <summary>
        /// OnNextStep relies on these values being consecutive; each group's INIT value sits just
        /// before the group so OnInit can land on it, and a group's last step plus one lands on the
        /// next INIT value, which has no case.
        /// </summary>
        public enum StepType {
            TUTORIAL_ENEMIES_TAP_INIT,
            ENEMIES_TAP_GM_IN,
            ENEMIES_TAP_MESSAGE,
            ENEMIES_TAP,

            TUTORIAL_EVOLVE_INIT,
            EVOLVE_MESSAGE_CLOSE,
            EVOLVE_GM_OUT,

            TUTORIAL_STORE_INIT,
            STORE_GM_IN,
            STORE_MESSAGE,
            STORE_MESSAGE_CLOSE,
            STORE_GM_OUT
        }

        /// <summary>
        /// GM visible with balloon open, GM visible with balloon closed, GM offscreen.
        /// </summary>
        private enum GMStatusType {
            GM_IN_MESSAGE_OPEN,
            GM_IN_MESSAGE_CLOSE,
            GM_OUT
        }
    }
}
