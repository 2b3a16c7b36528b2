/*
 * Drives a pre-game screen where the player picks a mini-game opponent and starts a match. OnInit
 * fills the player panel, builds the opponent list from the MINIGAMES json, preselects a target
 * and hides the start button. The slide-in animation then leads to OnAnimationUISlideInComplete,
 * which scales the button up, and ITweenStartButtonScaleUpComplete makes it clickable. Update
 * keeps the life timer and life count labels in step with MiniGameManager. Both OnInit and the
 * start click pick one of three states from the ad flags and LifeCount.
 */
namespace Solleren {
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    /// <summary>
    /// Most members read and write their state through Instance rather than this, so the singleton
    /// object holds the live state.
    /// </summary>
    public class MiniGamePrePareUIController : BaseUIControllerBehaviour <MiniGamePrePareUIController> {
        #region SerializeField
        [SerializeField]
        Animator    UIAnimator;

        [Header ("Player")]
        [SerializeField]
        Image       PlayerImage;

        [SerializeField]
        Transform   PlayerStartsParentTF;

        [SerializeField]
        Text        PlayerGradeLevelText;

        [SerializeField]
        Text        PlayerDescriptionText;

        [Header ("Target")]
        [SerializeField]
        Image       TargetImage;

        [SerializeField]
        Transform   TargetStartsParentTF;

        [SerializeField]
        Text        TargetGradeLevelText;

        [SerializeField]
        Text        TargetDescriptionText;

        [Header ("List")]
        [SerializeField]
        Transform   BossListParent1;

        [SerializeField]
        Transform   BossListParent2;

        [Header ("Time")]
        [SerializeField]
        Text        LifeTimeText;

        [SerializeField]
        Text        LifeCountText;

        [SerializeField]
        Button      StartButton;

        [Header ("Sprites")]
        [SerializeField]
        Sprite      ActiveButtonSprite;

        [SerializeField]
        Sprite      UnActiveButtonSprite;
        #endregion SerializeField

        /// <summary>
        /// The target the start button will launch, set by SetMiniGameTarget.
        /// </summary>
        MiniGameClass   m_SelectedMiniGame;
        /// <summary>
        /// Outline image of the selected entry; SetMiniGameTarget dereferences it, so it must be
        /// set first.
        /// </summary>
        Image           m_SelectedButtonImage;

        /// <summary>
        /// Localized once in OnInit, guarded by m_LifeTimeLabel still being empty.
        /// </summary>
        string          m_LifeTimeLabel         = string.Empty;
        string          m_LifeCountLabel        = string.Empty;
        string          m_LifeCountFormat       = string.Empty;

        string          m_SelectedTargetGradeLevelStr  = string.Empty;
        string          m_SelectedTargetDescriptionStr = string.Empty;

        /// <summary>
        /// Last LifeTime value shown, so the timer text is rebuilt only when that value changes.
        /// </summary>
        long            tmpLifeTime     = -1;
          
        static TimeSpan tmpTimeSpan     = new TimeSpan ();

        /// <summary>
        /// OnInit resets this to -1 so the next Update rewrites the count text.
        /// </summary>
        int             m_TmpLifeCount  = -1;

        void Update () {
            // Skips all label work while the screen's GameObject is inactive.
            if (Instance.gameObject.activeSelf) {
                if (tmpLifeTime != BaseManagerBehaviour <MiniGameManager>.Instance.LifeTime) {
                    tmpLifeTime = BaseManagerBehaviour <MiniGameManager>.Instance.LifeTime;
                    // The remaining time is a fixed tick count minus LifeTime, and only its
                    // Minutes and Seconds parts are shown, each padded to two digits; for example
                    // 754 seconds left gives Minutes 12 and Seconds 34, so the text reads label
                    // plus "12:34", and 65 seconds gives "01:05".
                    tmpTimeSpan = new TimeSpan (18000000000L - BaseManagerBehaviour <MiniGameManager>.Instance.LifeTime);

                    Instance.LifeTimeText.text  = Instance.m_LifeTimeLabel;
                    if (tmpTimeSpan.Minutes < 10) {
                        Instance.LifeTimeText.text  += "0";
                    }
                    Instance.LifeTimeText.text  += tmpTimeSpan.Minutes + ":";

                    if (tmpTimeSpan.Seconds < 10) {
                        Instance.LifeTimeText.text  += "0";
                    }
                    Instance.LifeTimeText.text  += tmpTimeSpan.Seconds;
                }

                // Text is label, count, then the localized "Time" suffix, for example
                // "LifeCountLabel: 3" plus that suffix.
                if ( Instance.m_TmpLifeCount != BaseManagerBehaviour <MiniGameManager>.Instance.LifeCount) {
                    Instance.m_TmpLifeCount     = BaseManagerBehaviour <MiniGameManager>.Instance.LifeCount;
                    Instance.LifeCountText.text = Instance.m_LifeCountLabel + BaseManagerBehaviour <MiniGameManager>.Instance.LifeCount + Instance.m_LifeCountFormat;
                }
            }
        }

        public void OnInit () {
            // Each localized key array is passed to OnLocalizeText; the second element differs per
            // key (" ", ":" or none).
            if (string.IsNullOrEmpty(Instance.m_LifeTimeLabel)) {
                Instance.m_LifeTimeLabel    = BaseManagerBehaviour <LoadManager>.Instance.OnLocalizeText (new string[]{ "LifeTimeLabel", " " });
                Instance.m_LifeCountLabel   = BaseManagerBehaviour <LoadManager>.Instance.OnLocalizeText (new string[]{ "LifeCountLabel", ":" });
                Instance.m_LifeCountFormat  = BaseManagerBehaviour <LoadManager>.Instance.OnLocalizeText (new string[]{ "Time" });

                Instance.m_SelectedTargetGradeLevelStr      = BaseManagerBehaviour <LoadManager>.Instance.OnLocalizeText (new string[]{ "MiniGamePrePareSelectedTargetGradeLevel" });
                Instance.m_SelectedTargetDescriptionStr      = BaseManagerBehaviour <LoadManager>.Instance.OnLocalizeText (new string[]{ "MiniGamePrePareSelectedTargetDescription" });
            }

            Instance.PlayerImage.sprite   = BaseManagerBehaviour <LoadManager>.Instance.GetSpriteSigle (BaseManagerBehaviour <PlayerManager>.Instance.CurrentPlayerData.RealImage.FileName, true);

            string playerGradeLevelText   = BaseManagerBehaviour <LoadManager>.Instance.OnLocalizeText (new string[]{ "MiniGamePreParePlayerGradeLevel" });
            // The template's {0} takes the grade string for CurrentGradeInt and {1} takes
            // CurrentLevel.
            playerGradeLevelText          = playerGradeLevelText.Replace ("{0}", BaseManagerBehaviour<MiniGameManager>.Instance.GetGradeStr (BaseManagerBehaviour <GameManager>.Instance.CurrentGradeInt));
            playerGradeLevelText          = playerGradeLevelText.Replace ("{1}", BaseManagerBehaviour <GameManager>.Instance.CurrentLevel.ToString ());
            Instance.PlayerGradeLevelText.text  = playerGradeLevelText;

            string playerDescriptionText   = BaseManagerBehaviour <LoadManager>.Instance.OnLocalizeText (new string[]{ "MiniGamePreParePlayerDescription"});
            // Here {0} is the next grade number, so CurrentGradeInt 2 shows "3".
            playerDescriptionText          = playerDescriptionText.Replace ("{0}", (BaseManagerBehaviour <GameManager>.Instance.CurrentGradeInt + 1).ToString());
            Instance.PlayerDescriptionText.text = playerDescriptionText;

            Instance.SetGradeStarImages (Instance.PlayerStartsParentTF, BaseManagerBehaviour <GameManager>.Instance.CurrentGradeInt);

            // Clears the cached count so Update redraws the count label on the next frame.
            Instance.m_TmpLifeCount         = -1;
            // The button stays hidden and disabled until the slide-in chain reaches
            // ITweenStartButtonScaleUpComplete.
            Instance.StartButton.interactable   = false;
            Instance.StartButton.transform.localScale   = Vector3.zero;

            // The click handler in ITweenStartButtonScaleUpComplete tests the same three cases in
            // the same order: a loaded playable ad with no lives, no lives, otherwise START.
            if (BaseManagerBehaviour <MiniGameManager>.Instance.IsPlayableMovieAd && BaseManagerBehaviour <MiniGameManager>.Instance.LifeCount == 0 && BaseManagerBehaviour <ThirdPartyManager>.Instance.AdMobMovie.IsLoaded ()) {
                Instance.OnSetStartButtonText (BaseManagerBehaviour <LoadManager>.Instance.OnLocalizeText (new string[]{ "MiniGameLifeCountUpToMoveAd" }));
            } else if (BaseManagerBehaviour <MiniGameManager>.Instance.LifeCount == 0) {
                Instance.OnSetStartButtonText (BaseManagerBehaviour <LoadManager>.Instance.OnLocalizeText (new string[]{ "WaiteMiniGameLifeUp" }));
            } else {
                Instance.OnSetStartButtonText (BaseManagerBehaviour <LoadManager>.Instance.OnLocalizeText (new string[]{ "START" }));
            }

            // Json order decides list slots and, for the default target, which entry wins.
            JsonNode    minigames       = BaseManagerBehaviour <LoadManager>.Instance.GetJson (LoadManager.JsonType.MINIGAMES);
            for (int i = 0; i < minigames.Count; i++) {
                MiniGameClass   miniGame        = MiniGameManager.MiniGames [minigames [i] ["key"].Get <string>()];

                // Index 0 to 4 lands in BossListParent2 at child i, index 5 or more in
                // BossListParent1 at child i - 5; for example i = 7 uses child 2 of
                // BossListParent1.
                Transform   nodeParent          = (4 < i)    ? Instance.BossListParent1  : Instance.BossListParent2;
                int         childCount          = (4 < i)    ? i - 5  : i;

                // Each slot is read as child, then its first child (outline and button), then that
                // child's first child (portrait).
                nodeParent.GetChild (childCount).GetChild(0).GetChild(0).GetComponent <Image> ().sprite   = BaseManagerBehaviour <LoadManager>.Instance.
                    GetSpriteSigle ("miniGameCharacters_Dither_multiple", miniGame.SpriteName, true);

                // Owned entries show the portrait in full colour; unowned ones are tinted black at
                // 0.7 alpha and only play the refusal animation.
                if (miniGame.IsHave) {
                    nodeParent.GetChild (childCount).GetChild(0).GetChild(0).GetComponent <Image> ().color    = Color.white;

                    Image   outLineImage    = nodeParent.GetChild (childCount).GetChild(0).GetComponent <Image> ();
                    outLineImage.sprite     = Instance.UnActiveButtonSprite;

                    Button  selectButton    = nodeParent.GetChild (childCount).GetChild(0).GetComponent <Button> ();
                    // Listeners are cleared first because OnInit can run again on the same list.
                    selectButton.onClick.RemoveAllListeners ();

                    // Entries up to one grade above the player are selectable. Each qualifying
                    // entry overwrites the selection, so the last one in json order is
                    // preselected.
                    if (miniGame.GradeInt <= BaseManagerBehaviour <GameManager>.Instance.CurrentGradeInt + 1) {
                        Instance.m_SelectedButtonImage  = outLineImage;
                        Instance.m_SelectedMiniGame     = miniGame;

                        // The loop variables are declared inside the loop body, so each delegate
                        // captures its own slot, button and mini-game.
                        selectButton.onClick.AddListener (delegate {
                            if (BaseManagerBehaviour <UIManager>.Instance.IsClickEnable) {
                                BaseManagerBehaviour <UIManager>.Instance.OnClickButtonAnimation (delegate {
                                    Instance.m_SelectedButtonImage.sprite   = Instance.UnActiveButtonSprite;
                                    // The old outline goes back to the inactive sprite before the
                                    // new one is stored, then SetMiniGameTarget marks the new one
                                    // active.
                                    Instance.m_SelectedButtonImage          = nodeParent.GetChild (childCount).GetChild(0).GetComponent <Image> ();
                                    Instance.SetMiniGameTarget (miniGame);

                                    BaseManagerBehaviour <UIManager>.Instance.IsClickEnable   = true;
                                }, selectButton, 1.3f, 0.1f);
                            }
                        });
                    } else {
                        // Owned but above the allowed grade: the button only plays the refusal
                        // shake, 80 units to the right.
                        selectButton.onClick.AddListener (delegate {
                            if (BaseManagerBehaviour <UIManager>.Instance.IsClickEnable) {
                                BaseManagerBehaviour <UIManager>.Instance.OnUnClickButtonAnimation (null, selectButton, Vector2.right * 80f, 0.1f);
                            }
                        });
                    }
                } else {
                    // Unowned entries still get their listeners cleared and replaced, so no
                    // earlier select handler stays attached.
                    nodeParent.GetChild (childCount).GetChild(0).GetChild(0).GetComponent <Image> ().color    = new Color (0f, 0f, 0f, 0.7f);
                    nodeParent.GetChild (childCount).GetChild(0).GetComponent <Image> ().sprite     = Instance.UnActiveButtonSprite;

                    Button  selectButton    = nodeParent.GetChild (childCount).GetChild (0).GetComponent <Button> ();
                    selectButton.onClick.RemoveAllListeners ();
                    selectButton.onClick.AddListener (delegate {
                        if (BaseManagerBehaviour <UIManager>.Instance.IsClickEnable) {
                            BaseManagerBehaviour <UIManager>.Instance.OnUnClickButtonAnimation (null, selectButton, Vector2.right * 80f, 0.1f);
                        }
                    });
                }

            }

            // Shows the preselected target, which also switches its outline to ActiveButtonSprite.
            Instance.SetMiniGameTarget (Instance.m_SelectedMiniGame);

            // Runs once the screen switch ends: plays the prepare music and the slide-in, shows
            // the header, and re-enables clicks.
            BaseManagerBehaviour <UIManager>.Instance.OnSwitchUIEndedCallback (delegate {
                BaseManagerBehaviour <SoundManager>.Instance.OnPlay (SoundManager.MusicType.MINIGAME_PREPARE);

                Instance.UIAnimator.Play ("UISlideIn");
                BaseUIControllerBehaviour <CommonUIController>.Instance.OnShowCommonUIs (CommonUIController.CommonUIType.HEADER, true, 0.5f, 0f, null);
                BaseManagerBehaviour <UIManager>.Instance.IsClickEnable = true;
            });

            // Marks the switch done only after all panels and list entries are filled.
            BaseManagerBehaviour <UIManager>.Instance.IsSwitchUICompleted   = true;
        }
    
        /// <summary>
        /// Stores the choice, marks m_SelectedButtonImage active, and fills the target panel. {0}
        /// and {1} in the grade template are the grade string and level; {0}, {1} and {2} in the
        /// description are TargetName, WinCoin and WinXp.
        /// </summary>
        void SetMiniGameTarget (MiniGameClass miniGame) {
            Instance.m_SelectedMiniGame     = miniGame;

            Instance.m_SelectedButtonImage.sprite   = Instance.ActiveButtonSprite;

            Instance.TargetImage.sprite             = BaseManagerBehaviour <LoadManager>.Instance.GetSpriteSigle ("miniGameCharacters_Dither_multiple", miniGame.SpriteName, true);

            string targetGradeLevelText   = Instance.m_SelectedTargetGradeLevelStr.Replace ("{0}", BaseManagerBehaviour<MiniGameManager>.Instance.GetGradeStr (miniGame.GradeInt));
            targetGradeLevelText          = targetGradeLevelText.Replace ("{1}", miniGame.Level.ToString ());
            Instance.TargetGradeLevelText.text  = targetGradeLevelText;

            string targetDescriptionText  = Instance.m_SelectedTargetDescriptionStr.Replace ("{0}", miniGame.TargetName);
            targetDescriptionText         = targetDescriptionText.Replace ("{1}", miniGame.WinCoin.ToString ());
            targetDescriptionText         = targetDescriptionText.Replace ("{2}", miniGame.WinXp.ToString ());
            Instance.TargetDescriptionText.text = targetDescriptionText;

            Instance.SetGradeStarImages (Instance.TargetStartsParentTF, miniGame.GradeInt);
        }

        /// <summary>
        /// The loop runs i from 1 to Grages.Length - 1 and grays child i - 1 when the grade is
        /// below i. For example, with Grages.Length 6 and grade 3, children 0 to 2 keep no material
        /// and children 3 and 4 are gray, so the parent needs at least Grages.Length - 1 children.
        /// </summary>
        void SetGradeStarImages (Transform imageParentTF, int grandeInt) {
            Material    grayMat = BaseManagerBehaviour <LoadManager>.Instance.GetMaterial (LoadManager.MaterialType.UI_GRAY);

            for (int i = 1; i < MiniGameManager.Grages.Length; i++) {

                if (grandeInt < i) {
                    imageParentTF.GetChild (i - 1).GetComponent <Image> ().material  = grayMat;
                } else {
                    imageParentTF.GetChild (i - 1).GetComponent <Image> ().material  = null;
                }
            }

        }

        /// <summary>
        /// Starts the button scale-up after a 0.25 s delay over 0.5 s; oncompletetarget points
        /// iTween's completion message at this GameObject.
        /// </summary>
        public void OnAnimationUISlideInComplete () {
            iTween.ScaleTo (Instance.StartButton.gameObject, iTween.Hash ("scale", Vector3.one, "time", 0.5f, "delay", 0.25f,
                "easetype", iTween.EaseType.easeOutBack, "oncomplete", "ITweenStartButtonScaleUpComplete", "oncompletetarget", gameObject));
        }

        /// <summary>
        /// Only now does the button become interactable and get its click handler, so clicks are
        /// ignored while it is still growing.
        /// </summary>
        void ITweenStartButtonScaleUpComplete () {
            Instance.StartButton.interactable       = true;
            Instance.StartButton.onClick.RemoveAllListeners ();
            Instance.StartButton.onClick.AddListener (delegate {
                if (BaseManagerBehaviour <UIManager>.Instance.IsClickEnable) {
                    // The ad is shown inside the press animation; clicks stay disabled while it
                    // plays.
                    if (BaseManagerBehaviour <MiniGameManager>.Instance.IsPlayableMovieAd && BaseManagerBehaviour <MiniGameManager>.Instance.LifeCount == 0 && BaseManagerBehaviour <ThirdPartyManager>.Instance.AdMobMovie.IsLoaded ()) {
                        BaseManagerBehaviour <UIManager>.Instance.OnClickButtonAnimation (delegate {
                            bool    isMovieAd   = BaseManagerBehaviour <ThirdPartyManager>.Instance.ShowAdMobMovie ();
                            // If ShowAdMobMovie returns false, clicks are enabled again and the
                            // button shows the error text.
                            BaseManagerBehaviour <UIManager>.Instance.IsClickEnable = !isMovieAd;

                            if (!isMovieAd) {
                                Instance.OnSetStartButtonText (BaseManagerBehaviour <LoadManager>.Instance.OnLocalizeText (new string[]{ "MoviePlayErrorText" }));
                            }
                        }, Instance.StartButton, 1.5f, 0.2f);
                    } else if (BaseManagerBehaviour <MiniGameManager>.Instance.LifeCount == 0) {
                        // No lives and no ad: the button only plays the refusal shake.
                        BaseManagerBehaviour <UIManager>.Instance.OnUnClickButtonAnimation (null, Instance.StartButton, Vector2.right * 150f, 0.2f);
                    } else if (BaseManagerBehaviour <MiniGameManager>.Instance.LifeCount > 0) {
                        BaseManagerBehaviour <UIManager>.Instance.OnClickButtonAnimation (delegate {
                            // The grade string is saved before the match, a life is spent, and
                            // then the selected game is set up before BattleCount and PlayCount
                            // are raised on it.
                            BaseManagerBehaviour <MiniGameManager>.Instance.BeforeMiniGameGradeStr  = BaseManagerBehaviour <MiniGameManager>.Instance.GetGradeStr (BaseManagerBehaviour <GameManager>.Instance.CurrentGradeInt);
                            BaseManagerBehaviour <MiniGameManager>.Instance.LifeCount--;

                            BaseManagerBehaviour <MiniGameManager>.Instance.InitCurrentGame (Instance.m_SelectedMiniGame);
                            BaseManagerBehaviour <MiniGameManager>.Instance.CurrentGame.BattleCount++;
                            BaseManagerBehaviour <MiniGameManager>.Instance.PlayCount++;

                            BaseManagerBehaviour <GameManager>.Instance.OnSwitchEvent (GameEvent.MINIGAME_TALK, UIManager.SwitchAnimationType.FADE);
                        }, Instance.StartButton, 1.5f, 0.2f);
                    }
                } 
            });
        }

        /// <summary>
        /// Expects the button's first child to hold the Text label.
        /// </summary>
        public void OnSetStartButtonText (string textStr) {
            Instance.StartButton.transform.GetChild (0).GetComponent <Text> ().text   = textStr;
        }
    }
}
