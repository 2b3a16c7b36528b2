/*
 * Loads enemy and enemy-builder definitions and keeps a population of enemies on the home screen.
 * The live count is stored in player prefs and capped by StoreManager's current builder Count.
 * InstantiateEnemy raises the count and OnDisableEnemy lowers it. Offline time in ticks is turned
 * into extra enemies (seconds divided by the builder's InitSpeed), which either raise the stored
 * count or are spawned one per step of an iTween value tween. Spawning is driven by tweens on this
 * object: when the initial tween completes, a self-rescheduling delay loop starts, and each tween
 * start first stops every tween on the object so only one chain runs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solleren
{
	public class EnemyManager : BaseManagerBehaviour<EnemyManager>
	{
		/// <summary>
		/// This sets the state given to EnemyController.CurrentEnemyAnimation. This class only
		/// assigns INSTANTIATE and INHALE.
		/// </summary>
		public enum EnemyAnimation
		{
			NONE = 0,
			INSTANTIATE,
			INHALE,
			WALK_R,
			WALK_L,
			DEAD,
			BATTLE,
		}
		
		/// <summary>
		/// The dictionaries are keyed by each definition's Key, so a duplicate key in the JSON
		/// makes Dictionary.Add throw. UnLockEnemyKeys limits which Enemies entries can spawn.
		/// </summary>
		public static Dictionary<string, EnemyClass> Enemies = new Dictionary<string, EnemyClass>();
		public static List<string> UnLockEnemyKeys = new List<string>();
		public static Dictionary<string, EnemyBuilderClass> EnemyBuilders = new Dictionary<string, EnemyBuilderClass>();
		
		/// <summary>
		/// The getter defaults to 0. The setter ignores negative values, so decrementing from 0
		/// leaves the stored count at 0.
		/// </summary>
		public int CurrentEnemyCount { get { return PlayerPrefs.GetInt("skcec", 0); } set { if(value >= 0) { PlayerPrefs.SetInt("skcec", value); } } }  
		public string CurretnBattleEnemyKey { get; set; }
		
		protected override void Awake()
		{
			base.Awake();

			// The dictionaries are static, so they are cleared first, or a second Awake would hit
			// duplicate keys in Add.
			Enemies.Clear();
			foreach(JsonNode node in BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.ENEMIES))
			{
				EnemyClass enemyClass = new EnemyClass(node);
				Enemies.Add(enemyClass.Key, enemyClass);
			}
			
			EnemyBuilders.Clear();
			foreach(JsonNode node in BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.ENEMY_BUILDERS))
			{
				EnemyBuilderClass enemyBuilder = new EnemyBuilderClass(node);
				EnemyBuilders.Add(enemyBuilder.Key, enemyBuilder);
				
				// This keeps the builder with the largest Count seen so far, compared against the
				// builder StoreManager already held, which therefore must not be null. On a tie,
				// the earlier builder stays.
				if(BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.Count < enemyBuilder.Count)
				{
					BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder = enemyBuilder;
				}
			}
		}

		/// <summary>
		/// instantiate enemy
		/// </summary>
		private void InstantiateEnemy(EnemyClass enemyData)
		{
			// The spawn is counted as soon as it is attempted, before the prefab lookup.
			CurrentEnemyCount++;
			// After the store tutorial ends, Random.Range returns a float from 0 to 100, so the
			// roughly 5% of rolls below 5 use the EnemyGold prefab instead of the chosen enemy.
			string enemyKey = BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded && 5f > Random.Range(0f, 100f) ? "EnemyGold" : enemyData.Key;
			
			GameObject prefab = BaseManagerBehaviour<LoadManager>.Instance.GetPrefab(enemyKey, true);
			if(prefab == null)
			{
				return;
			}
			prefab.name = enemyKey;

			GameObject enemyGO = Instantiate(prefab, HomeUIController.CanvasRespawnAnchors.Min, Quaternion.identity);
			enemyGO.name = enemyKey;
			enemyGO.layer = LayerMask.NameToLayer("Enemy");
			enemyGO.tag = "Enemy";
			// The enemy starts at zero scale at the respawn anchors' Min point. What follows is
			// left to the INSTANTIATE state set on its EnemyController.
			enemyGO.transform.localScale = Vector3.zero;
			enemyGO.transform.SetParent(BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent, false);
			enemyGO.GetComponent<EnemyController>().CurrentEnemyAnimation = EnemyManager.EnemyAnimation.INSTANTIATE;
		}

		/// <summary>
		/// static current raycast enemy game object
		/// </summary>
		public static GameObject CurrentRayCastEnemyGO { get; set; }
		
		/// <summary>
		/// on disable enemy
		/// </summary>
		public void OnDisableEnemy()
		{
			// The count goes through the clamping setter, so it never goes below 0.
			BaseManagerBehaviour<EnemyManager>.Instance.CurrentEnemyCount--;
		}
		
		/// <summary>
		/// on destroy enemy
		/// </summary>
		public void OnDestroyEnemy(GameObject enemyGO)
		{
			Destroy(enemyGO);
			enemyGO = null;
		}
		
		/// <summary>
		/// on inhale enemies
		/// </summary>
		public void OnInhaleEnemies()
		{
			// The spawn loop reschedules itself only through tweens on this object, so stopping
			// them halts spawning until something restarts the routine.
			iTween.Stop(BaseManagerBehaviour<EnemyManager>.Instance.gameObject);
			BaseUIControllerBehaviour<HomeUIController>.Instance.OnPlayUIAnimation(HomeUIController.HomeUIAnimationType.BUILD_ENEMY_INHALE);
			
			foreach(Transform t in BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent)
			{
				// Only children tagged Enemy, as InstantiateEnemy tags them, are switched to
				// INHALE.
				if(t.tag == "Enemy")
				{
					(t).GetComponent<EnemyController>().CurrentEnemyAnimation = EnemyManager.EnemyAnimation.INHALE;
				}
			}
		}
		
		/// <summary>
		/// on awake add convert time to count
		/// </summary>
		public void OnAwakeAddConvertTimeToCount(long time)
		{
			// Ticks become seconds, and seconds become a number of enemies. For example, 600 s of
			// ticks with InitSpeed 5 gives 120. With a cap of 50 and a count of 10, 10 + 120
			// reaches 50, so the count is set to 50.
			int tmpAddedBonusCount = (int)(time / System.TimeSpan.TicksPerSecond);
			int addedBonusCount = (int)(tmpAddedBonusCount / BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.InitSpeed);
			
			// A count already above the cap is left as it is, not lowered.
			if(BaseManagerBehaviour<EnemyManager>.Instance.CurrentEnemyCount > BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.Count)
			{
				// nothing
			}
			else if(BaseManagerBehaviour<EnemyManager>.Instance.CurrentEnemyCount + addedBonusCount >= BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.Count)
			{
				BaseManagerBehaviour<EnemyManager>.Instance.CurrentEnemyCount = BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.Count;
			}
			else
			{
				BaseManagerBehaviour<EnemyManager>.Instance.CurrentEnemyCount += addedBonusCount;
			}
		}
		
		/// <summary>
		/// on random instantiate enemy
		/// </summary>
		public void OnRandomInstantiateEnemy()
		{
			// The integer Random.Range excludes its maximum, so every unlocked key is equally
			// likely. An empty UnLockEnemyKeys makes the list indexer throw.
			int count = Random.Range(0, UnLockEnemyKeys.Count);
			BaseManagerBehaviour<EnemyManager>.Instance.InstantiateEnemy(Enemies[UnLockEnemyKeys[count]]);
			return;
		}
		
		/// <summary>
		/// on init home enemies
		/// </summary>
		public void OnInitHomeEnemies()
		{
			// The stored count is set to 0 and then rebuilt: the tween spawns initTotCount
			// enemies, and each InstantiateEnemy adds one back, so the saved number ends up
			// matched by live objects.
			int initTotCount = BaseManagerBehaviour<EnemyManager>.Instance.CurrentEnemyCount;
			BaseManagerBehaviour<EnemyManager>.Instance.CurrentEnemyCount = 0;
			BaseManagerBehaviour<EnemyManager>.Instance.ITweenInitHomeEnemiesStart(initTotCount);
		}
		
		/// <summary>
		/// i tween init home enemies start
		/// </summary>
		private void ITweenInitHomeEnemiesStart(int to)
		{
			iTween.Stop(BaseManagerBehaviour<EnemyManager>.Instance.gameObject);
			m_ITweenInitHomeEnemyCountup = 0;
			
			// The tween lasts to × 0.1 s, so 30 enemies take 3 s, about one every 0.1 s. With to =
			// 0 the time is zero, and completion starts the routine loop at once.
			iTween.ValueTo(BaseManagerBehaviour<EnemyManager>.Instance.gameObject, iTween.Hash("from", 0, 
				"to", to, 
				"time", to * 0.1f, 
				"looptype", iTween.LoopType.none, 
				"easetype", iTween.EaseType.linear, 
				"onupdate", "ITweenInitHomeEnemiesUpdate", 
				"onupdatetarget", gameObject, 
				"oncomplete", "OnStartRoutineHomeEnemy", 
				"oncompletetarget", gameObject));
		}
		
		/// <summary>
		/// i tween init home enemies update
		/// </summary>
		private int m_ITweenInitHomeEnemyCountup = 0;
		private void ITweenInitHomeEnemiesUpdate(int value)
		{
			// An enemy spawns only when the tweened value changes, so frames that land on the same
			// value add nothing. Steps during the evolve, new-character or battle events are
			// skipped and never retried.
			if(m_ITweenInitHomeEnemyCountup != value)
			{
				m_ITweenInitHomeEnemyCountup = value;
				
				if(BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.PLAYER_EVOLVE
					&& BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.NEW_CHARACTER
					&& BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.ENEMY_BATTLE)
				{
					BaseManagerBehaviour<EnemyManager>.Instance.OnRandomInstantiateEnemy();
				}
			}
		}
		
		/// <summary>
		/// on wake up add home enemies
		/// </summary>
		public void OnWakeUpAddHomeEnemies(long time)
		{
			// The count is not reset here, so the spawns add to enemies already present. At or
			// above the cap, nothing spawns and the routine loop starts. A bonus that would
			// overshoot is trimmed: with count 45, cap 50 and bonus 20, only 5 spawn.
			int tmpAddedBonusCount = (int)(time / System.TimeSpan.TicksPerSecond);
			int addedBonusCount = (int)(tmpAddedBonusCount / BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.InitSpeed);
			
			if(BaseManagerBehaviour<EnemyManager>.Instance.CurrentEnemyCount >= BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.Count)
			{
				BaseManagerBehaviour<EnemyManager>.Instance.ITweenInitHomeEnemiesStart(0);
			}
			else if(BaseManagerBehaviour<EnemyManager>.Instance.CurrentEnemyCount + addedBonusCount >= BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.Count)
			{
				BaseManagerBehaviour<EnemyManager>.Instance.ITweenInitHomeEnemiesStart(BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.Count - BaseManagerBehaviour<EnemyManager>.Instance.CurrentEnemyCount);
			}
			else
			{
				BaseManagerBehaviour<EnemyManager>.Instance.ITweenInitHomeEnemiesStart(addedBonusCount);
			}
		}
		
		/// <summary>
		/// on start routine home enemy
		/// </summary>
		private static float _delayTime = 0f;
		public void OnStartRoutineHomeEnemy()
		{
			iTween.Stop(BaseManagerBehaviour<EnemyManager>.Instance.gameObject);
			if(!BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
			{
				// The normal delay is InitSpeed seconds. During fever, 0.04 s makes spawning much
				// faster.
				_delayTime = BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.InitSpeed;
			}
			else
			{
				_delayTime = 0.04f;
			}
			
			// This zero-length tween works only as a timer. After the delay, its completion calls
			// ITweenRoutineHomeEnemyComplete, and the empty update handler exists because the hash
			// names it.
			iTween.ValueTo(BaseManagerBehaviour<EnemyManager>.Instance.gameObject, iTween.Hash("from", 0, 
				"to", 0, 
				"time",  0, 
				"delay", _delayTime,
				"looptype", iTween.LoopType.none, 
				"easetype", iTween.EaseType.linear, 
				"onupdate", "ITweenRoutineHomeEnemyUpdate", 
				"onupdatetarget", BaseManagerBehaviour<EnemyManager>.Instance.gameObject, 
				"oncomplete", "ITweenRoutineHomeEnemyComplete", 
				"oncompletetarget", BaseManagerBehaviour<EnemyManager>.Instance.gameObject));
		}
		
		/// <summary>
		/// i tween routine home enemy update
		/// </summary>
		private void ITweenRoutineHomeEnemyUpdate()
		{
			
		}
		
		/// <summary>
		/// i tween routine home enemy complete
		/// </summary>
		private void ITweenRoutineHomeEnemyComplete()
		{
			// Outside fever, an enemy spawns only below the builder's Count and outside the
			// evolve, new-character, battle and battle-lose events. During fever the cap is 100,
			// and only evolve and new character block spawning.
			if(!BaseManagerBehaviour<FeverManager>.Instance.IsFeverActive)
			{
				if(CurrentEnemyCount < BaseManagerBehaviour<StoreManager>.Instance.CurrentEnemyBuilder.Count 
					&& BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.PLAYER_EVOLVE
					&& BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.NEW_CHARACTER
					&& BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.ENEMY_BATTLE
					&& BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.ENEMY_BATTLE_LOSE
					&& BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.ENEMY_BATTLE_LOSE_RESULT
					&& BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.ENEMY_BATTLE_LOSE_TALK)
				{
					BaseManagerBehaviour<EnemyManager>.Instance.OnRandomInstantiateEnemy();
				}
			}
			else if(CurrentEnemyCount < 100
					&& BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.PLAYER_EVOLVE
					&& BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent != GameEvent.NEW_CHARACTER)
			{
				BaseManagerBehaviour<EnemyManager>.Instance.OnRandomInstantiateEnemy();
			}
			
			// The routine reschedules itself whether or not it spawned, so the loop runs until
			// tweens on this object are stopped.
			BaseManagerBehaviour<EnemyManager>.Instance.OnStartRoutineHomeEnemy();
		}
	}
}
