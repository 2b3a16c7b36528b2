/*
 * Plays particle effects for mini-game attacks, enemy touches, level-ups and XP and coin gains.
 * Attack and touch effects are pooled. Each request first scans its static list for a particle
 * system that has stopped playing, moves it to the target position and replays it. Only when none
 * is idle is a new copy made from a controller-supplied prefab and added to that list, so a pool
 * grows to the most effects that have played at once. Level-up effects are made per call and
 * destroyed after they finish, while the XP and coin effects are single scene particle systems
 * that are restarted or stopped in place.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solleren
{
	public class EffectManager : BaseManagerBehaviour<EffectManager>
	{
		/// <summary>
		/// The pools are static, so every instance shares them. Each list holds copies of one
		/// prefab only, and this class only adds entries, never removes them.
		/// </summary>
		private static List<ParticleSystem> pooledEnemyTouchEffects = new List<ParticleSystem>();
		private static List<ParticleSystem> pooledMGNormalAttackEffects = new List<ParticleSystem>();
		private static List<ParticleSystem> pooledMGMiddleAttackEffects = new List<ParticleSystem>();
		private static List<ParticleSystem> pooledMGBigAttackEffects = new List<ParticleSystem>();
		

		/// <summary>
		/// on mini game normal attack effect
		/// </summary>
		public void OnMGNormalAttackEffect(RectTransform rt)
		{
			// A false result means every pooled copy is still playing or the pool is empty, so a
			// fresh copy of the normal-attack prefab is created and added to the same pool.
			bool result = BaseManagerBehaviour<EffectManager>.Instance.OnMGAttackEffect(rt, pooledMGNormalAttackEffects);
			if(!result)
			{
				BaseManagerBehaviour<EffectManager>.Instance.InstantiateMGAttackEffect(rt, BaseControllerBehaviour<MiniGame2UIController>.Instance.MiniGameNormalAttackEffectGO, pooledMGNormalAttackEffects);
			}
		}
		
		/// <summary>
		/// on mini game middle attack effect
		/// </summary>
		public void OnMGMiddleAttackEffect(RectTransform rt)
		{
			// This uses the same reuse-first pattern, but with the middle-attack pool and prefab
			// kept apart from the other sizes.
			bool result = BaseManagerBehaviour<EffectManager>.Instance.OnMGAttackEffect(rt, pooledMGMiddleAttackEffects);
			if(!result)
			{
				BaseManagerBehaviour<EffectManager>.Instance.InstantiateMGAttackEffect(rt, BaseControllerBehaviour<MiniGame2UIController>.Instance.MiniGameMiddleAttackEffectGO, pooledMGMiddleAttackEffects);
			}
		}
		
		/// <summary>
		/// on mini game big attack effect
		/// </summary>
		public void OnMGBigAttackEffect(RectTransform rt)
		{
			bool result = BaseManagerBehaviour<EffectManager>.Instance.OnMGAttackEffect(rt, pooledMGBigAttackEffects);
			if(!result)
			{
				BaseManagerBehaviour<EffectManager>.Instance.InstantiateMGAttackEffect(rt, BaseControllerBehaviour<MiniGame2UIController>.Instance.MiniGameBigAttackEffectGO, pooledMGBigAttackEffects);
			}
		}
		
		/// <summary>
		/// instantiate mg attack effect
		/// </summary>
		private void InstantiateMGAttackEffect(RectTransform rt, GameObject effectGO, List<ParticleSystem> pSList)
		{
			// The position given here is overwritten below. SetParent with worldPositionStays
			// false keeps local values, so copying rt's anchors and anchoredPosition lines the
			// effect up with rt relative to the effect parent.
			GameObject go = Instantiate(effectGO, rt.anchoredPosition, Quaternion.identity);
			go.name = "Effect";
			go.transform.SetParent(BaseControllerBehaviour<MiniGame2UIController>.Instance.MiniGameAttackEffectParent, false);
			// Activation is forced in case the prefab object is inactive, because a particle
			// system on an inactive object does not play.
			go.SetActive(true);
			RectTransform goRT = (RectTransform)go.transform;
			goRT.anchorMin = rt.anchorMin;
			goRT.anchorMax = rt.anchorMax;
			goRT.anchoredPosition = rt.anchoredPosition;
			go.GetComponent<ParticleSystem>().Play();
			// The copy is added only after Play, so it is already busy. It becomes reusable once
			// isPlaying turns false.
			pSList.Add(go.GetComponent<ParticleSystem>());
		}
		
		/// <summary>
		/// on mg attack effect
		/// </summary>
		private bool OnMGAttackEffect(RectTransform rt, List<ParticleSystem> pSList)
		{
			// This takes the first entry that is not playing. Anchors are set before
			// anchoredPosition because anchoredPosition is measured from the anchors.
			for(int i = 0; i < pSList.Count; i++)
			{
				if(!pSList[i].isPlaying)
				{
					RectTransform pr = (RectTransform)pSList[i].transform;
					pr.anchorMin = rt.anchorMin;
					pr.anchorMax = rt.anchorMax;
					pr.anchoredPosition = rt.anchoredPosition;
					pSList[i].Play();
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// on level up effect
		/// </summary>
		public void OnLevelUpEffect()
		{
			// Without a current player object there is nothing to attach the effect to, so nothing
			// is created.
			if(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerGO == null)
			{
				return;
			}
			
			// The values passed here are a position 200 units down and a rotation of -90 degrees
			// about X. Because SetParent below keeps local values, they become an offset and
			// rotation relative to the player object.
			GameObject go = Instantiate(BaseUIControllerBehaviour<HomeUIController>.Instance.BaseLevelUpEffectPSGO, Vector3.down * 200f, Quaternion.Euler(Vector3.left * 90f));
			go.transform.SetParent(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerGO.transform, false);
			ParticleSystem ps = go.GetComponent<ParticleSystem>();
			ps.Play();
			// The lifetime is duration plus start lifetime. For example, a 1 s duration and a 2 s
			// lifetime give 3 s, so particles emitted at the end of the cycle can finish before
			// the object is removed.
			Destroy(go, ps.duration + ps.startLifetime);
		}
		
		/// <summary>
		/// instantiate enemy touch effect
		/// </summary>
		private void InstantiateEnemyTouchEffect(Vector2 anchoredPosition)
		{
			// This mirrors the mini-game instantiation, but uses the home UI's attack prefab and
			// effects parent and always feeds the single enemy-touch pool.
			GameObject go = Instantiate(BaseUIControllerBehaviour<HomeUIController>.Instance.BaseAttackEffectPSGO, anchoredPosition, Quaternion.identity);
			go.name = "Effect";
			go.transform.SetParent(BaseUIControllerBehaviour<HomeUIController>.Instance.EffectsParent, false);
			go.SetActive(true);
			RectTransform goRT = (RectTransform)go.transform;
			goRT.anchoredPosition = anchoredPosition;
			go.GetComponent<ParticleSystem>().Play();
			pooledEnemyTouchEffects.Add(go.GetComponent<ParticleSystem>());
		}
		
		/// <summary>
		/// on enemy touch effect
		/// </summary>
		private static RectTransform s_EnemyRT;
		/// <summary>
		/// These statics hold only the current call's state. Both are reset at the start of every
		/// call, and the flag records whether an idle pooled effect was found.
		/// </summary>
		private static bool s_IsPlayedEnemyTouchEffect = false;
		public void OnEnemyTouchEffect(Transform enemyTransform)
		{
			s_EnemyRT = (RectTransform)enemyTransform;
			s_IsPlayedEnemyTouchEffect = false;
			// The enemy's anchoredPosition is copied as is, so this assumes the enemy and the
			// effects share an equivalent parent layout.
			for(int i = 0; i < pooledEnemyTouchEffects.Count; i++)
			{
				if(!pooledEnemyTouchEffects[i].isPlaying)
				{
					s_IsPlayedEnemyTouchEffect = true;
					RectTransform goRT = (RectTransform)pooledEnemyTouchEffects[i].transform;
					goRT.anchoredPosition = s_EnemyRT.anchoredPosition;
					pooledEnemyTouchEffects[i].Play();
					break;
				}
			}
			if(!s_IsPlayedEnemyTouchEffect)
			{
				BaseManagerBehaviour<EffectManager>.Instance.InstantiateEnemyTouchEffect(s_EnemyRT.anchoredPosition);
			}
		}

		/// <summary>
		/// on add xp effect start
		/// </summary>
		public void OnAddXpEffectStart()
		{
			// If the effect is already running, it is stopped and played again so each new gain
			// restarts it instead of being ignored.
			if(!BaseUIControllerBehaviour<HomeUIController>.Instance.AddXpEffectPS.isPlaying)
			{
				BaseUIControllerBehaviour<HomeUIController>.Instance.AddXpEffectPS.Play();
			}
			else
			{
				BaseUIControllerBehaviour<HomeUIController>.Instance.AddXpEffectPS.Stop();
				BaseUIControllerBehaviour<HomeUIController>.Instance.AddXpEffectPS.Play();
			}
		}

		/// <summary>
		/// on add xp effect stop
		/// </summary>
		public void OnAddXpEffectStop()
		{
			// Stop is called only while the effect is playing, so calling this repeatedly is
			// harmless.
			if(BaseUIControllerBehaviour<HomeUIController>.Instance.AddXpEffectPS.isPlaying)
			{
				BaseUIControllerBehaviour<HomeUIController>.Instance.AddXpEffectPS.Stop();
			}
		}

		/// <summary>
		/// on add coin effect start
		/// </summary>
		public void OnAddCoinEffectStart()
		{
			// This follows the same restart-if-playing rule as the XP effect.
			if(!BaseUIControllerBehaviour<HomeUIController>.Instance.AddCoinEffectPS.isPlaying)
			{
				BaseUIControllerBehaviour<HomeUIController>.Instance.AddCoinEffectPS.Play();
			}
			else
			{
				BaseUIControllerBehaviour<HomeUIController>.Instance.AddCoinEffectPS.Stop();
				BaseUIControllerBehaviour<HomeUIController>.Instance.AddCoinEffectPS.Play();
			}
		}

		/// <summary>
		/// on add coin effect stop
		/// </summary>
		public void OnAddCoinEffectStop()
		{
			if(BaseUIControllerBehaviour<HomeUIController>.Instance.AddCoinEffectPS.isPlaying)
			{
				BaseUIControllerBehaviour<HomeUIController>.Instance.AddCoinEffectPS.Stop();
			}
		}
	}
}
