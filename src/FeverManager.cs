/*
 * Runs a timed fever mode and a stored life counter that refills with real time. While fever is
 * active on the home event, Update adds up frame time and ends fever after FeverActiveTime
 * seconds. Starting and ending fever switch the music and restart EnemyManager's spawn loop, so
 * its delay follows the new mode. When life-time updating is enabled and more than a second has
 * passed since the last checkpoint, the elapsed seconds are added in ticks to LifeTime, whose
 * setter turns time into lives up to FeverBaseLifeCount. Both parts run only after the store
 * tutorial has ended.
 */
using UnityEngine;

namespace Solleren
{
	public class FeverManager : BaseManagerBehaviour<FeverManager>
	{
		/// <summary>
		/// public is fever active
		/// </summary>
		[HideInInspector] public bool IsFeverActive = false;
		/// <summary>
		/// This holds the seconds of fever spent on the home event. It is zeroed when fever starts
		/// and when it ends.
		/// </summary>
		private float m_ActiveFeverDeltaTime = 0f;
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			if(BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
			{
				if(BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive && BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
				{
					BaseManagerBehaviour<FeverManager>.Instance.m_ActiveFeverDeltaTime += Time.deltaTime;
					// FeverActiveTime is read in seconds, so the default of 20 ends fever after 20
					// s of home time.
					if(BaseManagerBehaviour<FeverManager>.Instance.m_ActiveFeverDeltaTime >= BaseManagerBehaviour<FeverManager>.Instance.FeverActiveTime)
					{
						BaseManagerBehaviour<FeverManager>.Instance.OnEndFever();
					}
				}

				if(BaseManagerBehaviour<FeverManager>.Instance.IsEnableLifeTimeUpdate)
				{
					// Gains are batched until more than one second has passed. For example, 1.3 s
					// adds 13,000,000 ticks and moves the checkpoint, so smaller differences carry
					// over instead of being lost.
					float iDiffrence = TimeManager.RealTimeSinceLoadStartReal - TmpRealtimeSinceStartup;
					if(iDiffrence > 1.0f)
					{
						// The LifeTime setter turns each whole 18,000,000,000-tick block (1800 s)
						// into one life. For example, 20,000,000,000 ticks with LifeCount 0 and a
						// base count of 1 adds one life and stores the 2,000,000,000 remainder.
						// Once lives reach the base count, the stored time is zeroed.
						BaseManagerBehaviour<FeverManager>.Instance.LifeTime += (long)(iDiffrence * 10000000.0f);
						TmpRealtimeSinceStartup = TimeManager.RealTimeSinceLoadStartReal;
					}
				}
			}
		}
		
		/// <summary>
		/// static tmp realtime since startup
		/// </summary>
		public static float TmpRealtimeSinceStartup = 0.0f; 
		
		/// <summary>
		/// on start fever
		/// </summary>
		public void OnStartFever()
		{
			// The timer is reset before activation, so the fever length counts from this moment.
			BaseManagerBehaviour<FeverManager>.Instance.m_ActiveFeverDeltaTime = 0f;
			BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive = true;
			BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.FEVER);
			// The timer advances only during the HOME event, so fever switches to it with no
			// transition.
			BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.NONE);
			// Restarting the loop applies the 0.04 s fever delay right away instead of after the
			// current wait.
			BaseManagerBehaviour<EnemyManager>.Instance.OnStartRoutineHomeEnemy();
		}
		
		/// <summary>
		/// on end fever
		/// </summary>
		public void OnEndFever()
		{
			// Home music is restored only on the home event. Elsewhere, the current music is left
			// alone.
			if(BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.HOME)
			{
				BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.HOME);
			}

			BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive = false;
			BaseManagerBehaviour<FeverManager>.Instance.m_ActiveFeverDeltaTime = 0f;
			// This restarts the spawn loop so the normal InitSpeed delay replaces the fever delay.
			BaseManagerBehaviour<EnemyManager>.Instance.OnStartRoutineHomeEnemy();
			BaseUIControllerBehaviour<HomeUIController>.Instance.OnForceHomeUIDecoration(HomeUIController.HomeUIDecorationType.FEVER_TO_NORMAL);
		}

		#region 
		/// <summary>
		/// public play move ad date time
		/// </summary>
		private long PlayMoveAdDateTime { get { return PlayerPrefs.GetLong("skfpmad", 0); }  set{ if(value > 0) { PlayerPrefs.SetLong("skfpmad", value); PlayerPrefs.Flush(); } }  }
		/// <summary>
		/// This is true once at least 2 hours of ticks have passed since the stored time, which
		/// defaults to 0. Assigning false records the current time, and assigning true does
		/// nothing.
		/// </summary>
		public bool IsPlayableMovieAd { get { return new System.TimeSpan(BaseManagerBehaviour<TimeManager>.Instance.CurrentTime - BaseManagerBehaviour<FeverManager>.Instance.PlayMoveAdDateTime).TotalHours >= 2.0d; } set { if(!value) { BaseManagerBehaviour<FeverManager>.Instance.PlayMoveAdDateTime = BaseManagerBehaviour<TimeManager>.Instance.CurrentTime; } }  }
		public bool IsEnableLifeTimeUpdate { get; set; }
		
		/// <summary>
		/// public life count
		/// </summary>
		public int LifeCount { get { return PlayerPrefs.GetInt("skflc", 0); } set { if(value >= 0) { PlayerPrefs.SetInt("skflc", value); PlayerPrefs.Flush(); } } }
		
		/// <summary>
		/// public life time
		/// </summary>
		public long LifeTime { get { return PlayerPrefs.GetLong("skflt", 0); } set { if(!BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded) { return; } if(BaseManagerBehaviour<FeverManager>.Instance.LifeCount >= BaseManagerBehaviour<FeverManager>.Instance.FeverBaseLifeCount || value <= 0) { PlayerPrefs.SetLong("skflt", 0); return; } if(value < 18000000000) { PlayerPrefs.SetLong("skflt", value); } else { int count = (int)(value / 18000000000); if(BaseManagerBehaviour<FeverManager>.Instance.LifeCount + count <= BaseManagerBehaviour<FeverManager>.Instance.FeverBaseLifeCount) { BaseManagerBehaviour<FeverManager>.Instance.LifeCount += count; value -= (count * 18000000000); PlayerPrefs.SetLong("skflt", value); } else { BaseManagerBehaviour<FeverManager>.Instance.LifeCount = BaseManagerBehaviour<FeverManager>.Instance.FeverBaseLifeCount; PlayerPrefs.SetLong("skflt", 0); } } if(tmpLifeTime + 600000000 <= value || value < tmpLifeTime) { tmpLifeTime = value; PlayerPrefs.Flush(); } } }
		/// <summary>
		/// The setter flushes prefs only when LifeTime has grown by 600,000,000 ticks (60 s) since
		/// the last flush, or has dropped.
		/// </summary>
		private static long tmpLifeTime = 0;
		
		/// <summary>
		/// static fever active time
		/// </summary>
		private static long s_feverActiveTime = -1;
		/// <summary>
		/// The value is cached in a static after the first read, with a default of 20. The setter
		/// only raises it, so smaller values are ignored.
		/// </summary>
		public long FeverActiveTime { get { if(s_feverActiveTime < 0) { s_feverActiveTime = PlayerPrefs.GetLong("skfat", 20); } return s_feverActiveTime; } set { if(FeverActiveTime < value) { PlayerPrefs.SetLong("skfat", value); PlayerPrefs.Flush(); s_feverActiveTime = value; } } }
		
		/// <summary>
		/// static fever base life count
		/// </summary>
		private static int s_FeverBaseLifeCount = -1;
		/// <summary>
		/// This follows the same cache-and-only-raise rule, with a default of one life. It caps
		/// LifeCount in the LifeTime setter.
		/// </summary>
		public int FeverBaseLifeCount { get { if(s_FeverBaseLifeCount < 0) { s_FeverBaseLifeCount = PlayerPrefs.GetInt("skfblc", 1); } return s_FeverBaseLifeCount; } set { if(FeverBaseLifeCount < value) { PlayerPrefs.SetInt("skfblc", value); PlayerPrefs.Flush(); s_FeverBaseLifeCount = value; } } }
		#endregion
	}
}
