/*
 * Plays full-screen switch overlays in three styles: a black fade, a white flash, or a mask sprite
 * that shrinks over a black background. Each style has an init routine, an "in" tween that first
 * shows the overlay, and an "out" tween whose completion hides it again. iTween drives every tween
 * and calls update and complete handlers on this object by method name. The caller's Action
 * travels as oncompleteparams and runs on completion, or an error is reported when it is null.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Solleren
{
	public class SwitchAnimationUIController : BaseUIControllerBehaviour<SwitchAnimationUIController> {
		[SerializeField]
		private Transform ParentTransform;
		[SerializeField]
		private Image BackgroundImage;
		[SerializeField]
		private Image MaskImage;

		protected override void Awake()
		{ 
			base.Awake();
			// The overlay starts hidden: clear materials, transparent background, mask and
			// ParentTransform inactive.
			Instance.FadeInitUI(false);
		}

		private void Start () {
		}

		/// <summary>
		/// Resets the overlay for the given style and stops its running tweens; NONE changes
		/// nothing.
		/// </summary>
		public void OnForceSwitchEnd(UIManager.SwitchAnimationType type){
			switch(type){
			case UIManager.SwitchAnimationType.NONE: break;
			case UIManager.SwitchAnimationType.FADE:
				Instance.FadeInitUI(false); break;
			case UIManager.SwitchAnimationType.FLASH:
				Instance.FlashInitUI(false); break;
			case UIManager.SwitchAnimationType.SPRITE:
				Instance.SpriteInitUI(false); break;
			}
		}

		#region FADEIN /OUT
		/// <summary>
		/// Materials are cleared because the sprite style assigns masking materials that would
		/// otherwise stay on these images.
		/// </summary>
		private void FadeInitUI(bool enable){
			Instance.BackgroundImage.material = null;
			Instance.MaskImage.material = null;
			// Transparent before the tween starts, so nothing is drawn before the first update.
			Instance.BackgroundImage.color = Color.clear;
			Instance.MaskImage.gameObject.SetActive(false);
			Instance.ParentTransform.gameObject.SetActive(enable);
			// Stops tweens on this object and its children, so a restarted animation does not
			// compete with one still running.
			iTween.Stop(Instance.gameObject, true);
		}

		public void OnFadeInAnimation(System.Action callback){
			Instance.FadeInitUI(true);
			Hashtable ht = new Hashtable ();
			ht.Add ("from", 0.0f);
			ht.Add ("to", 1.0f);
			ht.Add ("time", 1f);
			ht.Add ("looptype", iTween.LoopType.none);
			ht.Add ("easetype", iTween.EaseType.linear);
			// These strings must match the handler method names exactly. iTween sends each
			// interpolated value, rising linearly from 0 to 1 over one second, to onupdatetarget.
			ht.Add ("onupdate", "ITweenFadeInUpdate");
			ht.Add ("onupdatetarget", Instance.gameObject);
			ht.Add ("oncomplete", "ITweenFadeInComplete");
			ht.Add ("oncompletetarget", Instance.gameObject);
			// The callback is not run here; iTween passes it to ITweenFadeInComplete when the
			// tween ends.
			ht.Add ("oncompleteparams",callback);
			iTween.ValueTo (Instance.gameObject, ht);
		}

		private void ITweenFadeInUpdate(float value){
			// Only alpha changes: 0 is fully transparent, 1 is opaque black.
			Instance.BackgroundImage.color = new Color(0.0f, 0.0f, 0.0f, value);
		}
		/// <summary>
		/// The overlay is left opaque and active, so the caller can change what lies beneath and
		/// then start the fade out.
		/// </summary>
		private void ITweenFadeInComplete(System.Action callback){
			if (callback != null) {
				callback.Invoke ();
			} else{
				BaseManagerBehaviour<UtilityManager>.Instance.OnErrorMessage(UtilityManager.ErrorType.SCRIPT_ERROR);
			}
		}

		/// <summary>
		/// No init call here, so this expects the overlay already shown by OnFadeInAnimation. It
		/// reuses the fade-in update handler to take alpha from 1 back to 0 in half a second.
		/// </summary>
		public void OnITweenFadeOut(System.Action callback){
			Hashtable ht = new Hashtable ();
			ht.Add ("from", 1.0f);
			ht.Add ("to", 0.0f);
			ht.Add ("time", 0.5f);
			ht.Add ("looptype", iTween.LoopType.none);
			ht.Add ("easetype", iTween.EaseType.linear);
			ht.Add ("onupdate", "ITweenFadeInUpdate");
			ht.Add ("onupdatetarget", Instance.gameObject);
			ht.Add ("oncomplete", "ITweenFadeOutComplete");
			ht.Add ("oncompletetarget", Instance.gameObject);
			ht.Add ("oncompleteparams", callback);
			iTween.ValueTo (Instance.gameObject, ht);
		}

		private void ITweenFadeOutComplete(System.Action callback){
			// The overlay is hidden before the callback runs, so the callback sees it already off.
			Instance.FadeInitUI (false);
			if (callback != null) {
				callback.Invoke ();
			} else{
				BaseManagerBehaviour<UtilityManager>.Instance.OnErrorMessage(UtilityManager.ErrorType.SCRIPT_ERROR);
			}
		}
		#endregion

		#region FlashIn/flashOut
		/// <summary>
		/// Same reset as FadeInitUI, kept separate for the flash style.
		/// </summary>
		private void FlashInitUI(bool enable){
			Instance.BackgroundImage.material = null;
			Instance.MaskImage.material = null;
			Instance.BackgroundImage.color = Color.clear;
			Instance.MaskImage.gameObject.SetActive(false);
			Instance.ParentTransform.gameObject.SetActive(enable);
			iTween.Stop(Instance.gameObject, true);
		}

		public void OnFlashInAnimation(System.Action callback){
			Instance.FlashInitUI(true);
			Hashtable ht = new Hashtable ();
			ht.Add ("from", 0.0f);
			ht.Add ("to", 1.0f);
			// A tenth of a second, far quicker than the one-second fade.
			ht.Add ("time", 0.1f);
			ht.Add ("looptype", iTween.LoopType.none);
			ht.Add ("easetype", iTween.EaseType.linear);
			ht.Add ("onupdate", "ITweenFlashInUpdate");
			ht.Add ("onupdatetarget", Instance.gameObject);
			ht.Add ("oncomplete", "ITweenFlashInComplete");
			ht.Add ("oncompletetarget", Instance.gameObject);
			ht.Add ("oncompleteparams",callback);
			iTween.ValueTo (Instance.gameObject, ht);
		}

		private void ITweenFlashInUpdate(float value){
			// Same alpha ramp as the fade, but on white.
			Instance.BackgroundImage.color = new Color(1.0f, 1.0f, 1.0f, value);
		}
		private void ITweenFlashInComplete(System.Action callback){
			if (callback != null) {
				callback.Invoke ();
			} else{
				BaseManagerBehaviour<UtilityManager>.Instance.OnErrorMessage(UtilityManager.ErrorType.SCRIPT_ERROR);
			}
		}

		public void OnITweenFlashOut(System.Action callback){
			Hashtable ht = new Hashtable ();
			ht.Add ("from", 1.0f);
			ht.Add ("to", 0.0f);
			ht.Add ("time", 0.5f);
			ht.Add ("looptype", iTween.LoopType.none);
			ht.Add ("easetype", iTween.EaseType.linear);
			// Reuses the flash-in handler, so alpha drops from 1 to 0 on white.
			ht.Add ("onupdate", "ITweenFlashInUpdate");
			ht.Add ("onupdatetarget", Instance.gameObject);
			ht.Add ("oncomplete", "ITweenFlashOutComplete");
			ht.Add ("oncompletetarget", Instance.gameObject);
			ht.Add ("oncompleteparams", callback);
			iTween.ValueTo (Instance.gameObject, ht);
		}

		private void ITweenFlashOutComplete(System.Action callback){
			Instance.FlashInitUI (false);
			if (callback != null) {
				callback.Invoke ();
			} else{
				BaseManagerBehaviour<UtilityManager>.Instance.OnErrorMessage(UtilityManager.ErrorType.SCRIPT_ERROR);
			}
		}
		#endregion


		#region SpriteIn/SpriteOut
		private void SpriteInitUI(bool enable){
			// Unlike the other styles, this assigns the LoadManager masking materials so MaskImage
			// can shape what BackgroundImage shows.
			Instance.BackgroundImage.material = BaseManagerBehaviour<LoadManager>.Instance.GetMaterial (LoadManager.MaterialType.UIMASKED);
			Instance.MaskImage.material = BaseManagerBehaviour<LoadManager>.Instance.GetMaterial (LoadManager.MaterialType.UIMASK);
			// Scale 3 is the mask's starting size for the in tween and the target size of the out
			// tween.
			Instance.MaskImage.transform.localScale = Vector3.one * 3f;
			Instance.BackgroundImage.color = Color.black;
			// With enable false the materials and scale are still set, but the mask and overlay
			// are hidden.
			Instance.MaskImage.gameObject.SetActive(enable);
			Instance.ParentTransform.gameObject.SetActive(enable);
			iTween.Stop(Instance.gameObject, true);
		}

		public void OnSpriteInAnimation(System.Action callback){
			Instance.SpriteInitUI(true);
			Hashtable ht = new Hashtable ();
			// Shrinks the mask from scale 3 to zero in one second with a bouncing ease; no update
			// handler is needed because ScaleTo moves the transform itself.
			ht.Add ("scale", Vector3.zero);
			ht.Add ("time", 1f);
			ht.Add ("looptype", iTween.LoopType.none);
			ht.Add ("easetype", iTween.EaseType.easeOutBounce);
			ht.Add ("oncomplete", "ITweenSpriteInComplete");
			ht.Add ("oncompletetarget", Instance.gameObject);
			ht.Add ("oncompleteparams",callback);
			iTween.ScaleTo (Instance.MaskImage.gameObject, ht);
		}
		private void ITweenSpriteInComplete(System.Action callback){
			if (callback != null) {
				callback.Invoke ();
			} else{
				BaseManagerBehaviour<UtilityManager>.Instance.OnErrorMessage(UtilityManager.ErrorType.SCRIPT_ERROR);
			}
		}

		public void OnITweenSpriteOut(System.Action callback){
			Hashtable ht = new Hashtable ();
			// Grows the mask back to scale 3 in half a second.
			ht.Add ("scale", Vector3.one * 3f);
			ht.Add ("time", 0.5f);
			ht.Add ("looptype", iTween.LoopType.none);
			ht.Add ("easetype", iTween.EaseType.linear);
			ht.Add ("oncomplete", "ITweenSpriteOutComplete");
			ht.Add ("oncompletetarget", Instance.gameObject);
			ht.Add ("oncompleteparams", callback);
			iTween.ScaleTo (Instance.MaskImage.gameObject, ht);
		}

		private void ITweenSpriteOutComplete(System.Action callback){
			// This reset puts the scale back to 3 and deactivates the mask and overlay before the
			// callback runs.
			Instance.SpriteInitUI (false);
			if (callback != null) {
				callback.Invoke ();
			} else{
				BaseManagerBehaviour<UtilityManager>.Instance.OnErrorMessage(UtilityManager.ErrorType.SCRIPT_ERROR);
			}
		}
		#endregion
	}
}
