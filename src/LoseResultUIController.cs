/*
 * Shows the result screen after a lost battle. It plays the lose-result music and fills the
 * description from two ratio values, where {0} is the current XP-up ratio minus the mini-game
 * bonus and {1} is the current ratio: a ratio of 3 and a bonus of 1 show 2 and 3. Once the UI
 * manager reports the switch has ended, it shows the shared screen-tap prompt, and a tap leads
 * back to the home event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
	public class LoseResultUIController : BaseUIControllerBehaviour<LoseResultUIController>
	{
        #region [ --- UIs --- ]

        [SerializeField]
        Text DescriptionText;

        #endregion

        public void OnInit ()
        {
            BaseManagerBehaviour<SoundManager>.Instance.OnPlay (SoundManager.MusicType.LOSE_RESULT);

            this.DescriptionText.text = string.Empty;

            string txt = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText ("EnemyBattleResultDescription");
            txt = txt.Replace ("{0}", (BaseManagerBehaviour<GameManager>.Instance.CurrentXpUpRatio - BaseManagerBehaviour<MiniGameManager>.Instance.XpBonusRatio).ToString ());
            txt = txt.Replace ("{1}", BaseManagerBehaviour<GameManager>.Instance.CurrentXpUpRatio.ToString ());

            this.DescriptionText.text = txt;

            // This callback is registered before IsSwitchUICompleted is set at the end of the
            // method.
            BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback (() => {

                BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapButton.onClick.AddListener (() => {
                    // The button sound and the switch home run only inside the hide callback, so
                    // they come after the 0.25 s fade-out of the tap prompt.
                    BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs (CommonUIController.CommonUIType.SCREEN_TAP, true, 0.25f, () => {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay (SoundManager.SEType.BUTTON);
                        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent (GameEvent.HOME, UIManager.SwitchAnimationType.SPRITE);
                    });
                });

                BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapText.text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText ("ReBornAndStronger");
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs (CommonUIController.CommonUIType.SCREEN_TAP, true, 0.5f, 0.5f);
            });

            BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
        }
    }
}
