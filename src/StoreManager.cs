/*
 * Works out which enemy, enemy builder and minigame the player can buy next, and whether anything
 * in the store is affordable now. Awake rebuilds the static ExItems table from the EX_ITEMS JSON.
 * Start then walks the ENEMIES, ENEMY_BUILDERS and MINIGAMES lists in JSON order to find the first
 * unowned entry in each. Those keys and the completion flags are static, so every instance shares
 * them. The IsBuyAble properties combine them with the player's coins and minigame clear counts,
 * and lookups go through EnemyManager and MiniGameManager dictionaries, which must hold every key
 * the JSON lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Solleren {
	public class StoreManager : BaseManagerBehaviour<StoreManager> {
		public enum ExItemType{
			XP_UP_RATIO = 0,
			FEVER_ACTIVE_LIFE_TIME,
			FEVER_LIFE_COUNT,
		}

		/// <summary>
		/// Static, so Awake clears it before adding the items; a second load starts afresh.
		/// </summary>
		public static Dictionary<string,ExItemClass> ExItems = new Dictionary<string, ExItemClass>();

		/// <summary>
		/// An empty key means "not computed", and the getters below then fall back to the first
		/// JSON entry. The completion flags are only ever set to true in this class.
		/// </summary>
		static string s_NextBuyEnemyKey = string.Empty;
		static string s_NextBuyEnemyCountKey = string.Empty;
		static string s_NextBuyMiniGameKey = string.Empty;
		static string s_CurrentEnemyBuilderKey = string.Empty;
		static bool s_IsCompletedEnemy = false;
		static bool s_IsCompletedEnemyBuilder = false;
		static bool s_IsCompletedMiniGame = false;

		//初期化
		protected override void Awake ()
		{
			base.Awake ();

			//ExItem初期化
			ExItems.Clear();
			// Add throws on a duplicate Key, so the EX_ITEMS entries need unique keys.
			foreach(JsonNode node in LoadManager.Instance.GetJson(LoadManager.JsonType.EX_ITEMS)){
				ExItemClass item = new ExItemClass(node);
				ExItems.Add(item.Key, item);
			}
		}

		void Start () {
			// Runs after Awake, so ExItems is already filled when the first check runs.
			Instance.OnCheckNextBuyAbleGoods();
		}

		public bool IsBuyAbleGoods{
			get{
				// True when at least one category is both unlocked and affordable.
				return IsBuyAbleEnemy || IsBuyAbleEnemyBuilder || IsBuyAbleMiniGame || IsBuyAbleGacha;
			}
		}

		public bool IsBuyAbleEnemy{
			get{
				if(s_IsCompletedEnemy) return false;

				// A MiniGameKey of "none" means the item has no unlock requirement. Otherwise the
				// named minigame must have been cleared at least ClearCount times before the price
				// is compared with the coins. For example, a requirement of 3 with 2 clears
				// returns false however many coins the player has.
				if(!string.Equals(Instance.NextBuyEnemy.Openlimitation.MiniGameKey,"none")){
					MiniGameClass clearMiniGame = MiniGameManager.MiniGames[Instance.NextBuyEnemy.Openlimitation.MiniGameKey];
					if(Instance.NextBuyEnemy.Openlimitation.ClearCount <= clearMiniGame.ClearCount){
						return Instance.NextBuyEnemy.Price <= GameManager.Instance.CurrentCoin;
					}
				}else{
					return Instance.NextBuyEnemy.Price <= GameManager.Instance.CurrentCoin;
				}
				return false;
			}
		}

		public bool IsBuyAbleEnemyBuilder{
			get{
				// Uses the same unlock and price rule as IsBuyAbleEnemy, applied to the next enemy
				// builder.
				if(s_IsCompletedEnemyBuilder) return false;

				if(!string.Equals(Instance.NextBuyEnemyCount.Openlimitation.MiniGameKey,"none")){
					MiniGameClass clearMiniGame = MiniGameManager.MiniGames[Instance.NextBuyEnemyCount.Openlimitation.MiniGameKey];
					if(Instance.NextBuyEnemyCount.Openlimitation.ClearCount <= clearMiniGame.ClearCount){
						return Instance.NextBuyEnemyCount.Price <= GameManager.Instance.CurrentCoin;
					}
				}else{
					return Instance.NextBuyEnemyCount.Price <= GameManager.Instance.CurrentCoin;
				}
				return false;
			}
		}

		public bool IsBuyAbleMiniGame{
			get{
				// Uses the same unlock and price rule, applied to the next minigame.
				if(s_IsCompletedMiniGame) return false;

				if(!string.Equals(Instance.NextBuyMiniGame.Openlimitation.MiniGameKey,"none")){
					MiniGameClass clearMiniGame = MiniGameManager.MiniGames[Instance.NextBuyMiniGame.Openlimitation.MiniGameKey];
					if(Instance.NextBuyMiniGame.Openlimitation.ClearCount <= clearMiniGame.ClearCount){
						return Instance.NextBuyMiniGame.Price <= GameManager.Instance.CurrentCoin;
					}
				}else{
					return Instance.NextBuyMiniGame.Price <= GameManager.Instance.CurrentCoin;
				}
				return false;
			}
		}

		/// <summary>
		/// 経験したかどうかで値段が変化
		/// まだ経験していない場合は安い
		/// </summary>
		/// <value><c>true</c> if is buy able gacha; otherwise, <c>false</c>.</value>
		public bool IsBuyAbleGacha{
			get{
				// Once every extra item is owned, the gacha is closed.
				if(Instance.GetableExItemList.Count == 0) return false;

				// The first gacha costs 140 and later ones cost 1000; with 500 coins, it is
				// affordable only before the first one.
				int gachaPrice = Instance.IsGachaExperienced ? 1000 : 140;
				return gachaPrice <= GameManager.Instance.CurrentCoin;
			}
		}

		public EnemyClass NextBuyEnemy{
			get{
				// When no next key is set, this falls back to the first JSON entry. After a check
				// finds everything owned, it therefore returns the first enemy, and IsBuyAbleEnemy
				// relies on s_IsCompletedEnemy to return false.
				if(string.IsNullOrEmpty(s_NextBuyEnemyKey)){
					s_NextBuyEnemyKey = LoadManager.Instance.GetJson(LoadManager.JsonType.ENEMIES)[0]["key"].Get<string>();
				}
				return EnemyManager.Enemies[s_NextBuyEnemyKey];
			}
		}

		public EnemyBuilderClass NextBuyEnemyCount{
			get{
				if(string.IsNullOrEmpty(s_NextBuyEnemyCountKey)){
					s_NextBuyEnemyCountKey = LoadManager.Instance.GetJson(LoadManager.JsonType.ENEMY_BUILDERS)[0]["key"].Get<string>();
				}
				return EnemyManager.EnemyBuilders[s_NextBuyEnemyCountKey];
			}
		}

		public MiniGameClass NextBuyMiniGame{
			get{
				if(string.IsNullOrEmpty(s_NextBuyMiniGameKey)){
					s_NextBuyMiniGameKey = LoadManager.Instance.GetJson(LoadManager.JsonType.MINIGAMES)[0]["key"].Get<string>();
				}
				return MiniGameManager.MiniGames[s_NextBuyMiniGameKey];
			}
		}

		public EnemyBuilderClass CurrentEnemyBuilder{
			get{
				// With no builder recorded yet, the first ENEMY_BUILDERS entry counts as current.
				if(string.IsNullOrEmpty(s_CurrentEnemyBuilderKey)){
					s_CurrentEnemyBuilderKey = LoadManager.Instance.GetJson(LoadManager.JsonType.ENEMY_BUILDERS)[0]["key"].Get<string>();
				}
				return EnemyManager.EnemyBuilders[s_CurrentEnemyBuilderKey];
			}
			set{
				s_CurrentEnemyBuilderKey = value.Key;
			}
		}

		public ArrayList GetableExItemList{
			get{
				// Builds a new list on each access, holding every item whose IsHave is false.
				ArrayList list = new ArrayList();
				foreach(ExItemClass item in ExItems.Values){
					if(!item.IsHave){
						list.Add(item);
					}
				}
				return list;
			}
		}

		public bool IsGachaExperienced{
			get{
				// Stored under "skge". Assigning false is ignored, so once the flag is set it
				// stays true.
				return PlayerPrefs.GetBool("skge",false);
			}
			set{
				if(value){
					PlayerPrefs.SetBool("skge",true);
					PlayerPrefs.Flush();
				}
			}
		}

		/// <summary>
		/// 次に買うための商品をチェックする
		/// </summary>
		public void OnCheckNextBuyAbleGoods(){
			Instance.OnCheckNextBuyAbleEnemy();
			Instance.OnCheckNextBuyAbleEnemyCount();
			Instance.OnCheckNextBuyAbleMiniGame();
		}

		/// <summary>
		/// 次に買うEnemyをチェック
		/// </summary>
		public void OnCheckNextBuyAbleEnemy(){
			// Clears the key, then scans in JSON order, and the first unowned enemy becomes the
			// next one. The last index is reached as owned only when every enemy is owned, and
			// that sets the completed flag. An empty list sets neither, so the key stays empty.
			s_NextBuyEnemyKey = string.Empty;
			JsonNode enemies = LoadManager.Instance.GetJson(LoadManager.JsonType.ENEMIES);
			for(int i=0;i<enemies.Count;i++){
				EnemyClass item = EnemyManager.Enemies[enemies[i]["key"].Get<string>()];
				if(!item.IsHave){
					s_NextBuyEnemyKey = item.Key;
					break;
				}else if(i + 1 == enemies.Count){
					s_IsCompletedEnemy = true;
				}
			}
		}

		/// <summary>
		/// 次に買うEnemyCountをチェック
		/// </summary>
		public void OnCheckNextBuyAbleEnemyCount(){
			s_NextBuyEnemyCountKey = string.Empty;
			JsonNode enemyCounts = LoadManager.Instance.GetJson(LoadManager.JsonType.ENEMY_BUILDERS);
			for(int i=0;i<enemyCounts.Count;i++){
				EnemyBuilderClass item = EnemyManager.EnemyBuilders[enemyCounts[i]["key"].Get<string>()];
				if(!item.IsHave){
					s_NextBuyEnemyCountKey = item.Key;
					break;
				}else{
					// Every owned builder overwrites CurrentEnemyBuilder, so it ends at the last
					// owned entry. For example, owned, owned, unowned makes the second current and
					// the third next.
					if(item.IsHave) Instance.CurrentEnemyBuilder = item;
					if(i + 1 == enemyCounts.Count){
						s_IsCompletedEnemyBuilder = true;
					}
				}
			}
		}

		/// <summary>
		/// 次に買うMiniGameをチェック
		/// </summary>
		public void OnCheckNextBuyAbleMiniGame(){
			// Same scan as OnCheckNextBuyAbleEnemy, over the MINIGAMES list.
			s_NextBuyMiniGameKey = string.Empty;
			JsonNode miniGames = LoadManager.Instance.GetJson(LoadManager.JsonType.MINIGAMES);
			for(int i=0;i<miniGames.Count;i++){
				MiniGameClass item = MiniGameManager.MiniGames[miniGames[i]["key"].Get<string>()];
				if(!item.IsHave){
					s_NextBuyMiniGameKey = item.Key;
					break;
				}else if(i + 1 == miniGames.Count){
					s_IsCompletedMiniGame = true;
				}
			}
		}

	}
}
