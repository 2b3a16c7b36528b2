/*
 * Keeps a game clock in ticks that does not follow later changes to the device clock: WakeUpTime
 * is fixed once per load, from network time or the device clock, and CurrentTime adds the real
 * seconds elapsed since the load mark. WWWNetworkTime sets WakeUpTime, and in network mode it also
 * resets the real-time and device-time marks. On pause or quit the current time is stored as
 * QuitTime. On resume after the store tutorial, the two elapsed measures are compared: a drift
 * over 10 seconds switches to CONNECTING, otherwise the away duration goes to EnemyManager.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Solleren
{
	public class TimeManager : BaseManagerBehaviour<TimeManager>
	{
		protected override void Awake()
		{
			base.Awake();
			// The device mark starts with the real-time mark (0, at start-up), so the drift check
			// holds before any network time resets both.
			LoadStartDeviceTimeSinceStartUp = System.DateTime.Now.AddSeconds(-Time.realtimeSinceStartup);
		}

		/// <summary>
		/// Pause and resume handling is skipped entirely while IsAwake is true.
		/// </summary>
		IEnumerator OnApplicationPause(bool isPause)
		{
			if(!Instance.IsAwake)
			{
				if(isPause)
				{
					Instance.QuitTime = Instance.CurrentTime;
					PlayerPrefs.Flush();

					BaseManagerBehaviour<MiniGameManager>.Instance.IsEnableLifeTimeUpdate = false;
					BaseManagerBehaviour<FeverManager>.Instance.IsEnableLifeTimeUpdate = false;
				}
				else if(BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
				{
					// Real elapsed seconds and device-clock elapsed seconds differ only if the
					// device clock was changed while paused; for example, 20 real seconds against
					// 3620 device seconds exceeds 10.
					if(System.Math.Abs(RealTimeSinceLoadStartReal - RealTimeSinceLoadStartDevice) > 10)
					{
						BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.CONNECTING, UIManager.SwitchAnimationType.NONE);
						yield break;
					}

					BaseManagerBehaviour<MiniGameManager>.Instance.IsEnableLifeTimeUpdate = true;
					BaseManagerBehaviour<FeverManager>.Instance.IsEnableLifeTimeUpdate = true;

					// The away time is in ticks, for example 30 seconds gives 300,000,000.
					BaseManagerBehaviour<EnemyManager>.Instance.OnWakeUpAddHomeEnemies(Instance.CurrentTime - Instance.QuitTime);
				}
			}

			yield break;
		}

		void OnApplicationQuit()
		{
			Instance.QuitTime = Instance.CurrentTime;
			PlayerPrefs.Flush();
		}

		public bool IsAwake
		{
			get
			{
				if(BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.AWAKE) return true;
				if(BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.CONNECTING && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.AWAKE) return true;
				// History entry 2 is read only when entry 1 is CONNECTED, because && stops at the
				// first false test.
				if(BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.CONNECTING && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.CONNECTED && BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[2] == GameEvent.AWAKE) return true;

				return false;
			}
		}

		public long WakeUpTime { get; set; }
		public long CurrentTime
		{
			get
			{
				// Ticks are 10,000,000 per second, so 2.5 elapsed seconds adds 25,000,000 to
				// WakeUpTime.
				return WakeUpTime + (long)(RealTimeSinceLoadStartReal * 10000000);
			}
		}
		public long QuitTime
		{
			get
			{
				// With no stored value the default is WakeUpTime, so the away time becomes the
				// whole time since load.
				return PlayerPrefs.GetLong("skqt", BaseManagerBehaviour<TimeManager>.Instance.WakeUpTime);
			}
			set
			{
				// Values earlier than WakeUpTime are raised to it, so a stored QuitTime never
				// precedes this load's start.
				if(value < BaseManagerBehaviour<TimeManager>.Instance.WakeUpTime)
					value = BaseManagerBehaviour<TimeManager>.Instance.WakeUpTime;

				PlayerPrefs.SetLong("skqt", value);
			}
		}

		private float LoadStartRealTimeSinceStartUp { get; set; }
		public static float RealTimeSinceLoadStartReal
		{
			get
			{
				return Time.realtimeSinceStartup - BaseManagerBehaviour<TimeManager>.Instance.LoadStartRealTimeSinceStartUp;
			}
		}

		private DateTime LoadStartDeviceTimeSinceStartUp { get; set; }

		float RealTimeSinceLoadStartDevice
		{
			get
			{
				return (float)(System.DateTime.Now - BaseManagerBehaviour<TimeManager>.Instance.LoadStartDeviceTimeSinceStartUp).TotalSeconds;
			}
		}

		public IEnumerator WWWNetworkTime(System.Action<bool> action)
		{
			// Outside network mode the marks are not reset, and WakeUpTime is simply set so that
			// CurrentTime equals the device clock now.
			if(!UtilityManager.IsNetworkTimeMode)
			{
				Instance.WakeUpTime = System.DateTime.Now.Ticks - (long)(RealTimeSinceLoadStartReal * 10000000);
				action(true);
				yield break;
			}

			string url = "http://nist.time.gov/actualtime.cgi?lzbc=siqm9b";

			var www = new WWW(url);
			// The request gets at most 3 real seconds, polled once per frame.
			var endTime = Time.realtimeSinceStartup + 3f;
			while(true)
			{
				if(www.isDone || endTime < Time.realtimeSinceStartup)
					break;

				yield return null;
			}

			// Both marks are reset together just before WakeUpTime is computed, so the elapsed
			// term below is near zero and the drift check restarts from here.
			Instance.LoadStartRealTimeSinceStartUp = Time.realtimeSinceStartup;
			Instance.LoadStartDeviceTimeSinceStartUp = System.DateTime.Now;
			// An answer without a readable time falls back to the device clock as a failed one does.
			long rawTime;
			if(www.isDone && www.error == null && www.text.IndexOf("timestamp") >= 0 && long.TryParse(Regex.Match(www.text, @"(?<=\btime=\x22)[^\x22]*").Value, out rawTime))
			{
				// The parsed value is divided by 1000 to get milliseconds, for example 1,500,000
				// becomes 1500 ms.
				double miliseconds = rawTime / 1000.0;
				// The 1970 epoch has an unspecified kind, which ToLocalTime treats as UTC before
				// converting it to local time.
				long networkUtcTime = new System.DateTime(1970, 1, 1).AddMilliseconds(miliseconds).ToLocalTime().Ticks;
				Instance.WakeUpTime = networkUtcTime - (long)(RealTimeSinceLoadStartReal * 10000000);

				action(true);
			}
			else
			{
				Instance.WakeUpTime = System.DateTime.Now.Ticks - (long)(RealTimeSinceLoadStartReal * 10000000);

				// The callback receives true on both paths, so callers cannot tell a network time
				// from a fallback.
				action(true);
			}
			www.Dispose();
		}
	}
}
