/*
 * Stores four tutorial steps as persisted flags and, at start, resets the player's coins, XP and
 * lives to fixed values chosen by the first unfinished step. A flag can only go from false to
 * true: setting it false does nothing. The first true write flushes PlayerPrefs and sends one
 * analytics event for that step. Once every step is done, Start changes nothing.
 */
using UnityEngine;

namespace Solleren
{
	public class TutorialManager : BaseManagerBehaviour<TutorialManager>
	{
		void Start()
		{
			// Each step before the store step gets the same reset: coin, XP and the dead count go
			// to 0, with 3 mini-game lives and 1 fever life.
			if(!Instance.IsTalkEnded)
			{
				BaseManagerBehaviour<GameManager>.Instance.CurrentCoin = 0;
				BaseManagerBehaviour<GameManager>.Instance.CurrentXp = 0;
				BaseManagerBehaviour<GameManager>.Instance.DeadCound = 0;
				BaseManagerBehaviour<MiniGameManager>.Instance.LifeCount = 3;
				BaseManagerBehaviour<MiniGameManager>.Instance.LifeTime = 0;
				BaseManagerBehaviour<FeverManager>.Instance.LifeCount = 1;
				BaseManagerBehaviour<FeverManager>.Instance.LifeTime = 0;
			}
			else if(!Instance.IsEnemiesTapEnded)
			{
				BaseManagerBehaviour<GameManager>.Instance.CurrentCoin = 0;
				BaseManagerBehaviour<GameManager>.Instance.CurrentXp = 0;
				BaseManagerBehaviour<GameManager>.Instance.DeadCound = 0;
				BaseManagerBehaviour<MiniGameManager>.Instance.LifeCount = 3;
				BaseManagerBehaviour<MiniGameManager>.Instance.LifeTime = 0;
				BaseManagerBehaviour<FeverManager>.Instance.LifeCount = 1;
				BaseManagerBehaviour<FeverManager>.Instance.LifeTime = 0;
			}
			else if(!Instance.IsEvolveEnded)
			{
				BaseManagerBehaviour<GameManager>.Instance.CurrentCoin = 0;
				BaseManagerBehaviour<GameManager>.Instance.CurrentXp = 0;
				BaseManagerBehaviour<GameManager>.Instance.DeadCound = 0;
				BaseManagerBehaviour<MiniGameManager>.Instance.LifeCount = 3;
				BaseManagerBehaviour<MiniGameManager>.Instance.LifeTime = 0;
				BaseManagerBehaviour<FeverManager>.Instance.LifeCount = 1;
				BaseManagerBehaviour<FeverManager>.Instance.LifeTime = 0;
			}
			else if(!Instance.IsStoreEnded)
			{
				// The store step instead grants 100 coins and 260 XP and leaves the dead count as
				// it is.
				BaseManagerBehaviour<GameManager>.Instance.CurrentCoin = 100;
				BaseManagerBehaviour<GameManager>.Instance.CurrentXp = 260;
				BaseManagerBehaviour<MiniGameManager>.Instance.LifeCount = 3;
				BaseManagerBehaviour<MiniGameManager>.Instance.LifeTime = 0;
				BaseManagerBehaviour<FeverManager>.Instance.LifeCount = 1;
				BaseManagerBehaviour<FeverManager>.Instance.LifeTime = 0;
			}
		}

		public bool IsTalkEnded
		{
			get
			{
				return PlayerPrefs.GetBool("sktte", false);
			}
			set
			{
				// The stored value is checked first, so repeated true writes neither flush again
				// nor resend the analytics event.
				if(value && !PlayerPrefs.GetBool("sktte", false))
				{
					PlayerPrefs.SetBool("sktte", true);
					PlayerPrefs.Flush();

					BaseManagerBehaviour<ThirdPartyManager>.Instance.AnalyticsTutorial("Talk");
				}
			}
		}

		public bool IsEnemiesTapEnded
		{
			get
			{
				return PlayerPrefs.GetBool("skteke", false);
			}
			set
			{
				if(value && !PlayerPrefs.GetBool("skteke", false))
				{
					PlayerPrefs.SetBool("skteke", true);
					PlayerPrefs.Flush();

					BaseManagerBehaviour<ThirdPartyManager>.Instance.AnalyticsTutorial("EnemiesKill");
				}
			}
		}

		public bool IsEvolveEnded
		{
			get
			{
				return PlayerPrefs.GetBool("sktlue", false);
			}
			set
			{
				if(value && !PlayerPrefs.GetBool("sktlue", false))
				{
					PlayerPrefs.SetBool("sktlue", true);
					PlayerPrefs.Flush();

					BaseManagerBehaviour<ThirdPartyManager>.Instance.AnalyticsTutorial("Evolve");
				}
			}
		}

		public bool IsStoreEnded
		{
			get
			{
				return PlayerPrefs.GetBool("sktse", false);
			}
			set
			{
				if(value && !PlayerPrefs.GetBool("sktse", false))
				{
					PlayerPrefs.SetBool("sktse", true);
					PlayerPrefs.Flush();

					BaseManagerBehaviour<ThirdPartyManager>.Instance.AnalyticsTutorial("Store");
				}
			}
		}
	}
}
