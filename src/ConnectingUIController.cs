/*
 * Runs the connecting screen: OnInit places the game master under a spinning parent, fades the
 * background to black and starts a connection check coroutine on the GameManager. The coroutine
 * records its outcome in IsConnectingComplete or IsConnectingError. Each time the base class
 * finishes drawing text, OnDrowTextComplete reads those flags and shows an error, redraws the
 * loading text, or stops the spin and switches to the CONNECTED event. On success, the offline
 * time span is credited to the mini-game, fever and enemy managers. Members are reached through
 * Instance rather than this.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
    public class ConnectingUIController : BaseDrowTextBehaviour<ConnectingUIController>
    {
        [SerializeField]
        private Image BackgroundImage;

        [SerializeField]
        private Transform GameMasterParent;

        /// <summary>
        /// Drives the base class's text drawing every frame; without it the loading text would
        /// never finish and OnDrowTextComplete would never run.
        /// </summary>
        private void Update()
        {
            Instance.DrowTextUpdate();
        }

        public void OnInit()
        {
            // GameMasterParent is passed as the parent, and it is the transform the loading spin
            // rotates below, so the game master turns with it.
            BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet(
                "anchoredPosition", Vector2.zero,
                "sizeDelta", Vector2.one * 430f,
                "anchorMax", Vector2.right * 0.5f,
                "anchorMin", Vector2.right * 0.5f,
                "pivot", Vector2.one * 0.45f,
                "localScale", Vector3.one * 0.5f,
                "parent", Instance.GameMasterParent,
                "animation", UIManager.GameMasterAnimation.OPEN_MOUSE
            );

            Instance.InitDrowTextBase();
            // The flags are reset here so a repeated OnInit does not reuse the previous attempt's
            // outcome.
            BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = false;
            Instance.IsConnectingComplete = false;
            Instance.IsConnectingError = false;
            // Starts transparent to match the fade's starting colour.
            Instance.BackgroundImage.color = Color.clear;
            // The spin and the loading text start only after the 0.3 second fade, but the check at
            // the end of this method starts right away. The outcome is therefore shown at the next
            // text completion, not the moment the check ends.
            Instance.ITweenFadeIn(() =>
            {
                // iTween's RotateBy counts whole turns, so z 1 with time 1 loops one full turn per
                // second.
                iTween.RotateBy(Instance.GameMasterParent.gameObject, iTween.Hash(
                    "z", 1f,
                    "islocal", true,
                    "time", 1f,
                    "easetype", iTween.EaseType.linear,
                    "looptype", iTween.LoopType.loop
                ));

                Instance.LoadingTextStart();
            });

            // The check runs as a coroutine on the GameManager object, not on this component.
            BaseManagerBehaviour<GameManager>.Instance.StartCoroutine(Instance.ConnectingCheck());
        }

        protected override void OnDrowTextComplete()
        {
            if (Instance.IsConnectingError)
            {
                // Passing true also stops tweens on this object's children. The error text then
                // replaces the loading text, and no further redraw is scheduled.
                iTween.Stop(Instance.gameObject, true);
                Instance.DrowText.text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("NetworkError");
            }
            else if (!Instance.IsConnectingComplete)
            {
                // Invoked by name after a 0.75 second pause. This keeps the loading text looping
                // until one of the flags changes.
                Instance.Invoke("LoadingTextStart", 0.75f);
            }
            else
            {
                // The looping spin must be stopped first, or it would fight the RotateTo that
                // eases back to zero rotation over 0.4 seconds.
                iTween.Stop(Instance.GameMasterParent.gameObject);
                iTween.RotateTo(Instance.GameMasterParent.gameObject, iTween.Hash(
                    "rotation", Vector3.zero,
                    "islocal", true,
                    "time", 0.4f,
                    "easetype", iTween.EaseType.linear,
                    "looptype", iTween.LoopType.none
                ));

                Instance.DrowText.text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("Complete", "!", "!");
                BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.CONNECTED, UIManager.SwitchAnimationType.FADE);
            }
        }

        protected override void OnDrowTextUpdated()
        {
        }

        /// <summary>
        /// Credits the time span since QuitTime. The span runs to WakeUpTime when the TimeManager
        /// reports IsAwake, and otherwise to CurrentTime. Example: QuitTime 1,000 and WakeUpTime
        /// 1,600 adds 600 to both LifeTime values and passes 600 to the EnemyManager.
        /// </summary>
        private void ConnectingComplete()
        {
            if (BaseManagerBehaviour<TimeManager>.Instance.IsAwake)
            {
                BaseManagerBehaviour<MiniGameManager>.Instance.LifeTime += (BaseManagerBehaviour<TimeManager>.Instance.WakeUpTime - BaseManagerBehaviour<TimeManager>.Instance.QuitTime);
                BaseManagerBehaviour<MiniGameManager>.Instance.IsEnableLifeTimeUpdate = true;

                BaseManagerBehaviour<FeverManager>.Instance.LifeTime += (BaseManagerBehaviour<TimeManager>.Instance.WakeUpTime - BaseManagerBehaviour<TimeManager>.Instance.QuitTime);
                BaseManagerBehaviour<FeverManager>.Instance.IsEnableLifeTimeUpdate = true;

                BaseManagerBehaviour<EnemyManager>.Instance.OnAwakeAddConvertTimeToCount(BaseManagerBehaviour<TimeManager>.Instance.WakeUpTime - BaseManagerBehaviour<TimeManager>.Instance.QuitTime);
            }
            else
            {
                BaseManagerBehaviour<MiniGameManager>.Instance.LifeTime += (BaseManagerBehaviour<TimeManager>.Instance.CurrentTime - BaseManagerBehaviour<TimeManager>.Instance.QuitTime);
                BaseManagerBehaviour<MiniGameManager>.Instance.IsEnableLifeTimeUpdate = true;
                // In this branch, the static TmpRealtimeSinceStartup values are also zeroed for
                // both managers.
                MiniGameManager.TmpRealtimeSinceStartup = 0;

                BaseManagerBehaviour<FeverManager>.Instance.LifeTime += (BaseManagerBehaviour<TimeManager>.Instance.CurrentTime - BaseManagerBehaviour<TimeManager>.Instance.QuitTime);
                BaseManagerBehaviour<FeverManager>.Instance.IsEnableLifeTimeUpdate = true;
                FeverManager.TmpRealtimeSinceStartup = 0;

                BaseManagerBehaviour<EnemyManager>.Instance.OnWakeUpAddHomeEnemies(BaseManagerBehaviour<TimeManager>.Instance.CurrentTime - BaseManagerBehaviour<TimeManager>.Instance.QuitTime);
            }

            // The game start time is taken once the connection has set the clock.
            BaseManagerBehaviour<ThirdPartyManager>.Instance.GameStartDate = BaseManagerBehaviour<TimeManager>.Instance.CurrentTime;

            // Set last, after every credit is applied, so OnDrowTextComplete cannot report success
            // before the time is credited.
            Instance.IsConnectingComplete = true;
        }

        private void LoadingTextStart()
        {
            Instance.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("Loading", ".", ".", "."));
        }

        private bool IsConnectingComplete { get; set; }
        private bool IsConnectingError { get; set; }

        /// <summary>
        /// Sets IsConnectingError or, through ConnectingComplete, IsConnectingComplete; the success
        /// flag is never set on a failed path.
        /// </summary>
        private IEnumerator ConnectingCheck()
        {
            if (UtilityManager.IsNetworkTimeMode)
            {
                // Yielding on the nested coroutine waits until the internet check has run its
                // callback, so the error flag below is current.
                yield return BaseManagerBehaviour<GameManager>.Instance.StartCoroutine(BaseManagerBehaviour<UtilityManager>.Instance.OnCheckInternetConnection(
                    (isConectedInternet, errorType) =>
                    {
                        if (!isConectedInternet)
                        {
                            Instance.IsConnectingError = true;
                            iTween.Stop(Instance.GameMasterParent.gameObject);
                            BaseManagerBehaviour<UtilityManager>.Instance.OnErrorMessage(errorType);
                        }
                    }
                ));

                // The time is fetched only after the check succeeded, so a failed attempt credits
                // no time.
                if (Instance.IsConnectingError)
                {
                    yield break;
                }

                // Success of the time fetch leads to ConnectingComplete; failure sets the error
                // flag, stops the spin and reports INTERNET_TIME_ERROR.
                yield return BaseManagerBehaviour<GameManager>.Instance.StartCoroutine(BaseManagerBehaviour<TimeManager>.Instance.WWWNetworkTime(
                    (isWWWTimeSuccess) =>
                    {
                        if (isWWWTimeSuccess)
                        {
                            Instance.ConnectingComplete();
                        }
                        else
                        {
                            Instance.IsConnectingError = true;
                            iTween.Stop(Instance.GameMasterParent.gameObject);
                            BaseManagerBehaviour<UtilityManager>.Instance.OnErrorMessage(UtilityManager.ErrorType.INTERNET_TIME_ERROR);
                        }
                    }
                ));
            }
            else
            {
                // Estimates the start moment in ticks as the local clock minus the seconds since
                // startup. Example: 2.5 seconds since startup subtracts 25,000,000 ticks.
                BaseManagerBehaviour<TimeManager>.Instance.WakeUpTime = (DateTime.Now.Ticks - (long)(Time.realtimeSinceStartup * TimeSpan.TicksPerSecond));
                Instance.ConnectingComplete();
            }
        }

        #region ITween
        /// <summary>
        /// Interpolates the background from clear to black over 0.3 seconds. Update and completion
        /// are called by name on Instance's game object, and completeAction is passed through as
        /// the completion parameter.
        /// </summary>
        public void ITweenFadeIn(Action completeAction)
        {
            iTween.ValueTo(Instance.BackgroundImage.gameObject, iTween.Hash(
                "from", Color.clear,
                "to", Color.black,
                "time", 0.3f,
                "looptype", iTween.LoopType.none,
                "easetype", iTween.EaseType.linear,
                "onupdate", "ITweenFadeUpdate",
                "onupdatetarget", Instance.gameObject,
                "oncomplete", "ITweenFadeComplete",
                "oncompletetarget", Instance.gameObject,
                "oncompleteparams", completeAction
            ));
        }

        private void ITweenFadeUpdate(Color color)
        {
            Instance.BackgroundImage.color = color;
        }

        private void ITweenFadeComplete(Action completeAction)
        {
            // A null action is allowed and simply ends the fade with nothing more to run.
            if (completeAction != null)
            {
                completeAction();
            }
        }
        #endregion
    }
}
