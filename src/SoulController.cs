/*
 * Flies a UI "soul" element from a start point to a target on the canvas with legacy animation
 * clips built at run time, then reacts when the clip's timed events fire. OnAnimationStart picks a
 * branch by type. Each branch sets the trail material colour and the label, reuses or creates the
 * named clip and rewrites its position and scale curves from the given start coordinates. It then
 * adds the completion events once, registers the clip and plays it. Unity calls the private
 * Animation... methods by name when those events fire, and they trigger sound, effects, UI updates
 * or enemy spawning and deactivate the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
	public class SoulController : MonoBehaviour
	{
		#region SerializeField
		[SerializeField]
		Animation SoulAnimation;
		[SerializeField]
		Text ValueText;
		[SerializeField]
		Material SoulTrailMat;
		#endregion

		#region Static Variable
		#endregion

		#region Variables
		/// <summary>
		/// Set only by the ENEMY_TO_XP branch and read later by AnimationEnemyToXpTrailComplete, so
		/// the amount survives the gap between starting the clip and its trail event; other
		/// branches leave the previous value untouched.
		/// </summary>
		int m_xp;
		#endregion

		#region Properties
		#endregion

		#region C# MonoBehaviour Callbacks
		#endregion

		#region Protected & Private Functions
		/// <summary>
		/// respawnX and respawnY are the anchored start position of the flight, and valueText is
		/// the number shown on the label; a type that matches no case does nothing.
		/// </summary>
		public void OnAnimationStart(SoulManager.SoulAnimationType type, float respawnX, float respawnY, int valueText)
		{
			switch (type)
			{
				case SoulManager.SoulAnimationType.ENEMY_TO_XP:
					SoulTrailMat.SetColor("_Color", SoulManager.Instance.XpTrailColor);
					ValueText.text = "+" + valueText;
					m_xp = valueText;

					bool isAddEventEnemyToXpSoul = false;
					bool isAddEventEnemyToXpTrail = false;
					// GetClip returns null before the clip has ever been added, so a new clip is
					// made and marked legacy, which the Animation component needs. Otherwise
					// ClearCurves drops the previous run's curves so the new start coordinates
					// replace them, but it leaves the events in place, which is why they are
					// checked below.
					AnimationClip animationClipEnemyToXp = SoulAnimation.GetClip("EnemyToXp");
					if (animationClipEnemyToXp == null)
					{
						animationClipEnemyToXp = new AnimationClip();
						animationClipEnemyToXp.legacy = true;
					}
					else
					{
						animationClipEnemyToXp.ClearCurves();
					}
					// X leaves respawnX, overshoots to 1.3 times it at 0.15 s with flat tangents,
					// and lands at 0.3 s on the centre of the XP arrive anchors; e.g. respawnX 100
					// passes 130, and anchors Min.x 400 and Max.x 500 give a landing x of 450.
					animationClipEnemyToXp.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.x", new AnimationCurve(new Keyframe(0, respawnX), new Keyframe(0.15f, respawnX * 1.3f, 0, 0), new Keyframe(0.3f, (HomeUIController.CanvasXpSoulArriveAnchors.Max.x + HomeUIController.CanvasXpSoulArriveAnchors.Min.x) / 2)));
					animationClipEnemyToXp.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.y", new AnimationCurve(new Keyframe(0, respawnY), new Keyframe(0.3f, (HomeUIController.CanvasXpSoulArriveAnchors.Max.y + HomeUIController.CanvasXpSoulArriveAnchors.Min.y) / 2)));
					// X and y scale pop from 0 to 1 in 0.06 s, hold until 0.24 s and shrink back
					// to 0 at 0.3 s, so the soul is invisible when it arrives; z is held at 1.
					animationClipEnemyToXp.SetCurve(string.Empty, typeof(Transform), "localScale.x", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.06f, 1), new Keyframe(0.24f, 1), new Keyframe(0.3f, 0)));
					animationClipEnemyToXp.SetCurve(string.Empty, typeof(Transform), "localScale.y", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.06f, 1), new Keyframe(0.24f, 1), new Keyframe(0.3f, 0)));
					animationClipEnemyToXp.SetCurve(string.Empty, typeof(Transform), "localScale.z", new AnimationCurve(new Keyframe(0, 1)));
					// The loop stops at the first event carrying either name. Both events are
					// always added together, so finding one means both are present and nothing is
					// added again on reuse.
					foreach (AnimationEvent animationEvent in animationClipEnemyToXp.events)
					{
						if (animationEvent.functionName == "AnimationEnemyToXpTrailComplete")
						{
							isAddEventEnemyToXpTrail = true;
							break;
						}
						else if (animationEvent.functionName == "AnimationEnemyToXpSoulComplete")
						{
							isAddEventEnemyToXpSoul = true;
							break;
						}
					}
					if (!isAddEventEnemyToXpSoul && !isAddEventEnemyToXpTrail)
					{
						AnimationEvent animationEnemyToXpSoulCompleteEvent = new AnimationEvent();
						animationEnemyToXpSoulCompleteEvent.functionName = "AnimationEnemyToXpSoulComplete";
						// The soul event fires at 0.3 s, the moment the curves reach the target,
						// and the trail event fires trailTime later, at 0.6 s with the current
						// value.
						animationEnemyToXpSoulCompleteEvent.time = 0.3f;
						animationClipEnemyToXp.AddEvent(animationEnemyToXpSoulCompleteEvent);

						AnimationEvent animationEnemyToXpTrailCompleteEvent = new AnimationEvent();
						animationEnemyToXpTrailCompleteEvent.functionName = "AnimationEnemyToXpTrailComplete";
						animationEnemyToXpTrailCompleteEvent.time = 0.3f + trailTime;
						animationClipEnemyToXp.AddEvent(animationEnemyToXpTrailCompleteEvent);
					}

					// Registers the clip under the same name that GetClip looks up, so the next
					// call of this branch finds and reuses it.
					SoulAnimation.AddClip(animationClipEnemyToXp, "EnemyToXp");
					SoulAnimation.Play("EnemyToXp");
					break;
				case SoulManager.SoulAnimationType.PLAYER_TO_COUNT:
					SoulTrailMat.SetColor("_Color", SoulManager.Instance.XpTrailColor);
					// The label shows the bare number without a plus sign, and m_xp is not updated
					// in this branch.
					ValueText.text = "" + valueText;

					bool isAddEventPlayerToCount = false;
					AnimationClip animationClipPlayerToCount = SoulAnimation.GetClip("PlayerToCount");
					if (animationClipPlayerToCount == null)
					{
						animationClipPlayerToCount = new AnimationClip();
						animationClipPlayerToCount.legacy = true;
					}
					else
					{
						animationClipPlayerToCount.ClearCurves();
					}
					// X stays at respawnX while y rises from one to one and a half DeformImage
					// heights above respawnY; e.g. height 200 and respawnY 50 move y from 250 to
					// 350.
					animationClipPlayerToCount.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.x", new AnimationCurve(new Keyframe(0, respawnX), new Keyframe(0.3f, respawnX)));
					animationClipPlayerToCount.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.y", new AnimationCurve(new Keyframe(0, respawnY + PlayerManager.Instance.CurrentPlayerData.DeformImage.Height), new Keyframe(0.3f, respawnY + PlayerManager.Instance.CurrentPlayerData.DeformImage.Height * 1.5f)));
					// Scale only grows from 0 to 1 here; the object is hidden afterwards by
					// AnimationPlayerToCountComplete, the single event added for this clip.
					animationClipPlayerToCount.SetCurve(string.Empty, typeof(Transform), "localScale.x", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, 1)));
					animationClipPlayerToCount.SetCurve(string.Empty, typeof(Transform), "localScale.y", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, 1)));
					animationClipPlayerToCount.SetCurve(string.Empty, typeof(Transform), "localScale.z", new AnimationCurve(new Keyframe(0, 1)));
					foreach (AnimationEvent animationEvent in animationClipPlayerToCount.events)
					{
						if (animationEvent.functionName == "AnimationPlayerToCountComplete")
						{
							isAddEventPlayerToCount = true;
							break;
						}
					}
					if (!isAddEventPlayerToCount)
					{
						AnimationEvent animationPlayerToCountCompleteEvent = new AnimationEvent();
						animationPlayerToCountCompleteEvent.functionName = "AnimationPlayerToCountComplete";
						animationPlayerToCountCompleteEvent.time = 0.3f + trailTime;
						animationClipPlayerToCount.AddEvent(animationPlayerToCountCompleteEvent);
					}

					SoulAnimation.AddClip(animationClipPlayerToCount, "PlayerToCount");
					SoulAnimation.Play("PlayerToCount");
					break;
				case SoulManager.SoulAnimationType.PLAYER_TO_BUILD:
					SoulTrailMat.SetColor("_Color", SoulManager.Instance.XpTrailColor);
					// A fixed star replaces the number, so valueText is ignored in this branch.
					ValueText.text = "★";

					bool isAddEventPlayerToBuild = false;
					bool isAddEventPlayerToBuildTrail = false;
					AnimationClip animationClipPlayerToBuild = SoulAnimation.GetClip("PlayerToBuild");
					if (animationClipPlayerToBuild == null)
					{
						animationClipPlayerToBuild = new AnimationClip();
						animationClipPlayerToBuild.legacy = true;
					}
					else
					{
						animationClipPlayerToBuild.ClearCurves();
					}
					// Same overshoot as the XP flight, but the target is the Min corner of
					// CanvasRespawnAnchors rather than a centre, and y starts one and a half
					// DeformImage heights above respawnY.
					animationClipPlayerToBuild.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.x", new AnimationCurve(new Keyframe(0, respawnX), new Keyframe(0.15f, respawnX * 1.3f, 0, 0), new Keyframe(0.3f, HomeUIController.CanvasRespawnAnchors.Min.x)));
					animationClipPlayerToBuild.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.y", new AnimationCurve(new Keyframe(0, respawnY + PlayerManager.Instance.CurrentPlayerData.DeformImage.Height * 1.5f), new Keyframe(0.3f, HomeUIController.CanvasRespawnAnchors.Min.y)));
					animationClipPlayerToBuild.SetCurve(string.Empty, typeof(Transform), "localScale.x", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.06f, 1), new Keyframe(0.24f, 1), new Keyframe(0.3f, 0)));
					animationClipPlayerToBuild.SetCurve(string.Empty, typeof(Transform), "localScale.y", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.06f, 1), new Keyframe(0.24f, 1), new Keyframe(0.3f, 0)));
					animationClipPlayerToBuild.SetCurve(string.Empty, typeof(Transform), "localScale.z", new AnimationCurve(new Keyframe(0, 1)));
					foreach (AnimationEvent animationEvent in animationClipPlayerToBuild.events)
					{
						if (animationEvent.functionName == "AnimationPlayerToBuildComplete")
						{
							isAddEventPlayerToBuild = true;
							break;
						}
						else if (animationEvent.functionName == "AnimationPlayerToBuildTrailComplete")
						{
							isAddEventPlayerToBuildTrail = true;
							break;
						}
					}
					if (!isAddEventPlayerToBuild && !isAddEventPlayerToBuildTrail)
					{
						AnimationEvent animationPlayerToBuildCompleteEvent = new AnimationEvent();
						animationPlayerToBuildCompleteEvent.functionName = "AnimationPlayerToBuildComplete";
						animationPlayerToBuildCompleteEvent.time = 0.3f;
						animationClipPlayerToBuild.AddEvent(animationPlayerToBuildCompleteEvent);

						AnimationEvent animationPlayerToBuildTrailCompleteEvent = new AnimationEvent();
						animationPlayerToBuildTrailCompleteEvent.functionName = "AnimationPlayerToBuildTrailComplete";
						animationPlayerToBuildTrailCompleteEvent.time = 0.3f + trailTime;
						animationClipPlayerToBuild.AddEvent(animationPlayerToBuildTrailCompleteEvent);
					}

					SoulAnimation.AddClip(animationClipPlayerToBuild, "PlayerToBuild");
					SoulAnimation.Play("PlayerToBuild");
					break;
				case SoulManager.SoulAnimationType.ENEMY_TO_COIN:
					// Uses the coin trail colour and flies to the centre of the coin arrive
					// anchors; m_xp is not updated.
					SoulTrailMat.SetColor("_Color", SoulManager.Instance.CoinTrailColor);
					ValueText.text = "+" + valueText;

					bool isAddEventEnemyToCoinSoul = false;
					bool isAddEventEnemyToCoinTrail = false;
					AnimationClip animationClipEnemyToCoin = SoulAnimation.GetClip("EnemyToCoin");
					if (animationClipEnemyToCoin == null)
					{
						animationClipEnemyToCoin = new AnimationClip();
						animationClipEnemyToCoin.legacy = true;
					}
					else
					{
						animationClipEnemyToCoin.ClearCurves();
					}
					animationClipEnemyToCoin.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.x", new AnimationCurve(new Keyframe(0, respawnX), new Keyframe(0.15f, respawnX * 1.3f, 0, 0), new Keyframe(0.3f, (HomeUIController.CanvasCoinSoulArriveAnchors.Max.x + HomeUIController.CanvasCoinSoulArriveAnchors.Min.x) / 2)));
					animationClipEnemyToCoin.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.y", new AnimationCurve(new Keyframe(0, respawnY), new Keyframe(0.3f, (HomeUIController.CanvasCoinSoulArriveAnchors.Max.y + HomeUIController.CanvasCoinSoulArriveAnchors.Min.y) / 2)));
					animationClipEnemyToCoin.SetCurve(string.Empty, typeof(Transform), "localScale.x", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.06f, 1), new Keyframe(0.24f, 1), new Keyframe(0.3f, 0)));
					animationClipEnemyToCoin.SetCurve(string.Empty, typeof(Transform), "localScale.y", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.06f, 1), new Keyframe(0.24f, 1), new Keyframe(0.3f, 0)));
					animationClipEnemyToCoin.SetCurve(string.Empty, typeof(Transform), "localScale.z", new AnimationCurve(new Keyframe(0, 1)));
					foreach (AnimationEvent animationEvent in animationClipEnemyToCoin.events)
					{
						if (animationEvent.functionName == "AnimationEnemyToCoinTrailComplete")
						{
							isAddEventEnemyToCoinTrail = true;
							break;
						}
						else if (animationEvent.functionName == "AnimationEnemyToCoinSoulComplete")
						{
							isAddEventEnemyToCoinSoul = true;
							break;
						}
					}
					if (!isAddEventEnemyToCoinSoul && !isAddEventEnemyToCoinTrail)
					{
						AnimationEvent animationWorldToCoinSoulCompleteEvent = new AnimationEvent();
						animationWorldToCoinSoulCompleteEvent.functionName = "AnimationEnemyToCoinSoulComplete";
						animationWorldToCoinSoulCompleteEvent.time = 0.3f;
						animationClipEnemyToCoin.AddEvent(animationWorldToCoinSoulCompleteEvent);

						AnimationEvent animationEnemyToCoinTrailCompleteEvent = new AnimationEvent();
						animationEnemyToCoinTrailCompleteEvent.functionName = "AnimationEnemyToCoinTrailComplete";
						animationEnemyToCoinTrailCompleteEvent.time = 0.3f + trailTime;
						animationClipEnemyToCoin.AddEvent(animationEnemyToCoinTrailCompleteEvent);
					}

					SoulAnimation.AddClip(animationClipEnemyToCoin, "EnemyToCoin");
					SoulAnimation.Play("EnemyToCoin");
					break;
			}
		}

		#region Animation
		// Count
		void AnimationPlayerToCountComplete()
		{
			// Leaves the object at zero scale before deactivating it, so it stays hidden until a
			// new clip's first key sets the scale.
			transform.localScale = Vector3.zero;
			gameObject.SetActive(false);
		}
		// Build
		void AnimationPlayerToBuildComplete()
		{
			// Runs at 0.3 s when the soul reaches the respawn anchor, and spawns a random enemy
			// only while the game event is HOME. The object stays active until the trail event.
			if (GameManager.Instance.CurrentGameEvent == GameEvent.HOME)
			{
				EnemyManager.Instance.OnRandomInstantiateEnemy();
			}
		}
		void AnimationPlayerToBuildTrailComplete()
		{
			transform.localScale = Vector3.zero;
			gameObject.SetActive(false);
		}
		// Xp
		void AnimationEnemyToXpSoulComplete()
		{
			// Fires on arrival at 0.3 s with the sound, the XP effect and the XP bar bounce; it
			// does not deactivate the object, which is left to the trail event.
			SoundManager.Instance.OnPlay(SoundManager.SEType.LEVEL_EFFECT);
			EffectManager.Instance.OnAddXpEffectStart(); 
			BaseUIControllerBehaviour<HomeUIController>.Instance.OnPlayUIAnimation(HomeUIController.HomeUIAnimationType.XP_BAR_BOUND);
		}
		void AnimationEnemyToXpTrailComplete()
		{
			// The stored m_xp reaches the home UI only in HOME or TUTORIAL_ENEMIES_TAP, but the
			// object is deactivated in every state.
			if (GameManager.Instance.CurrentGameEvent == GameEvent.HOME || GameManager.Instance.CurrentGameEvent == GameEvent.TUTORIAL_ENEMIES_TAP)
			{
				BaseUIControllerBehaviour<HomeUIController>.Instance.AddHomeUIXpValueText(m_xp);
			}
			gameObject.SetActive(false);
		}
		// Coin
		void AnimationGMToCoinComplete()
		{
			transform.localScale = Vector3.zero;
			gameObject.SetActive(false);
		}
		void AnimationEnemyToCoinSoulComplete()
		{
			SoundManager.Instance.OnPlay(SoundManager.SEType.LEVEL_EFFECT);
			EffectManager.Instance.OnAddCoinEffectStart();
		}
		void AnimationEnemyToCoinTrailComplete()
		{
			if (GameManager.Instance.CurrentGameEvent == GameEvent.HOME)
			{
				// The amount passed is the constant 3, independent of the value given to
				// OnAnimationStart and shown on the label.
				BaseUIControllerBehaviour<HomeUIController>.Instance.AddHomeUICoinValueText(3, 0f, 0f);
			}
			gameObject.SetActive(false);
		}
		#endregion
		#endregion

		#region Public Callback Functions
		#endregion

		#region Static Function
		/// <summary>
		/// Shared by all instances, it sets how long after the 0.3 s arrival the trail events fire.
		/// It is read only when events are first added to a clip, so a later change does not move
		/// events already stored on a reused clip.
		/// </summary>
		static float trailTime = 0.3f;
		#endregion
	}
}
