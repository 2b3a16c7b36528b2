/*
 * Gathers app-wide helpers around one shared instance: PlayerPrefs-backed flags, an internet
 * check, a native activity indicator with a five-second timeout, screenshot capture and cropping,
 * SNS sharing, Play Games leaderboards and a delayed invoke. Most members read and write state
 * through BaseManagerBehaviour<UtilityManager>.Instance and start their coroutines on the
 * GameManager instance rather than on this component. Sharing runs in this order: start the
 * indicator, capture a screenshot, then call NativePost.OnShare. The native side then reports back
 * through OnSNSSuccessComplete or OnSNSFailureComplete, which re-enable clicks and stop the
 * indicator. Screenshot files are named after a persisted counter under the persistent data path.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

namespace Solleren
{
	public class UtilityManager : BaseManagerBehaviour<UtilityManager>
	{
        /// <summary>
        /// PlayerPrefs keys for persisted values; renaming one leaves the value already stored
        /// under the old key unread.
        /// </summary>
        private const string PlayerPrefsKeyCameraCureShareDay = "skccsd";
        private const string PlayerPrefsKeyAppReview = "skare";
        private const string PlayerPrefsKeyAddCoinHideCommandState = "skachc";
        private const string PlayerPrefsKeyScreenShotCount = "skssc";
        private const string PlayerPrefsKeyIsUseLeaderBoard = "skiulb";
        /// <summary>
        /// Substituted for "{0}" in the localized SNSMessage text for both the Twitter and the LINE
        /// share.
        /// </summary>
        private const string SNSTwitter = "http://sharelink.example/b/r";
        /// <summary>
        /// Leaderboard id used by every Social.ReportScore call in OnLeaderBoard.
        /// </summary>
        private const string LeaderBoardId = "YOUR_LEADERBOARD_ID";

        /// <summary>
        /// Cropped sprite from the latest screenshot; the share lambda in OnScreenShotAndShare
        /// reads it after ScreenShot finishes.
        /// </summary>
        [HideInInspector] public Sprite ScreenShotSprite = null;
        
        /// <summary>
        /// Shared indicator state: the active flag is set by StartIndicator and cleared by
        /// OnIndicatorStop, and the counter holds whole seconds waited by the timeout loop.
        /// </summary>
        private bool m_isIndicatorActive = false;
        private float m_IndicatorDeltaTime = 0;

        /// <summary>
        /// Fixed to true; IsInternetUseable and OnCheckInternetConnection branch on IsNetworkMode.
        /// </summary>
        public static bool IsProductionMode
        {
            get
            {
                return true;
            }
        }

        public static bool IsNetworkMode
        {
            get
            {
                return true;
            }
        }

        public static bool IsNetworkTimeMode
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Registers the static SNS completion handlers as the Android callbacks that
        /// OnAndroidSuccessCallBack and OnAndroidFailureCallBack invoke; the coroutine then ends at
        /// once.
        /// </summary>
        private IEnumerator Start()
        {
            AndroidCallBackSuccess = OnSNSSuccessComplete;
            AndroidCallBackFailure = OnSNSFailureComplete;
            yield break;
        }

		/// <summary>
		/// Day number (TimeSpan.Days of the TimeManager clock) on which the camera-share bonus was
		/// last granted, where 0 means never. The setter ignores values of 0 or less, so a stored
		/// day can be replaced by a later one but not cleared.
		/// </summary>
		private int CameraCureShareDay
		{
			get
			{
				return PlayerPrefs.GetInt(PlayerPrefsKeyCameraCureShareDay, 0);
			}

			set
			{
				if (value <= 0)
				{
					return;
				}

				PlayerPrefs.SetInt(PlayerPrefsKeyCameraCureShareDay, value);
				PlayerPrefs.Flush();
			}
		}

		/// <summary>
		/// True when today's day number equals the stored one, which limits the bonus to once per
		/// day. For example, CurrentTime ticks of 3 days 5 hours give Days 3, and a stored 3
		/// returns true. Assigning false does nothing, so the flag turns false only when the day
		/// changes.
		/// </summary>
		public bool IsAddedFeverLifeCountToCameraCureShare
		{
			get
			{
				TimeSpan timeSpan = new TimeSpan(BaseManagerBehaviour<TimeManager>.Instance.CurrentTime);
				return timeSpan.Days == BaseManagerBehaviour<UtilityManager>.Instance.CameraCureShareDay;
			}

			set
			{
				if (value)
				{
					TimeSpan timeSpan = new TimeSpan(BaseManagerBehaviour<TimeManager>.Instance.CurrentTime);
					BaseManagerBehaviour<UtilityManager>.Instance.CameraCureShareDay = timeSpan.Days;
				}
			}
		}

		/// <summary>
		/// One-way latch: assigning true writes and flushes once, and assigning false is ignored,
		/// so once set it stays true.
		/// </summary>
		public bool IsAppReviewed
		{
			get
			{
				return PlayerPrefs.GetBool(PlayerPrefsKeyAppReview, false);
			}

			set
			{
				if (value == true)
				{
					if (PlayerPrefs.GetBool(PlayerPrefsKeyAppReview, false) == false)
					{
						PlayerPrefs.SetBool(PlayerPrefsKeyAppReview, true);
						PlayerPrefs.Flush();
					}
				}
			}
		}

		/// <summary>
		/// Same one-way latch as IsAppReviewed, under its own key.
		/// </summary>
		public bool IsAddCoinHideCommanded
		{
			get
			{
				return PlayerPrefs.GetBool(PlayerPrefsKeyAddCoinHideCommandState, false);
			}

			set
			{
				if (value == true)
				{
					if (PlayerPrefs.GetBool(PlayerPrefsKeyAddCoinHideCommandState, false) == false)
					{
						PlayerPrefs.SetBool(PlayerPrefsKeyAddCoinHideCommandState, true);
						PlayerPrefs.Flush();
					}
				}
			}
		}

        /// <summary>
        /// Reachability only: LAN or carrier data counts as usable, while NotReachable and any
        /// other value do not. It does not prove a server answers, which is why
        /// OnCheckInternetConnection follows it with a real request.
        /// </summary>
        private bool IsInternetUseable()
        {
            if (IsNetworkMode == false)
            {
                return true;
            }

            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return true;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return true;
                case NetworkReachability.NotReachable:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reports to action as (ok, error): NONE on success, INTERNET_USEABLE_ERROR when no
        /// network is reachable, INTERNET_CONNECTION_ERROR when the request fails. Each path calls
        /// action exactly once.
        /// </summary>
        public IEnumerator OnCheckInternetConnection(Action<bool, ErrorType> action)
        {
            if (IsNetworkMode == false)
            {
                action(true, ErrorType.NONE);
                yield break;
            }

            if (BaseManagerBehaviour<UtilityManager>.Instance.IsInternetUseable())
            {
                WWW www = new WWW("https://google.com");
                yield return www;

                if (www.error == null)
                {
                    www.Dispose();
                    action(true, ErrorType.NONE);
                    yield break;
                }
                else
                {
                    www.Dispose();
                    action(false, ErrorType.INTERNET_CONNECTION_ERROR);
                }
            }
            else
            {
                action(false, ErrorType.INTERNET_USEABLE_ERROR);
            }
        }

        /// <summary>
        /// Passing false shows the spinner without the timeout; either way the caller must end it
        /// with OnIndicatorStop.
        /// </summary>
        public void OnIndicatorStart(bool useErrorHandling = true)
        {
            BaseManagerBehaviour<GameManager>.Instance.StartCoroutine(StartIndicator(useErrorHandling));
        }

        /// <summary>
        /// Shows the native large spinner and, when error handling is on, checks the shared flag
        /// once per real-time second. The counter goes 0,1,2,3,4 across waits, so about five
        /// seconds after start, if OnIndicatorStop has not run, it stops the spinner and switches
        /// to the script-error dialog. If the game is in MINIGAME_PREPARE or DIALOG_FEVER_PREPARE
        /// at that point, it also requests an AdMob movie.
        /// </summary>
        private IEnumerator StartIndicator(bool useErrorHandling)
        {
            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
            Handheld.StartActivityIndicator();

            BaseManagerBehaviour<UtilityManager>.Instance.m_IndicatorDeltaTime = 0;
            BaseManagerBehaviour<UtilityManager>.Instance.m_isIndicatorActive = true;

            yield return new WaitForEndOfFrame();

            if (useErrorHandling == false)
            {
                yield break;
            }

            // The flag and counter sit on the shared instance, so a second StartIndicator resets
            // the counter and both loops watch the same flag.
            while (BaseManagerBehaviour<UtilityManager>.Instance.m_isIndicatorActive)
            {
                if (BaseManagerBehaviour<UtilityManager>.Instance.m_IndicatorDeltaTime >= 5f)
                {
                    if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME_PREPARE || BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.DIALOG_FEVER_PREPARE)
                    {
                        BaseManagerBehaviour<ThirdPartyManager>.Instance.RequestAdMobMovie();
                    }
                    
                    Handheld.StopActivityIndicator();
                    BaseManagerBehaviour<UtilityManager>.Instance.OnErrorMessage(ErrorType.SCRIPT_ERROR);
                    break;
                }

                BaseManagerBehaviour<UtilityManager>.Instance.m_IndicatorDeltaTime++;

                // A real-time wait keeps the timeout running even when Time.timeScale is zero.
                yield return new WaitForSecondsRealtime(1);
            }

            yield break;
        }

        /// <summary>
        /// Clearing the flag makes any timeout loop exit at its next check; the spinner is hidden
        /// immediately.
        /// </summary>
        public void OnIndicatorStop()
        {
            BaseManagerBehaviour<UtilityManager>.Instance.m_isIndicatorActive = false;
            Handheld.StopActivityIndicator();
        }

        /// <summary>
        /// Cached in the static _ScreenShotCount, where -1 means not yet loaded. The first read
        /// loads it from PlayerPrefs, and every write persists the value, flushes and updates the
        /// cache.
        /// </summary>
        private int ScreenShotCount
        {
            get
            {
                if (_ScreenShotCount < 0)
                {
                    _ScreenShotCount = PlayerPrefs.GetInt(PlayerPrefsKeyScreenShotCount, 0);
                }
                return _ScreenShotCount;
            }

            set
            {
                PlayerPrefs.SetInt(PlayerPrefsKeyScreenShotCount, value);
                PlayerPrefs.Flush();

                _ScreenShotCount = value;
            }
        }

        /// <summary>
        /// A count of 7 gives "7.png", which ScreenShotFilePath places under
        /// Application.persistentDataPath.
        /// </summary>
        private string ScreenShotFileName
        {
            get
            {
                return BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotCount + ".png";
            }
        }

        public string ScreenShotFilePath
        {
            get
            {
                return Application.persistentDataPath + "/" + BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotFileName;
            }
        }

        public void OnScreenShot(Vector2 maxAnchors, Vector2 minAnchors, Action action)
        {
            BaseManagerBehaviour<GameManager>.Instance.StartCoroutine(BaseManagerBehaviour<UtilityManager>.Instance.ScreenShot(maxAnchors, minAnchors, action));
        }

        /// <summary>
        /// Deletes any file for the current count, then increments the count so a fresh name is
        /// used, captures the screen under that name and polls each frame until the file appears.
        /// It then builds a cropped texture for the anchor rectangle, creates ScreenShotSprite from
        /// it, rewrites the file as the cropped PNG and calls action once that file exists.
        /// </summary>
        private IEnumerator ScreenShot(Vector2 maxAnchors, Vector2 minAnchors, Action action)
        {
            if (File.Exists(BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotFilePath) == true)
            {
                File.Delete(BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotFilePath);
            }

            while (File.Exists(BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotFilePath) == true)
            {
                yield return new WaitForEndOfFrame();
            }

            BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotCount++;
            // Only the bare file name is passed; the polling below expects the capture to appear
            // at ScreenShotFilePath.
            Application.CaptureScreenshot(BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotFileName);

            while (File.Exists(BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotFilePath) == false)
            {
                yield return new WaitForEndOfFrame();
            }

            // Anchors are screen fractions measured from the bottom-left. For example, min (0.1,
            // 0.2) and max (0.9, 0.8) on a 1080×1920 screen give an origin of (108, 384) and a
            // size of 864×1152.
            float pointX = minAnchors.x * Screen.width;
            float pointY = minAnchors.y * Screen.height;
            float width = (maxAnchors.x - minAnchors.x) * Screen.width;
            float height = (maxAnchors.y - minAnchors.y) * Screen.height;

            Texture2D tex2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

            yield return new WaitForEndOfFrame();

            yield return tex2D.LoadImage(File.ReadAllBytes(BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotFilePath));

            yield return new WaitForEndOfFrame();

            // ReadPixels copies the given rectangle of the current frame into this texture's
            // bottom-left corner, which is where GetPixels below reads from.
            tex2D.ReadPixels(new Rect(pointX, pointY, width, height), 0, 0, false);

            yield return new WaitForEndOfFrame();

            tex2D.Apply();

            // The (int) casts drop any fractional part of the cropped size, here and in the
            // GetPixels, SetPixels and sprite calls.
            Texture2D newTex2D = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);

            yield return new WaitForEndOfFrame();

            Color[] colors = tex2D.GetPixels(0, 0, (int)width, (int)height, 0);

            yield return new WaitForEndOfFrame();

            newTex2D.SetPixels(0, 0, (int)width, (int)height, colors);

            yield return new WaitForEndOfFrame();

            newTex2D.Apply();

            yield return new WaitForEndOfFrame();
            
            BaseManagerBehaviour<UtilityManager>.instance.ScreenShotSprite = Sprite.Create(newTex2D, new Rect(0, 0, (int)width, (int)height), Vector2.one * 0.5f);

            yield return new WaitForEndOfFrame();

            if (File.Exists(BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotFilePath) == true)
            {
                File.Delete(BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotFilePath);
            }

            while (File.Exists(BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotFilePath) == true)
            {
                yield return new WaitForEndOfFrame();
            }

            byte[] bytes = newTex2D.EncodeToPNG();
            Destroy(tex2D);
            Destroy(newTex2D);

            // Writes the cropped PNG under the same count, so ScreenShotFilePath now names the
            // crop.
            File.WriteAllBytes(BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotFilePath, bytes);

            while (File.Exists(BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotFilePath) == false)
            {
                yield return new WaitForEndOfFrame();
            }

            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// Records the target of the latest share request before the capture starts.
        /// </summary>
        private NativePost.SNSType CurrentSNSType
        {
            get;

            set;
        }

        /// <summary>
        /// Starts an untimed indicator, captures, then posts by type: Twitter gets the message and
        /// image, Facebook the image only, LINE the message only, and any other type posts nothing.
        /// The indicator is stopped later by the SNS completion callbacks, not here.
        /// </summary>
        public void OnScreenShotAndShare(Vector2 maxAnchors, Vector2 minAnchors, NativePost.SNSType type)
        {
            BaseManagerBehaviour<UtilityManager>.Instance.CurrentSNSType = type;
            BaseManagerBehaviour<UtilityManager>.Instance.OnIndicatorStart(false);
            BaseManagerBehaviour<UtilityManager>.Instance.OnScreenShot(maxAnchors, minAnchors, new Action(() =>
            {
                switch (type)
                {
                    case NativePost.SNSType.TWITTER:

                        NativePost.OnShare
                        (
                            "message", BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("SNSMessage").Replace("{0}", SNSTwitter),
                            "image", BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotSprite,
                            "snstype", NativePost.SNSType.TWITTER
                        );

                        break;
                    case NativePost.SNSType.FACEBOOK:

                        NativePost.OnShare
                        (
                            "image", BaseManagerBehaviour<UtilityManager>.Instance.ScreenShotSprite,
                            "snstype", NativePost.SNSType.FACEBOOK
                        );

                        break;
                    case NativePost.SNSType.LINE:

                        NativePost.OnShare
                        (
                            "message", BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("SNSMessage").Replace("{0}", SNSTwitter),
                            "snstype", NativePost.SNSType.LINE
                        );

                        break;
                }
            }));
        }

        /// <summary>
        /// The MonoPInvokeCallback attribute lets native code call this static method in AOT
        /// builds. During CAMERA it records today's share, adds one fever life and tells the camera
        /// UI. In the listed result events it shows the common footer again. Every path re-enables
        /// clicks and stops the indicator.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(NativePost.SuccessComplete))]
        public static void OnSNSSuccessComplete()
        {
            switch (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent)
            {
                case GameEvent.CAMERA:

					BaseManagerBehaviour<UtilityManager>.Instance.IsAddedFeverLifeCountToCameraCureShare = true;
					++BaseManagerBehaviour<FeverManager>.Instance.LifeCount;
					BaseControllerBehaviour<CameraUIController>.Instance.OnAddedFeverLifeCountComplete();

                    break;
                case GameEvent.MINIGAME2_WIN:
                case GameEvent.MINIGAME_LOSE:
                case GameEvent.ENEMY_BATTLE_LOSE:
                case GameEvent.NEW_CHARACTER:

                    BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.FOOTER, true, 0.2f, 0, null);

                    break;
            }

            BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
            BaseManagerBehaviour<UtilityManager>.Instance.OnIndicatorStop();

            Debug.Log("Success");
        }
        
        /// <summary>
        /// Same cleanup as the success callback, but CAMERA grants no reward.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(NativePost.FailureComplete))]
        public static void OnSNSFailureComplete()
        {
            switch (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent)
            {
                case GameEvent.CAMERA:
                    break;
                case GameEvent.MINIGAME2_WIN:
                case GameEvent.MINIGAME_LOSE:
                case GameEvent.ENEMY_BATTLE_LOSE:
                case GameEvent.NEW_CHARACTER:

                    BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.FOOTER, true, 0.2f, 0, null);

                    break;
            }

            BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
            BaseManagerBehaviour<UtilityManager>.Instance.OnIndicatorStop();

            Debug.Log("Failure");
        }

		/// <summary>
		/// Stored as the string form of a bool. The default false.ToString() keeps bool.Parse valid
		/// when the key is unset. Only true is ever written, so after the first SHOW, LOGIN and
		/// REPORT stay enabled.
		/// </summary>
		private bool IsUseLeaderBoard
		{
			get
			{
				return bool.Parse(PlayerPrefs.GetString(PlayerPrefsKeyIsUseLeaderBoard, false.ToString()));
			}

			set
			{
				if (value == true)
				{
					PlayerPrefs.SetString(PlayerPrefsKeyIsUseLeaderBoard, true.ToString());
				}
			}
		}

		public enum LeaderBoardType
		{
			LOGIN,
			SHOW,
			REPORT,
		}

		/// <summary>
		/// Activates the Play Games platform on every call. LOGIN authenticates only if not signed
		/// in, and REPORT submits CurrentXp only if signed in; both do nothing until SHOW has been
		/// used once.
		/// </summary>
		public void OnLeaderBoard(LeaderBoardType type)
		{
			PlayGamesPlatform.Activate();

			switch (type)
			{
				case LeaderBoardType.LOGIN:

					if (BaseManagerBehaviour<UtilityManager>.Instance.IsUseLeaderBoard == false)
					{
						break;
					}

					if (Social.localUser.authenticated == false)
					{
						Social.localUser.Authenticate((bool success) =>
						{
							if (success)
							{
								Debug.Log("Login Success");
							}
							else
							{
								Debug.Log("Login Failure");
							}
						});
					}

					break;
				case LeaderBoardType.REPORT:

					if (BaseManagerBehaviour<UtilityManager>.Instance.IsUseLeaderBoard == false)
					{
						break;
					}

					if (Social.localUser.authenticated == true)
					{
						Social.ReportScore(BaseManagerBehaviour<GameManager>.Instance.CurrentXp, LeaderBoardId, (bool success) =>
						{
							if (success)
							{
								Debug.Log("Report Success");
							}
							else
							{
								Debug.Log("Report Failure");
							}
						});
					}

					break;
				case LeaderBoardType.SHOW:

					// Enables leaderboard use and shows an untimed indicator. It then reports
					// CurrentXp, authenticating first if needed, and in the callback stops the
					// indicator, opens the leaderboard UI and re-enables clicks whether or not the
					// report succeeded. If authentication fails, it shows a dialog and re-enables
					// clicks when the dialog closes.
					BaseManagerBehaviour<UtilityManager>.Instance.IsUseLeaderBoard = true;
					BaseManagerBehaviour<UtilityManager>.Instance.OnIndicatorStart(false);

					if (Social.localUser.authenticated == true)
					{
						Social.ReportScore(BaseManagerBehaviour<GameManager>.Instance.CurrentXp, LeaderBoardId, (bool success) =>
						{
							BaseManagerBehaviour<UtilityManager>.Instance.OnIndicatorStop();
							Social.ShowLeaderboardUI();
							BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
						});
					}
					else
					{
						Social.localUser.Authenticate((bool authenticated) =>
						{
							if (authenticated == true)
							{
								Social.ReportScore(BaseManagerBehaviour<GameManager>.Instance.CurrentXp, LeaderBoardId, (bool success) =>
								{
									BaseManagerBehaviour<UtilityManager>.Instance.OnIndicatorStop();
									Social.ShowLeaderboardUI();
									BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
								});
							}
							else
							{
								BaseManagerBehaviour<UtilityManager>.Instance.OnIndicatorStop();

								DialogManager.Instance.SetLabel("Lavel", "Cancel", "OK");
								DialogManager.Instance.ShowSubmitDialog("GameCenter", BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("AuthError"), (bool result) =>
								{
									BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
								});
							}
						});
					}

					break;
			}
		}

        /// <summary>
        /// OnErrorMessage sends the three INTERNET_ values to the network-error dialog and
        /// SCRIPT_ERROR to the script-error dialog; NONE and MOVIE_AD_ERROR switch no event.
        /// </summary>
        public enum ErrorType
        {
            NONE,
            INTERNET_USEABLE_ERROR,
            INTERNET_CONNECTION_ERROR,
            INTERNET_TIME_ERROR,
            SCRIPT_ERROR,
            MOVIE_AD_ERROR,
        }

        /// <summary>
        /// Static cache behind ScreenShotCount; -1 marks it as not yet loaded from PlayerPrefs.
        /// </summary>
        private static int _ScreenShotCount = -1;

        public void OnErrorMessage(ErrorType errorType)
        {
            switch (errorType)
            {
                case ErrorType.INTERNET_USEABLE_ERROR:
                case ErrorType.INTERNET_CONNECTION_ERROR:
                case ErrorType.INTERNET_TIME_ERROR:

                    BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.DIALOG_NETWORK_ERROR);

                    break;
                case ErrorType.SCRIPT_ERROR:

                    BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.DIALOG_SCRIPT_ERROR);

                    break;
            }
        }

        /// <summary>
        /// Calls callback once waiteTime seconds of scaled frame time have passed outside the
        /// CONNECTING and CONNECTED events; entering either event restarts the wait from zero. For
        /// example, with waiteTime 2 and a CONNECTING spell starting at 1.5 s, a full 2 s more is
        /// needed after it ends.
        /// </summary>
        public void OnInvoke(Action callback, float waiteTime)
        {
            BaseManagerBehaviour<GameManager>.Instance.StartCoroutine(BaseManagerBehaviour<UtilityManager>.Instance.OnInvokeEnumerator(callback, waiteTime));
        }

        private IEnumerator OnInvokeEnumerator(Action callback, float waiteTime)
        {
            float deltaTime = 0;

            // The <= test makes even a waiteTime of 0 wait at least one frame.
            while (deltaTime <= waiteTime)
            {
                if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.CONNECTING && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.CONNECTED)
                {
                    deltaTime += Time.deltaTime;
                }
                else
                {
                    deltaTime = 0;
                }

                yield return new WaitForEndOfFrame();
            }

            callback();

            yield break;
        }

        /// <summary>
        /// Set in Start to OnSNSSuccessComplete and OnSNSFailureComplete, respectively, and called
        /// by the two Android entry points below.
        /// </summary>
        public NativePost.SuccessComplete AndroidCallBackSuccess
        {
            get;
            set;
        }

        public NativePost.FailureComplete AndroidCallBackFailure
        {
            get;
            set;
        }

        /// <summary>
        /// Android entry point; the string argument is ignored, and the registered handler runs
        /// only if it is set.
        /// </summary>
        public void OnAndroidSuccessCallBack(string callbackStr)
        {
            Debug.Log("@@@------OnAndroidSuccessCallBack");

            if (BaseManagerBehaviour<UtilityManager>.Instance.AndroidCallBackSuccess != null)
            {
                BaseManagerBehaviour<UtilityManager>.Instance.AndroidCallBackSuccess();
            }
        }

        public void OnAndroidFailureCallBack(string callbakStr)
        {
            Debug.Log("@@@------OnAndroidFailureCallBack");

            if (BaseManagerBehaviour<UtilityManager>.Instance.AndroidCallBackFailure != null)
            {
                BaseManagerBehaviour<UtilityManager>.Instance.AndroidCallBackFailure();
            }
        }
    }
}
