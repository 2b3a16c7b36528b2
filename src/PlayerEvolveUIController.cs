/*
 * Runs the two full-screen celebration sequences shown when the player evolves and when a new
 * character is revealed, chosen in OnInit by the game's current event. The evolution path is a
 * chain of iTween callbacks: the spotlight background fades in, then the spotlight opens, then a
 * stepped wave burst plays, then a screen bomb, then a tap prompt, and finally the spotlight
 * scale-up that switches to the next event. The new-character path starts a looping rotation,
 * scale-ins and a typed description together. The pre-evolution player snapshot and a static step
 * counter are shared across these callbacks.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Solleren
{
    /// <summary>
    /// プレイヤー 進化 UI／コントローラ
    /// </summary>
    public class PlayerEvolveUIController : BaseDrowTextBehaviour<PlayerEvolveUIController>
    {
        /// <summary>
        /// Plays the PlayerBound clip once per wave step, with its speed raised each step, and the
        /// PlayerStand clip after the screen bomb.
        /// </summary>
        [SerializeField] private Animation UIAnimation;

        /// <summary>
        /// Cleared and replayed on every wave step, with its playback speed set to the step value
        /// plus one.
        /// </summary>
        [SerializeField] private ParticleSystem WaveParticleSystem;
        [SerializeField] private ParticleSystem ScreenBombParticleSystem;
        [SerializeField] private ParticleSystem KiraKiraParticleSystem;
        /// <summary>
        /// Its material's _Color alpha is tweened from 0 to 100/255 and is reset to fully
        /// transparent in OnInit, OnClose and on the return to home.
        /// </summary>
        [SerializeField, Space] private Image SpotLightBgImage;
        [SerializeField] private Image SpotLightImage;
        [SerializeField] private Image PlayerImage;


        /// <summary>
        /// Hidden while the evolution runs and activated by NewCharacterAnimationStart.
        /// </summary>
        [SerializeField, Header("New Character Contents")]
        private Transform NewCharacterContents;
        [SerializeField] private RectTransform RotateBackgroundRectTransform;
        [SerializeField] private Image RealCharacterImage;
        [SerializeField] private Text DescriptionText;


        /// <summary>
        /// Holds the player data from before PlayerManager.OnEvolve, so the first half of the
        /// animation can still show the old form's deform image.
        /// </summary>
        private PlayerClass m_TmpPrePlayerData;
        /// <summary>
        /// Last wave step handled, so each integer step from the tween fires its effects once; it
        /// is reset to -1 before each run so step 0 also fires.
        /// </summary>
        private static int tmpITweenUpdateVal = -1;


        #region Unity Stock Methods
        /* ////////////////////////////////////////////////////////////////////////////////// */
        /*    
         * Unity Stock Methods
         * 
         * */
        private void Update()
        {
            // Drives the base class's text reveal every frame; only the description started in
            // NewCharacterAnimationStart uses it.
            PlayerEvolveUIController.Instance.DrowTextUpdate();
        }
        #endregion




        #region Override Methods
        protected override void OnDrowTextUpdated() { }

        protected override void OnDrowTextComplete() { }
        #endregion




        #region Original Methods
        /* ////////////////////////////////////////////////////////////////////////////////// */
        /*    基本処理
         * 
         * */
        public void OnInit()
        {
            // Evolution branch: this only prepares the scene, and the visible animation begins
            // when OnAnimationStart is called.
            if(GameManager.Instance.CurrentGameEvent == GameEvent.PLAYER_EVOLVE)
            {
                SoundManager.Instance.OnPlay(SoundManager.MusicType.EVOLUTION);

                // Starts from a hidden state: transparent background, spotlight collapsed to zero
                // width, player image off.
                PlayerEvolveUIController.Instance.SpotLightBgImage.material.SetColor("_Color", new Color(0.0f, 0.0f, 0.0f, 0.0f));
                PlayerEvolveUIController.Instance.SpotLightImage.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
                PlayerEvolveUIController.Instance.PlayerImage.enabled = false;
                PlayerEvolveUIController.Instance.NewCharacterContents.gameObject.SetActive(false);

                // Must run before OnEvolve, because CurrentPlayerData is read again after evolving
                // (in ScreenBombParticleComplete) to get the new form.
                PlayerEvolveUIController.Instance.m_TmpPrePlayerData = PlayerManager.Instance.Players[PlayerManager.Instance.CurrentPlayerData.Key];
                PlayerManager.Instance.OnEvolve();
                EnemyManager.Instance.OnInhaleEnemies();

                // The previous player object plays its EVOLVE animation until OnAnimationStart
                // disables it.
                PlayerManager.Instance.PreviousPlayerGO.GetComponent<PlayerController>().CurrentPlayerAnimation = PlayerManager.PlayerAnimation.EVOLVE;
            }
            else if(GameManager.Instance.CurrentGameEvent == GameEvent.NEW_CHARACTER)
            {
                SoundManager.Instance.OnPlay(SoundManager.SEType.NEW_CHARACTER);

                // The square background gets the length of the vector (1242,
                // SCREEN_CANVAS_SCALER_Y) as its side, so it still covers that area at every angle
                // while it spins.
                float radius = new Vector2(1242.0f, Config.SCREEN_CANVAS_SCALER_Y).magnitude;
                PlayerEvolveUIController.Instance.RotateBackgroundRectTransform.sizeDelta = Vector2.one * radius;
                PlayerEvolveUIController.Instance.RotateBackgroundRectTransform.transform.localScale = Vector3.zero;
                PlayerEvolveUIController.Instance.RealCharacterImage.transform.localScale = Vector3.zero;

                // Sets the reveal interval that the base class uses for the description before the
                // text is started.
                PlayerEvolveUIController.Instance.IntervalForCharacterDisplay = 0.025f;
                PlayerEvolveUIController.Instance.DescriptionText.text = string.Empty;

                // Runs before the analytics call, so all tweens and the text reveal start on the
                // same frame.
                PlayerEvolveUIController.Instance.NewCharacterAnimationStart();

                ThirdPartyManager.Instance.AnalyticsPlayerEvolve();
            }
        }

        /// <summary>
        /// Returns every animated element to its starting state, so either sequence can run again
        /// from OnInit.
        /// </summary>
        public void OnClose()
        {
            PlayerEvolveUIController.Instance.SpotLightBgImage.material.SetColor("_Color", new Color(0.0f, 0.0f, 0.0f, 0.0f));
            PlayerEvolveUIController.Instance.SpotLightImage.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
            PlayerEvolveUIController.Instance.PlayerImage.enabled = false;
            PlayerEvolveUIController.Instance.DescriptionText.text = string.Empty;
            PlayerEvolveUIController.Instance.RotateBackgroundRectTransform.transform.localScale = Vector3.zero;
            PlayerEvolveUIController.Instance.RealCharacterImage.transform.localScale = Vector3.zero;

            // The background rotation uses a looping tween, which would keep running without this
            // stop.
            iTween.Stop(RotateBackgroundRectTransform.gameObject);
        }


        /// <summary>
        /// First link of the evolution chain, which ends in ITweenSpotLightScaleUpFadeOutComplete.
        /// </summary>
        public void OnAnimationStart()
        {
            PlayerEvolveUIController.Instance.PlayerImage.sprite = LoadManager.Instance.GetSpriteSigle("DeformPlayers_Dither_multiple", PlayerEvolveUIController.Instance.m_TmpPrePlayerData.DeformImage.FileName, true);
            PlayerEvolveUIController.Instance.PlayerImage.transform.localRotation = Quaternion.identity;
            PlayerImage.rectTransform.sizeDelta = new Vector2(PlayerEvolveUIController.Instance.m_TmpPrePlayerData.DeformImage.Width, PlayerEvolveUIController.Instance.m_TmpPrePlayerData.DeformImage.Height);
            // The scene player is disabled and the UI image takes its place, showing the old form
            // at its own deform size.
            PlayerManager.Instance.OnDisablePlayer(PlayerManager.Instance.PreviousPlayerGO);
            PlayerEvolveUIController.Instance.PlayerImage.enabled = true;

            // Fades the background alpha from 0 to 100/255 over 0.5 s through
            // ITweenSpotLightBgColorUpdate, then continues in ITweenSpotLightBgColorComplete.
            iTween.ValueTo(PlayerEvolveUIController.Instance.SpotLightBgImage.gameObject, iTween.Hash(
                "from", 0.0f,
                "to", 100.0f / 255.0f,
                "time", 0.5f,
                "easetype", iTween.EaseType.linear,
                "onupdate", "ITweenSpotLightBgColorUpdate",
                "onupdatetarget", PlayerEvolveUIController.Instance.gameObject,
                "oncomplete", "ITweenSpotLightBgColorComplete",
                "oncompletetarget", PlayerEvolveUIController.Instance.gameObject
            ));
        }

        /// <summary>
        /// Invoked 0.5 s after the bomb. It swaps the image to the evolved form
        /// (CurrentPlayerData), starts the sparkles and shows the tap prompt.
        /// </summary>
        private void ScreenBombParticleComplete()
        {
            PlayerEvolveUIController.Instance.PlayerImage.sprite = LoadManager.Instance.GetSpriteSigle("DeformPlayers_Dither_multiple", PlayerManager.Instance.CurrentPlayerData.DeformImage.FileName, true);
            PlayerImage.rectTransform.sizeDelta = new Vector2(PlayerManager.Instance.CurrentPlayerData.DeformImage.Width, PlayerManager.Instance.CurrentPlayerData.DeformImage.Height);

            PlayerEvolveUIController.Instance.UIAnimation.Stop();
            PlayerEvolveUIController.Instance.UIAnimation.Play("PlayerEvolveUI@PlayerStand");

            PlayerEvolveUIController.Instance.KiraKiraParticleSystem.Clear();
            PlayerEvolveUIController.Instance.KiraKiraParticleSystem.Play();


            // The new-character music starts 0.5 s later.
            UtilityManager.Instance.OnInvoke(() =>
            {
                SoundManager.Instance.OnPlay(SoundManager.MusicType.NEW_CHARACTER);
            }, 0.5f);


            // The real character image is loaded here, so it is ready if the flow goes on to the
            // NEW_CHARACTER event.
            PlayerEvolveUIController.Instance.RealCharacterImage.sprite = LoadManager.Instance.GetSpriteSigle(PlayerManager.Instance.CurrentPlayerData.RealImage.FileName, false);

            
            HomeUIController.Instance.OnInitHomeUIBackgrounds();


            CommonUIController.Instance.ScreenTapText.text = "New Character!!";
            // When the prompt is tapped, it hides over 0.5 s, and only then are the sparkles and
            // sound effects stopped and the spotlight enlarged.
            CommonUIController.Instance.ScreenTapButton.onClick.AddListener(() =>
            {
                CommonUIController.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, true, 0.5f, () =>
                {
                    KiraKiraParticleSystem.Stop();
                    SoundManager.Instance.OnSEStop();

                    // Grows the spotlight to 3.2 times its size in 0.3 s, then decides where to go
                    // next.
                    iTween.ScaleTo(SpotLightImage.gameObject, iTween.Hash(
                        "scale", Vector3.one * 3.2f,
                        "time", 0.3f,
                        "easetype", iTween.EaseType.linear,
                        "oncomplete", "ITweenSpotLightScaleUpFadeOutComplete",
                        "oncompletetarget", PlayerEvolveUIController.Instance.gameObject
                    ));
                });
            });
            CommonUIController.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, true, 0.5f, 0.0f, null);
        }

        /// <summary>
        /// Starts the text reveal, the endless rotation and two scale-ins at the same time; only
        /// the character scale-in has a follow-up callback.
        /// </summary>
        private void NewCharacterAnimationStart()
        {
            PlayerEvolveUIController.Instance.NewCharacterContents.gameObject.SetActive(true);

            // Points the base class's reveal at the description label before starting it with the
            // current player's description.
            PlayerEvolveUIController.Instance.DrowText = DescriptionText;
            PlayerEvolveUIController.Instance.OnDrowTextStart(PlayerManager.Instance.CurrentPlayerData.Description);


            // With z set to 1, iTween's RotateBy turns one full circle every 3 seconds and loops
            // until OnClose stops it.
            iTween.RotateBy(RotateBackgroundRectTransform.gameObject, iTween.Hash(
                "z", 1,
                "islocal", true,
                "time", 3,
                "easetype", iTween.EaseType.linear,
                "looptype", iTween.LoopType.loop
            ));

            iTween.ScaleTo(RotateBackgroundRectTransform.gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", 0.5f,
                "easetype", iTween.EaseType.linear
            ));

            // The character takes 0.75 s against the background's 0.5 s, so the footer appears
            // after both have finished.
            iTween.ScaleTo(RealCharacterImage.gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", 0.75f,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "ITweenScaleUpRealCharacterComplete",
                "oncompletetarget", PlayerEvolveUIController.Instance.gameObject
            ));
        }


        /// <summary>
        /// Receives the tweened alpha, for example 0.5 s after the start it is 100/255 ≈ 0.39, with
        /// the color kept black.
        /// </summary>
        private void ITweenSpotLightBgColorUpdate(float value)
        {
            PlayerEvolveUIController.Instance.SpotLightBgImage.material.SetColor("_Color", new Color(0.0f, 0.0f, 0.0f, value));
        }
        private void ITweenSpotLightBgColorComplete()
        {
            // Only the x scale is tweened, from the 0 set in OnInit to 1 over 1 s, so the
            // spotlight opens sideways.
            iTween.ScaleTo(PlayerEvolveUIController.Instance.SpotLightImage.gameObject, iTween.Hash(
                "x", 1.0f,
                "time", 1.0f,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "ITweenEvolveParticleStart",
                "oncompletetarget", PlayerEvolveUIController.Instance.gameObject
            ));
        }
        private void ITweenEvolveParticleStart()
        {
            // Clears the previous run's step so the first update, value 0, counts as new.
            tmpITweenUpdateVal = -1;

            // Tweens from 0 to 7 over 3 s with easeInCirc, so the early steps are far apart and
            // the later ones come quickly, giving up to eight bursts.
            iTween.ValueTo(PlayerEvolveUIController.Instance.gameObject, iTween.Hash(
                "from", 0,
                "to", 7,
                "time", 3,
                "looptype", iTween.LoopType.none,
                "easetype", iTween.EaseType.easeInCirc,
                "onupdate", "ITweenEvolveParticleUpdate",
                "onupdatetarget", this.gameObject,
                "oncomplete", "ITweenEvolveParticleComplete",
                "oncompletetarget", this.gameObject
            ));
        }
        private void ITweenEvolveParticleUpdate(int value)
        {
            // The update callback fires every frame, so effects run only when the integer value
            // changes.
            if(tmpITweenUpdateVal != value)
            {
                SoundManager.Instance.OnPlay(SoundManager.SEType.EVOLUTION_WAVE);

                PlayerEvolveUIController.Instance.WaveParticleSystem.Clear();
                // For example, at step 3 the particles play at 4x speed.
                PlayerEvolveUIController.Instance.WaveParticleSystem.playbackSpeed = 1.0f * (value + 1);
                PlayerEvolveUIController.Instance.WaveParticleSystem.Play();

                PlayerEvolveUIController.Instance.UIAnimation.Stop();
                // For example, at step 7 the bounce plays at 1 + 7/9 ≈ 1.78x speed, and at step 0
                // at normal speed.
                PlayerEvolveUIController.Instance.UIAnimation["PlayerEvolveUI@PlayerBound"].speed = 1.0f + (value / 9.0f);
                PlayerEvolveUIController.Instance.UIAnimation.Play("PlayerEvolveUI@PlayerBound");

                tmpITweenUpdateVal = value;
            }
        }
        /// <summary>
        /// Ends the wave phase with the bomb sound and particles, and hands off to
        /// ScreenBombParticleComplete after 0.5 s.
        /// </summary>
        private void ITweenEvolveParticleComplete()
        {
            SoundManager.Instance.OnPlay(SoundManager.SEType.EVOLUTION_BOMB);

            PlayerEvolveUIController.Instance.ScreenBombParticleSystem.Clear();
            PlayerEvolveUIController.Instance.ScreenBombParticleSystem.Play();
            PlayerEvolveUIController.Instance.Invoke("ScreenBombParticleComplete", 0.5f);
        }

        private void ITweenSpotLightScaleUpFadeOutComplete()
        {
            // For a character seen for the first time, the flag is cleared and the flow moves to
            // the NEW_CHARACTER event, which leads back into OnInit's second branch.
            if(PlayerManager.Instance.CurrentPlayerData.IsFirst)
            {
                PlayerManager.Instance.CurrentPlayerData.IsFirst = false;
                GameManager.Instance.OnSwitchEvent(GameEvent.NEW_CHARACTER, UIManager.SwitchAnimationType.NONE);
            }
            else
            {
                // Otherwise the overlay is reset, the evolved player is created in the scene, and
                // the game returns to HOME.
                PlayerEvolveUIController.Instance.SpotLightBgImage.material.SetColor("_Color", new Color(0.0f, 0.0f, 0.0f, 0.0f));
                PlayerEvolveUIController.Instance.SpotLightImage.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
                PlayerEvolveUIController.Instance.PlayerImage.enabled = false;
                PlayerManager.Instance.OnInstantiatePlayer(true);

                GameManager.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.NONE);
            }
        }


        /// <summary>
        /// Shows the footer once the character image has fully scaled in.
        /// </summary>
        private void ITweenScaleUpRealCharacterComplete()
        {
            CommonUIController.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.FOOTER, true, 0.5f, 0.0f, () => { });
        }
        #endregion
    }
}
