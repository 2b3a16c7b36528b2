/*
 * Runs the lose screen for both mini-game and enemy-battle losses. OnInit clears clones left in
 * RicesParent, keeping only its first child as a template, and loads the current player's rice
 * bowl records. It then sets the character sprite and layout for the current event and plays
 * "LoseUI@In". OnAnimationLoseUIInComplete turns the character grey and runs an iTween count from
 * 0 to the last bowl index, with ITweenRiceBowlsUpdate cloning one bowl per new integer. When the
 * count ends, an enemy-battle loss plays "LoseUI@LabelIn", whose completion handler sets up the
 * tap to the talk event. A mini-game loss instead types out a description, and the footer appears
 * once the text is finished.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
	public class LoseUIController : BaseDrowTextBehaviour<LoseUIController>
	{
        #region [ --- AnimationClips --- ]

        /// <summary>
        /// The legacy Animation that plays "LoseUI@In" and "LoseUI@LabelIn".
        /// </summary>
        public Animation UIAnimation;

        #endregion

        #region [ --- UIs --- ]

        [SerializeField]
        RectTransform CharacterImageRectTransform;

        [SerializeField]
        Image CharacterImage;

        /// <summary>
        /// InitUI sets each of these to fully transparent white.
        /// </summary>
        [SerializeField]
        Image[] CleanUpImages;

        #endregion

        #region [ --- Rices --- ]

        [Header("Rices")]
        [SerializeField]
        Transform RicesParent;

        /// <summary>
        /// The first child of RicesParent, used as the template for every bowl clone.
        /// </summary>
        private GameObject m_BaseRiceGO;

        /// <summary>
        /// One entry per bowl record for the current player, or null when the player has none.
        /// </summary>
        private RiceBowlClass[] m_RiceBowls;

        #endregion

        /// <summary>
        /// The last tween value that spawned a bowl; -1 means none has spawned yet.
        /// </summary>
        private int tmpITweenCount = -1;
        /// <summary>
        /// Clones start fully transparent, and their fade-in clip raises the alpha to 1.
        /// </summary>
        private Color defaultColor = new Color (1f,1f,1f,0f);

        public void OnInit ()
        {
            BaseManagerBehaviour<SoundManager>.Instance.OnPlay (SoundManager.MusicType.NONE);

            LoseUIController.Instance.InitUI ();

            /* 親の子をDestroyする */

            LoseUIController.Instance.m_BaseRiceGO = LoseUIController.Instance.RicesParent.GetChild (0).gameObject;
            // The cleanup loop compares tags, so this tag is what keeps the template alive. Clones
            // are retagged "Untagged" when spawned, so the next OnInit removes them.
            LoseUIController.Instance.m_BaseRiceGO.tag = "NodeBase";

            foreach (Transform addChild in LoseUIController.Instance.RicesParent) {
                if (LoseUIController.Instance.m_BaseRiceGO.tag != addChild.tag) {
                    Object.DestroyObject (addChild.gameObject);
                }
            }

            /* RiceBowls保持 */

            int riceBowlCount = BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.RICE_BOWLS)[BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.Key].Count;

            // With no bowls the array is cleared, and OnAnimationLoseUIInComplete skips straight
            // to completion.
            LoseUIController.Instance.m_RiceBowls = null;
            if (riceBowlCount > 0) {
                LoseUIController.Instance.m_RiceBowls = new RiceBowlClass[riceBowlCount];

                for (int i = 0; i < riceBowlCount; i++) {
                    // The bowl list is looked up again by player key for each index, and each
                    // record is parsed into a RiceBowlClass.
                    LoseUIController.Instance.m_RiceBowls [i] = new RiceBowlClass (BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.RICE_BOWLS)[BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.Key] [i]);
                }
            }

            LoseUIController.Instance.IntervalForCharacterDisplay = 0.05f;
            LoseUIController.Instance.InitDrowTextBase ();

            // Clearing the material keeps the character in colour until
            // OnAnimationLoseUIInComplete applies the grey UI material.
            LoseUIController.Instance.CharacterImage.material = null;

            switch (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent) {
            case GameEvent.MINIGAME_LOSE:
                
                // A mini-game loss shows the player's full image at 1242 wide by the canvas scaler
                // height, pivoted on the face point taken from the image data.
                LoseUIController.Instance.CharacterImage.sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.RealImage.FileName, false);
                LoseUIController.Instance.CharacterImageRectTransform.anchoredPosition = Vector2.zero;
                LoseUIController.Instance.CharacterImageRectTransform.sizeDelta = new Vector2 (1242f, Config.SCREEN_CANVAS_SCALER_Y);
                LoseUIController.Instance.CharacterImageRectTransform.pivot = new Vector2 (
                    BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.RealImage.FacePivotX, 
                    BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.RealImage.FacePivotY
                );

                break;

            case GameEvent.ENEMY_BATTLE_LOSE:

                // An enemy-battle loss shows the deformed sprite from the named sheet at a fixed
                // 495 x 675 size with a centred pivot. It then destroys the enemy last hit by the
                // ray cast and disables enemies.
                LoseUIController.Instance.CharacterImage.sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("DeformPlayers_Dither_multiple", BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.DeformImage.FileName, true);
                LoseUIController.Instance.CharacterImageRectTransform.anchoredPosition = Vector2.zero;
                LoseUIController.Instance.CharacterImageRectTransform.sizeDelta = new Vector2 (495f, 675f);
                LoseUIController.Instance.CharacterImageRectTransform.pivot = Vector2.one * 0.5f;
                
                BaseManagerBehaviour<EnemyManager>.Instance.OnDestroyEnemy (EnemyManager.CurrentRayCastEnemyGO);
                BaseManagerBehaviour<EnemyManager>.Instance.OnDisableEnemy ();
                break;

            // Any other event keeps whatever sprite and layout the image already had.
            default:
                break;
            }

            LoseUIController.Instance.UIAnimation.Play ("LoseUI@In");
        }

        private void Update ()
        {
            // The base class's text typing is advanced once per frame here.
            LoseUIController.Instance.DrowTextUpdate ();
        }

        protected override void OnDrowTextUpdated ()
        {
        }

        protected override void OnDrowTextComplete ()
        {
            // The footer is shown only for mini-game losses, because the enemy-battle path ends
            // with the screen-tap prompt instead.
            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME_LOSE) {
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs (CommonUIController.CommonUIType.FOOTER, true, 0.5f, 0f);
            }
        }

        private void InitUI ()
        {
            Color initColor = new Color (1f, 1f, 1f, 0f);

            foreach (var img in CleanUpImages) {
                img.color = initColor;
            }

            // A zero scale keeps the character invisible until something scales it up.
            LoseUIController.Instance.CharacterImage.transform.localScale = Vector3.zero;
        }

        private void ITweenRiceBowlsUpdate (int value)
        {
            // iTween calls this on every frame with the current integer, and the ease-in makes
            // early values repeat for many frames. This check spawns at most one bowl per value.
            if (LoseUIController.Instance.tmpITweenCount == value) {
                return;
            }

            LoseUIController.Instance.tmpITweenCount = value;

            GameObject cln = Object.Instantiate (LoseUIController.Instance.m_BaseRiceGO, LoseUIController.Instance.RicesParent);
            cln.name = "BaseNode";
            RectTransform rt = (RectTransform)cln.transform;

            /* Set a bowl anchore position */

            rt.anchorMin = new Vector2 (LoseUIController.Instance.m_RiceBowls [value].AnchoredX, LoseUIController.Instance.m_RiceBowls [value].AnchoredY);
            // Setting both anchors to the same point pins the bowl to that fraction of its parent,
            // and its anchored position is measured from there.
            rt.anchorMax = new Vector2 (LoseUIController.Instance.m_RiceBowls [value].AnchoredX, LoseUIController.Instance.m_RiceBowls [value].AnchoredY);

            /* Set a bowl rice size */

            rt.sizeDelta = new Vector2 (rt.sizeDelta.x, LoseUIController.Instance.m_RiceBowls [value].RiceSize);

            cln.transform.GetComponent<Image> ().color = LoseUIController.Instance.defaultColor;
            cln.transform.GetChild (0).GetComponent<Image> ().color = LoseUIController.Instance.defaultColor;

            cln.tag = "Untagged";
            cln.layer = LayerMask.NameToLayer ("UI");

            // A "none" bowl keeps its first child visible and lands at y 200. Types "1" and "2"
            // hide that child and land at a height that scales with the canvas height, and "1" is
            // also stretched 1.15 times on x. Any other type is cloned but gets no scale,
            // activation or animation here.
            if (LoseUIController.Instance.m_RiceBowls [value].Type == "none") {

                cln.transform.localScale = Vector3.one;
                cln.SetActive (true);
                LoseUIController.Instance.CreateAndPlayLoseUIRiceInAnimation (cln.transform.GetComponent<Animation> (), 200f);

            } else if (LoseUIController.Instance.m_RiceBowls [value].Type == "1") {

                cln.transform.localScale = new Vector3 (1.15f, 1f, 1f);
                cln.transform.GetChild (0).gameObject.SetActive (false);
                cln.SetActive (true);
                // With a scaler height of 2484, for example, this gives 2484 / 1242 * 112.5 = 225.
                float last = ((Config.SCREEN_CANVAS_SCALER_Y / 1242f) * 112.5f);
                LoseUIController.Instance.CreateAndPlayLoseUIRiceInAnimation (cln.transform.GetComponent<Animation> (), last);

            } else if (LoseUIController.Instance.m_RiceBowls [value].Type == "2") {

                cln.transform.localScale = Vector3.one;
                cln.transform.GetChild (0).gameObject.SetActive (false);
                cln.SetActive (true);
                float last = ((Config.SCREEN_CANVAS_SCALER_Y / 1242f) * 112.5f);
                LoseUIController.Instance.CreateAndPlayLoseUIRiceInAnimation (cln.transform.GetComponent<Animation> (), last);
            }
        }

        private void ITweenRiceBowlsComplete ()
        {
            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.ENEMY_BATTLE_LOSE) {
                
                LoseUIController.Instance.UIAnimation.Play ("LoseUI@LabelIn");
            } else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME_LOSE) {

                // The {0} in the localized text becomes the total enemy tap count from the
                // mini-game.
                LoseUIController.Instance.OnDrowTextStart (
                    BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText ("MiniGameLoseDescription").Replace ("{0}", BaseControllerBehaviour<MiniGame2UIController>.Instance.AllEnemyTapCount.ToString ())
                );
            }
        }

        public void OnAnimationLoseUIInComplete ()
        {
            BaseManagerBehaviour<SoundManager>.Instance.OnPlay (SoundManager.SEType.LOSE_SE);

            LoseUIController.Instance.CharacterImage.material = BaseManagerBehaviour<LoadManager>.Instance.GetMaterial (LoadManager.MaterialType.UI_GRAY);

            if (LoseUIController.Instance.m_RiceBowls != null && LoseUIController.Instance.m_RiceBowls.Length > 0) {

                // More than 10 bowls cap the tween at 3 s; otherwise each bowl adds 0.3 s, so 4
                // bowls take 1.2 s.
                float period = LoseUIController.Instance.m_RiceBowls.Length > 10 ? 3f : (float)LoseUIController.Instance.m_RiceBowls.Length * 0.3f;

                // Resetting the counter lets value 0 pass the duplicate guard, so the first bowl
                // spawns.
                LoseUIController.Instance.tmpITweenCount = -1;

                // iTween finds the update and complete handlers by name on this controller's
                // GameObject, while the tween itself runs on RicesParent.
                iTween.ValueTo (
                    LoseUIController.Instance.RicesParent.gameObject,
                    iTween.Hash (
                        "from", 0,
                        "to", LoseUIController.Instance.m_RiceBowls.Length - 1,
                        "delay", 0.5f,
                        "easetype", iTween.EaseType.easeInCubic,
                        "time", period,
                        "onupdate", "ITweenRiceBowlsUpdate",
                        "onupdatetarget", LoseUIController.Instance.gameObject,
                        "oncomplete", "ITweenRiceBowlsComplete",
                        "oncompletetarget", LoseUIController.Instance.gameObject
                    )
                );
            } else {
                // With no bowls there is nothing to animate, so the screen moves straight on to
                // its completion step.
                LoseUIController.Instance.ITweenRiceBowlsComplete ();
            }
        }

        public void OnAnimationLabelInComplete ()
        {
            // On tap, the prompt fades out over 0.5 s, and only then does the game switch to the
            // lose-talk event with a fade.
            BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapButton.onClick.AddListener (() => {
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs (CommonUIController.CommonUIType.SCREEN_TAP, true, 0.5f, () => {
                    BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent (GameEvent.ENEMY_BATTLE_LOSE_TALK, UIManager.SwitchAnimationType.FADE);
                });
            });

            BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapText.text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText ("EnemyBattleGameOver");

            BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs (CommonUIController.CommonUIType.SCREEN_TAP, true, 0.5f, 0f);
        }

        #region [ --- Private methods --- ]

        private void CreateAndPlayLoseUIRiceInAnimation (Animation animation, float lastAnchoredPositionY)
        {
            // A clip already added under this name is reused with its curves cleared. Otherwise a
            // new legacy clip is made, as the legacy Animation component requires.
            AnimationClip ac = animation.GetClip ("LoseUIRice@FadeIn");

            if (ac == null) {
                ac = new AnimationClip ();
                ac.legacy = true;
            } else {
                ac.ClearCurves ();
            }

            // The bowl starts at y 350, rises to 360 at 0.15 s, then drops to its landing height
            // at 0.3 s.
            ac.SetCurve (string.Empty, typeof(RectTransform), "m_AnchoredPosition.y", new AnimationCurve (new Keyframe (0f, 350f), new Keyframe (0.15f, 360f), new Keyframe (0.3f, lastAnchoredPositionY)));

            ac.SetCurve (string.Empty, typeof(Image), "m_Color.a", new AnimationCurve (new Keyframe (0f, 0f), new Keyframe (0.3f, 1f)));
            // The alpha of the root Image and of the child at path "Bowl" both fade from 0 to 1
            // over the same 0.3 s.
            ac.SetCurve ("Bowl", typeof(Image), "m_Color.a", new AnimationCurve (new Keyframe (0f, 0f), new Keyframe (0.3f, 1f)));

            animation.AddClip (ac, "LoseUIRice@FadeIn");
            animation.Play ("LoseUIRice@FadeIn");
        }

        #endregion

		/// <summary>
		/// Holds one bowl record parsed from JSON: a type, a rice height and an anchor point.
		/// </summary>
		private class RiceBowlClass
		{
			public string Type;
			public int RiceSize;
			public float AnchoredX;
			public float AnchoredY;

			public RiceBowlClass (JsonNode jsonNode)
			{
				Type = jsonNode ["type"].Get<string> ();

				string size = jsonNode ["riceSize"].Get<string> ();

				// A size word other than these three leaves RiceSize at 0, which gives the clone
				// zero height.
				if (size == "small") {
					RiceSize = 1149;
				} else if (size == "normal") {
					RiceSize = 1600;
				} else if (size == "big") {
					RiceSize = 2200;
				}

				// The data writes a decimal point whatever the device's culture.
				AnchoredX = float.Parse (jsonNode ["anchorX"].Get<string> (), CultureInfo.InvariantCulture);
				AnchoredY = float.Parse (jsonNode ["anchorY"].Get<string> (), CultureInfo.InvariantCulture);
			}
		}
	}
}
