/*
 * Drives the settings screen: on entry it starts the settings music, hides the common header,
 * labels the sound button from the mute flag and marks the screen switch as done. Each button
 * handler passes its work to UIManager's click animation as a callback, which turns clicks back on
 * and then toggles mute or opens an external link.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
    public class SettingUIController : BaseUIControllerBehaviour<SettingUIController>
    {
        [SerializeField]
        private Text SoundButtonText;

        #region ボタンのイベント

        /// <summary>
        /// The end-of-switch callback is registered before IsSwitchUICompleted is set, so clicks
        /// are turned back on only when UIManager reports that the transition has finished.
        /// </summary>
        public void OnInit()
        {
            BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.SETTING);
            CommonUIController.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.HEADER, false);

            // The label comes from IsMute using the same mapping as OnClickSound, so the text
            // matches the stored state when the screen opens.
            if (BaseManagerBehaviour<SoundManager>.Instance.IsMute)
            {
                SoundButtonText.text = "BGM/SE : ON";
            }
            else
            {
                SoundButtonText.text = "BGM/SE : OFF";
            }

            BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
            {
                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
            });

            BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
        }

        public void OnClickSound(Button button)
        {
            // The toggle runs only after the button animation, inside its callback.
            BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
            {
                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;

                // Flip the mute flag, then relabel and call OnPlay again so the settings music
                // follows the new state.
                BaseManagerBehaviour<SoundManager>.Instance.IsMute = !BaseManagerBehaviour<SoundManager>.Instance.IsMute;

                if (BaseManagerBehaviour<SoundManager>.Instance.IsMute)
                {
                    SoundButtonText.text = "BGM/SE : ON";
                }
                else
                {
                    SoundButtonText.text = "BGM/SE : OFF";
                }

                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.SETTING);
            }, button);
        }

        public void OnClickAppReview(Button button)
        {
            BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
            {
                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                // Opens the app's store page through the market URL scheme.
                Application.OpenURL("market://details?id=com.example.game");
            }, button);
        }

        public void OnClickTwitter(Button button)
        {
            BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
            {
                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
                Application.OpenURL("twitter://user?screen_name=example_account");
            }, button);
        }

        #endregion
    }
}
