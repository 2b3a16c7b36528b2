/*
 * Runs a timed tapping mini game and decides whether it is won or lost. OnInit is keyed on
 * GameManager's current event. For MINIGAME2_READY it lays out the target and background and
 * spawns a 5 by 6 grid of player figures. For MINIGAME2 it starts the ten-second countdown in
 * Update and wires screen taps to PlayerShot. For MINIGAME2_FINISH it rolls the result. For
 * MINIGAME2_WIN it starts the win slide-in. Hit counters, the figure array and layout heights are
 * static, so a new round is only clean after the READY branch has reset them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

namespace Solleren
{
    /// <summary>
    /// 미니 게임2 UI 활성화, 비활성화를 컨트롤
    /// </summary>
    public class MiniGame2UIController : BaseDrowTextBehaviour<MiniGame2UIController>
    {
        /// <summary>
        /// Selects which clip OnPlayUIAnimation plays; each value gets its own animation layer, 0
        /// to 5, in the order listed.
        /// </summary>
        public enum UIAnimationType
        {
            READY_EVENT_SLIDE_IN,
            TARGET_NORMAL_DAMAGE,
            TARGET_MIDDLE_DAMAGE,
            TARGET_BIG_DAMAGE,
            WIN_EVENT_SLIDE_IN,
            WIN_EVENT_SLIDE_OUT
        }

        #region [Inspector Components]
        /// <summary>
        /// Plays every UI clip by name in OnPlayUIAnimation; the per-clip layer set there decides
        /// which clips stop one another.
        /// </summary>
        [SerializeField]
        private Animation UIAnimation;

        [Header("Background")]
        [SerializeField]
        private RectTransform BackgroundTopRT;
        [SerializeField]
        private RectTransform BackgroundBottomRT;

        [Header("Target")]
        [SerializeField]
        private RectTransform TargetParentRT;
        [SerializeField]
        private RectTransform TargetRT;

        [Header("Player")]
        [SerializeField]
        private RectTransform PlayerParentRT;

        [Header("Contents")]
        [SerializeField]
        private Text TimeText;
        [SerializeField]
        private GameObject CriticalPlayerPSGO;
        [SerializeField]
        private RectTransform VictoryImageRT;

        public Transform MiniGameAttackEffectParent;
        public GameObject MiniGameNormalAttackEffectGO;
        public GameObject MiniGameMiddleAttackEffectGO;
        public GameObject MiniGameBigAttackEffectGO;
        #endregion

        #region [Instance Variables]
        /// <summary>
        /// Holds the 30 spawned figures by grid index (row times 6 plus column); PlayerShot picks
        /// from it at random, and Lose or the win slide-out destroys them and sets it to null.
        /// </summary>
        private static GameObject[] s_PlayerGOs = null;
        /// <summary>
        /// Holds two figure indices that can land critical hits; both entries are equal when only
        /// one critical figure was rolled.
        /// </summary>
        private static int[] s_CriticalPlayerInts = null;

        /// <summary>
        /// Count taps by outcome; each completed PlayerShot call adds one to exactly one of these,
        /// so their sum is the number of accepted taps.
        /// </summary>
        private static int s_CriticalBigHitCount = 0;
        private static int s_CriticalMiddleHitCount = 0;
        private static int s_NormalHitCount = 0;

        /// <summary>
        /// Canvas-unit heights of the target area and the player area, computed in OnInit and used
        /// by PlayerShot to turn anchors into attack offsets.
        /// </summary>
        private static float s_TargetAnchorYHeight = 0.0f;
        private static float s_PlayerAnchorYHeight = 0.0f;

        /// <summary>
        /// Set while a critical attack animation runs, so a second critical of that kind is
        /// rerolled instead of overlapping; cleared in the matching complete handlers.
        /// </summary>
        private bool m_IsBigCriticalAttackPlaying = false;
        private bool m_IsMiddleCriticalAttackPlaying = false;

        private Image m_TargetThumbnail = null;

        private string m_WinDescriptionStr = null;

        /// <summary>
        /// True only during the MINIGAME2 event until the countdown ends; it gates both the Update
        /// timer and the tap listener.
        /// </summary>
        private bool m_IsTimeCountUpAndTouchAble = false;

        /// <summary>
        /// Win probability in percent for the final roll; its value also scales how far each hit
        /// pushes the target down.
        /// </summary>
        private float m_DefaultWinPercent = 0.0f;

        /// <summary>
        /// Seconds gathered toward the next tick, and the number of whole ticks so far, out of 10.
        /// </summary>
        private float m_TimeValue = 0.0f;
        private int m_TimeCountUp = 0;
        #endregion

        /// <summary>
        /// Advances the countdown once per second of gathered deltaTime and feeds the win text
        /// typing during MINIGAME2_WIN.
        /// </summary>
        private void Update()
        {
            if(MiniGame2UIController.Instance.m_IsTimeCountUpAndTouchAble == true)
            {
                MiniGame2UIController.Instance.m_TimeValue += Time.deltaTime;

                if(MiniGame2UIController.Instance.m_TimeValue > 1.0f)
                {
                    MiniGame2UIController.Instance.m_TimeCountUp += 1;

                    // The tenth tick ends the round: tapping is shut off and the game moves to
                    // MINIGAME2_FINISH, where OnInit rolls win or loss.
                    if (MiniGame2UIController.Instance.m_TimeCountUp >= 10)
                    {
                        MiniGame2UIController.Instance.m_IsTimeCountUpAndTouchAble = false;
                        MiniGame2UIController.Instance.TimeText.text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("MiniGameTimeUp");

                        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.MINIGAME2_FINISH, UIManager.SwitchAnimationType.NONE);
                    }
                    else
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.MINIGAME_COUNT_UP);
                        // Shows the seconds left, so ticks 1 to 9 display 9 down to 1.
                        MiniGame2UIController.Instance.TimeText.text = (10 - MiniGame2UIController.Instance.m_TimeCountUp).ToString();
                    }

                    // Resets to zero rather than subtracting one second, so any time past the full
                    // second in that frame is dropped.
                    MiniGame2UIController.Instance.m_TimeValue = 0.0f;
                }
            }

            // Drives the base class text typing each frame only while the win screen is up;
            // OnDrowTextComplete fires when it finishes.
            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME2_WIN)
                MiniGame2UIController.Instance.DrowTextUpdate();
        }

        #region [Event Method]
        #region [Draw Event Method]
        /// <summary>
        /// Nothing needs to happen per typed character, so the override is empty.
        /// </summary>
        protected override void OnDrowTextUpdated() { }
        /// <summary>
        /// DrowText가 끝나면 실행됨
        /// </summary>
        protected override void OnDrowTextComplete()
        {
            // Brings the footer back after the win text is typed and re-enables clicks only once
            // the footer has finished showing.
            BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.FOOTER, true, 0.5f, 0f, () =>
            {
                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
            });
        }
        #endregion

        #region [Ui Event Method]
        /// <summary>
        /// Runs the setup for whichever mini game event is current; only the four events below do
        /// anything, and any other event leaves the screen untouched.
        /// </summary>
        public void OnInit()
        {
            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME2_READY)
            {
                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.MINIGAME_PREPARE);

                MiniGame2UIController.Instance.m_IsTimeCountUpAndTouchAble = false;
                MiniGame2UIController.Instance.m_TimeCountUp = 0;
                MiniGame2UIController.Instance.m_TimeValue = 0.0f;
                // Matches the 10 ticks Update counts before time runs out.
                this.TimeText.text = 10.ToString();

                // These counters are static, so they must be zeroed here or the previous round's
                // hits would carry into this round's win roll.
                MiniGame2UIController.s_CriticalBigHitCount = 0;
                MiniGame2UIController.s_CriticalMiddleHitCount = 0;
                MiniGame2UIController.s_NormalHitCount = 0;
             
                MiniGame2UIController.Instance.m_TargetThumbnail = MiniGame2UIController.Instance.TargetRT.GetComponent<Image>();
                MiniGame2UIController.Instance.m_TargetThumbnail.color = Color.white;
                MiniGame2UIController.Instance.VictoryImageRT.localScale = Vector3.zero;

                MiniGame2UIController.Instance.InitDrowTextBase();

                MiniGame2UIController.Instance.TargetRT.GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle(
                    "miniGameCharacters_Dither_multiple",
                    BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.SpriteName,
                    true);

                // Target area height as a fraction of the canvas height. With a canvas Y scale of
                // 2484, for example, this is 0.5, so the target parent spans y 0.5 to 1.
                float rateHeight = 1242.0f / Config.SCREEN_CANVAS_SCALER_Y;

                MiniGame2UIController.Instance.TargetParentRT.anchorMax = Vector2.one;
                MiniGame2UIController.Instance.TargetParentRT.anchorMin = Vector2.up * (1 - rateHeight);

                // Places the target one full parent-height below the parent's bottom edge, with
                // anchors (0,-1) to (1,0), so it starts out of view.
                MiniGame2UIController.Instance.TargetRT.anchorMax = Vector2.right;
                MiniGame2UIController.Instance.TargetRT.anchorMin = Vector2.down;
                MiniGame2UIController.Instance.TargetRT.anchoredPosition = Vector2.zero;

                MiniGame2UIController.Instance.BackgroundTopRT.anchorMax = MiniGame2UIController.Instance.TargetParentRT.anchorMax;
                MiniGame2UIController.Instance.BackgroundTopRT.anchorMin = MiniGame2UIController.Instance.TargetParentRT.anchorMin;

                float suffix = 1242.0f / Config.SCREEN_CANVAS_SCALER_Y;
                // The bottom background starts at the target area's lower edge and extends down
                // 1.4422535 times the target height. With a rateHeight of 0.5, its anchors run y
                // -0.221 to 0.5.
                float otherHeight = 1.4422535f * suffix;

                MiniGame2UIController.Instance.BackgroundBottomRT.anchorMax = Vector2.right + MiniGame2UIController.Instance.TargetParentRT.anchorMin;
                MiniGame2UIController.Instance.BackgroundBottomRT.anchorMin = MiniGame2UIController.Instance.TargetParentRT.anchorMin + Vector2.down * otherHeight;
                MiniGame2UIController.Instance.BackgroundBottomRT.anchoredPosition = Vector2.up * 100;

                // The player area spans from the canvas bottom up to where the target area begins.
                MiniGame2UIController.Instance.PlayerParentRT.anchorMin = Vector2.zero;
                MiniGame2UIController.Instance.PlayerParentRT.anchorMax = MiniGame2UIController.Instance.BackgroundBottomRT.anchorMax;

                // Sets the base win percent from the ratio of the game's Level to the player's
                // CurrentLevel. With Level 1 and CurrentLevel 1, the middle formula gives 82 /
                // 1.1667 - 10, about 60.3. With CurrentLevel 2 over Level 1, the last formula
                // gives 1260 / 20 = 63.
                if (BaseManagerBehaviour<GameManager>.Instance.CurrentLevel <= 0f)
                {
                    MiniGame2UIController.Instance.m_DefaultWinPercent = 82f / (BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.Level + 0.16666667f) - 10f;
                }
                else if (BaseManagerBehaviour<GameManager>.Instance.CurrentLevel <= BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.Level)
                {
                    MiniGame2UIController.Instance.m_DefaultWinPercent = 82f / (BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.Level / BaseManagerBehaviour<GameManager>.Instance.CurrentLevel + 0.16666667f) - 10f;
                }
                else
                {
                    MiniGame2UIController.Instance.m_DefaultWinPercent = 1260f / (22f - BaseManagerBehaviour<GameManager>.Instance.CurrentLevel / BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.Level);
                }

                // Keeps a playable floor. For example, Level 10 at CurrentLevel 1 gives about
                // -1.93, which becomes 1.
                if (MiniGame2UIController.Instance.m_DefaultWinPercent <= 0f)
                    MiniGame2UIController.Instance.m_DefaultWinPercent = 1f;

                // The span times the scaler equals rateHeight times the scaler, so the target
                // height comes out near 1242 canvas units. The player height is whatever lies
                // below it.
                MiniGame2UIController.s_TargetAnchorYHeight = (MiniGame2UIController.Instance.TargetParentRT.anchorMax.y - MiniGame2UIController.Instance.TargetParentRT.anchorMin.y) * Config.SCREEN_CANVAS_SCALER_Y;
                MiniGame2UIController.s_PlayerAnchorYHeight = MiniGame2UIController.Instance.PlayerParentRT.anchorMax.y * Config.SCREEN_CANVAS_SCALER_Y;

                int countX = 6;
                float rangeY = 0.1f;

                MiniGame2UIController.s_PlayerGOs = new GameObject[30];

                // Range(0, 101) yields 0 to 100, so 20 of the 101 values give two critical
                // figures; otherwise one index is stored twice.
                int randomValue = UnityEngine.Random.Range(0, 101) > 80 ? 2 : 1;
                MiniGame2UIController.s_CriticalPlayerInts = new int[2] { 0, 0 };

                if (randomValue == 1)
                {
                    MiniGame2UIController.s_CriticalPlayerInts[0] = UnityEngine.Random.Range(0, 30);
                    MiniGame2UIController.s_CriticalPlayerInts[1] = MiniGame2UIController.s_CriticalPlayerInts[0];
                }
                else
                {
                    // Shuffling 0 to 29 and taking the first two guarantees two distinct critical
                    // indices.
                    int[] randomArray = new int[30];

                    for (int count = 0; count < 30; ++count)
                        randomArray[count] = count;

                    randomArray = Utility.Shuffle<int>(randomArray);
                    MiniGame2UIController.s_CriticalPlayerInts[0] = randomArray[0];
                    MiniGame2UIController.s_CriticalPlayerInts[1] = randomArray[1];
                }

                GameObject playerPrefab = BaseManagerBehaviour<LoadManager>.Instance.GetPrefab(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.PrefabName, false);

                int playerIndex = 0;

                for (int i = 0; i < 5; ++i)
                {
                    // Rows are centred at y 0.9, 0.7, 0.5, 0.3 and 0.1 for i = 0 to 4. Each figure
                    // is jittered by up to 0.1 either way, and columns sit at (j + 0.5) / 6, so
                    // the first column is at 0.083.
                    float posY = 0.2f * (4 - i + 0.5f);

                    for (int j = 0; j < countX; ++j)
                    {
                        float posYd = UnityEngine.Random.Range(posY - rangeY, posY + rangeY);
                        float posX = (1.0f / countX) * (j + 0.5f);

                        GameObject playerGO = GameObject.Instantiate<GameObject>(playerPrefab, Vector3.zero, Quaternion.identity);
                        // Strips the prefab's own control and 2D physics components so the copy
                        // only displays and animates under MiniGamePlayerController.
                        GameObject.DestroyImmediate(playerGO.transform.GetComponent<PlayerController>(), true);
                        GameObject.DestroyImmediate(playerGO.transform.GetChild(0).GetComponent<Rigidbody2D>(), true);
                        GameObject.DestroyImmediate(playerGO.transform.GetChild(0).GetComponent<CircleCollider2D>(), true);
                        playerGO.AddComponent<Animation>();

                        playerGO.transform.SetParent(MiniGame2UIController.Instance.PlayerParentRT.transform, false);
                        // Half the figures get scale (-1,1,1), which mirrors them horizontally;
                        // all are then shrunk to 0.75.
                        playerGO.transform.localScale = UnityEngine.Random.Range(0, 2) == 0 ? Vector3.one + Vector3.left * 2 : Vector3.one;
                        playerGO.transform.localScale *= 0.75f;

                        RectTransform playerGORT = (RectTransform)playerGO.transform;
                        playerGORT.anchorMin = new Vector2(posX, posYd);
                        playerGORT.anchorMax = new Vector2(posX, posYd);

                        MiniGamePlayerController miniGamePlayerController = playerGO.AddComponent<MiniGamePlayerController>();
                        miniGamePlayerController.SetAnimation(MiniGameManager.MiniGamePlayerAnim.WALK, null);

                        if (MiniGame2UIController.s_CriticalPlayerInts[0] == playerIndex || MiniGame2UIController.s_CriticalPlayerInts[1] == playerIndex)
                        {
                            // These names are what Lose and the win slide-out match to find and
                            // destroy figures under the player parent.
                            playerGO.name = "MgC_P";
                            miniGamePlayerController.IsCritical = true;

                            GameObject playerCriticalGO = GameObject.Instantiate<GameObject>(MiniGame2UIController.Instance.CriticalPlayerPSGO, Vector3.zero, Quaternion.identity);
                            playerCriticalGO.transform.SetParent(playerGO.transform.GetChild(0), false);
                        }
                        else
                        {
                            playerGO.name = "MgN_P";
                            miniGamePlayerController.IsCritical = false;
                        }

                        // playerIndex equals i * 6 + j, which matches the indices stored in
                        // s_CriticalPlayerInts.
                        MiniGame2UIController.s_PlayerGOs[playerIndex] = playerGO;
                        playerIndex++;
                    }
                }

                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.HEADER, false, 1.0f, null);

                // Defers the ready slide-in until the UI switch has finished; the tap prompt then
                // appears from OnAnimationSlideInComplete.
                BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
                {
                    MiniGame2UIController.Instance.OnPlayUIAnimation(UIAnimationType.READY_EVENT_SLIDE_IN);
                });

                BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME2)
            {
                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.MINIGAME_BATTLE);

                MiniGame2UIController.Instance.m_IsTimeCountUpAndTouchAble = true;
                // Taps after the countdown ends are ignored by both the flag and the tick check.
                BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapButton.onClick.AddListener(() =>
                {
                    if (MiniGame2UIController.Instance.m_IsTimeCountUpAndTouchAble == true && MiniGame2UIController.Instance.m_TimeCountUp < 10)
                    {
                        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.MINIGAME_KEYWORD_TAP);
                        MiniGame2UIController.Instance.PlayerShot();
                    }  
                });

                BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapText.text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("MiniGameTap");
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, true, 0.2f, 0f, null);
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME2_FINISH)
            {
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, false, 1.0f, null);

                if (BaseManagerBehaviour<GameManager>.Instance.CurrentLevel <= BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.Level)
                {
                    // Each big critical hit adds 10 and each middle one adds 5. For example, a
                    // base of 60.3 with one big and two middle hits gives 80.3. Both branches
                    // apply the same sum.
                    MiniGame2UIController.Instance.m_DefaultWinPercent =
                        MiniGame2UIController.Instance.m_DefaultWinPercent +
                        (10 * MiniGame2UIController.s_CriticalBigHitCount) +
                        (5 * MiniGame2UIController.s_CriticalMiddleHitCount);
                }
                else
                {
                    MiniGame2UIController.Instance.m_DefaultWinPercent =
                        MiniGame2UIController.Instance.m_DefaultWinPercent +
                        (10 * MiniGame2UIController.s_CriticalBigHitCount) +
                        (5 * MiniGame2UIController.s_CriticalMiddleHitCount);
                }

                // A win needs more than 20 normal hits, a roll of 0 to 100 at or under the win
                // percent, and IsStoreEnded. For miniGame9 below level 80, even a successful roll
                // goes to Lose.
                if (MiniGame2UIController.s_NormalHitCount > 20 && UnityEngine.Random.Range(0f, 100f) <= MiniGame2UIController.Instance.m_DefaultWinPercent && BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
                {
                    if ("miniGame9" == BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.Key && BaseManagerBehaviour<GameManager>.Instance.CurrentLevel < 80)
                        MiniGame2UIController.Instance.Lose();
                    else
                        MiniGame2UIController.Instance.Victory();
                }
                else
                    MiniGame2UIController.Instance.Lose();
            }
            else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME2_WIN)
            {
                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.MINIGAME_WIN);

                MiniGame2UIController.Instance.OnPlayUIAnimation(UIAnimationType.WIN_EVENT_SLIDE_IN);
            }
        }
        #endregion
        #endregion

        #region [Method]
        /// <summary>
        /// Picks a random figure and launches its attack toward the target. The Hashtable's
        /// anchoredPosition is the offset from the figure's anchor to the hit point, in canvas
        /// units.
        /// </summary>
        private void PlayerShot()
        {
            int playerIndex = UnityEngine.Random.Range(0, 30);
            GameObject playerGO = s_PlayerGOs[playerIndex];
            RectTransform playerRT = (RectTransform)playerGO.transform;

            // localY is the distance from the figure's anchor up to the player area's top. localX
            // is its horizontal position in 1242-unit terms; a figure at x 0.083 gives 103.5.
            float localY = s_PlayerAnchorYHeight * (1 - playerRT.anchorMax.y);
            float localX = playerRT.anchorMax.x * 1242.0f;

            bool bigCritical = false;
            bool middleCritical = false;

            // Criticals are possible only after more than 20 normal hits. Before that, every tap
            // counts as normal even on a critical figure, and a critical roll itself never adds to
            // the normal count.
            if (s_NormalHitCount > 20)
            {
                if (s_CriticalPlayerInts[0] == playerIndex || s_CriticalPlayerInts[1] == playerIndex)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                        bigCritical = true;
                    else
                        middleCritical = true;
                }
                else
                    s_NormalHitCount++;
            }
            else
                s_NormalHitCount++;

            // A big critical aims at the target centre: half the target height up, and 621, half
            // of 1242, across.
            if (bigCritical && !m_IsBigCriticalAttackPlaying)
            {
                m_IsBigCriticalAttackPlaying = true;
                s_CriticalBigHitCount++;

                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.MINIGAME_BIG_ATTACK_HAPPEN);

                float targetY = 0.5f * s_TargetAnchorYHeight;
                float targetX = 621 - localX;

                Hashtable hash = new Hashtable();
                hash.Add("anchoredPosition", Vector2.up * (localY + targetY) + Vector2.right * targetX);
                playerRT.GetComponent<MiniGamePlayerController>().SetAnimation(MiniGameManager.MiniGamePlayerAnim.BIG_ATTACK, hash);
            }
            else
            {
                // A critical rolled while a critical animation is running is thrown away and
                // retried with a new random figure. Only the retry updates a counter, so each tap
                // still counts once.
                if ((bigCritical || middleCritical) && (m_IsBigCriticalAttackPlaying || m_IsMiddleCriticalAttackPlaying))
                {
                    MiniGame2UIController.Instance.PlayerShot();
                    return;
                }

                float targetY = UnityEngine.Random.Range(0.2f, 0.8f);
                float posY = targetY * s_TargetAnchorYHeight;

                float targetX = 0;
                float posX = 0;

                // Hits above 0.4 of the target height land at 0.2 to 0.4 or 0.6 to 0.8 across,
                // staying out of the middle band. Lower hits may land anywhere from 0.1 to 0.9.
                if(0.4f < targetY)
                {
                    bool dice = (UnityEngine.Random.Range(0, 2) == 0);
                    if(dice)
                        targetX = UnityEngine.Random.Range(0.2f, 0.4f);
                    else
                        targetX = UnityEngine.Random.Range(0.6f, 0.8f);
                }
                else
                    targetX = UnityEngine.Random.Range(0.1f, 0.9f);

                // For example, targetX 0.3 from a figure at localX 103.5 gives 372.6 - 103.5 =
                // 269.1 units to the right.
                posX = targetX * 1242.0f - localX;

                Hashtable hash = new Hashtable();
                hash.Add("anchoredPosition", Vector2.up * (localY + posY) + Vector2.right * posX);

                // Reaching here with middleCritical set means no critical is playing, because the
                // retry above caught that case; everything else plays as a normal attack.
                if (middleCritical && !m_IsMiddleCriticalAttackPlaying && !m_IsBigCriticalAttackPlaying)
                {
                    this.m_IsMiddleCriticalAttackPlaying = true;
                    s_CriticalMiddleHitCount++;

                    playerRT.GetComponent<MiniGamePlayerController>().SetAnimation(MiniGameManager.MiniGamePlayerAnim.MIDDLE_ATTACK, hash);
                }
                else
                {
                    playerRT.GetComponent<MiniGamePlayerController>().SetAnimation(MiniGameManager.MiniGamePlayerAnim.NORMAL_ATTACK, hash);
                }
            }
        }

        /// <summary>
        /// Writes the win text and grants rewards, then tweens the target back to its resting zero
        /// position before switching to MINIGAME2_WIN.
        /// </summary>
        private void Victory()
        {
            MiniGame2UIController.Instance.TimeText.text = string.Empty;
            MiniGame2UIController.Instance.m_WinDescriptionStr = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("MiniGameWinDescription");
            // Fills {0} with XP and {1} with coins now. {2}, the tap total, is filled after the
            // rewards are applied.
            MiniGame2UIController.Instance.m_WinDescriptionStr = MiniGame2UIController.Instance.m_WinDescriptionStr.Replace("{0}", BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.WinXp.ToString());
            MiniGame2UIController.Instance.m_WinDescriptionStr = MiniGame2UIController.Instance.m_WinDescriptionStr.Replace("{1}", BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.WinCoin.ToString());
            BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.ClearCount++;

            BaseManagerBehaviour<GameManager>.Instance.CurrentCoin += BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.WinCoin;
            BaseManagerBehaviour<GameManager>.Instance.CurrentXp += BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.WinXp;

            // Grade only moves up here; a lower game grade never lowers the player's grade.
            if (BaseManagerBehaviour<GameManager>.Instance.CurrentGradeInt < BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.GradeInt)
                BaseManagerBehaviour<GameManager>.Instance.CurrentGradeInt = BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.GradeInt;

            MiniGame2UIController.Instance.m_WinDescriptionStr = MiniGame2UIController.Instance.m_WinDescriptionStr.Replace("{2}", MiniGame2UIController.Instance.AllEnemyTapCount.ToString());

            // iTween calls the two methods below by name on this object, so renaming them breaks
            // the tween.
            iTween.ValueTo(MiniGame2UIController.Instance.TargetRT.gameObject, iTween.Hash(
                "from", MiniGame2UIController.Instance.TargetRT.anchoredPosition,
                "to", Vector2.zero,
                "time", 0.2f,
                "easetype", iTween.EaseType.linear,
                "onupdate", "ITweenTargetRTAnchoredUpdate",
                "onupdatetarget", MiniGame2UIController.Instance.gameObject,
                "oncomplete", "ITweenTargetRTAnchoredComplete",
                "oncompletetarget", MiniGame2UIController.Instance.gameObject));
        }

        /// <summary>
        /// Records the loss, clears every figure and moves to MINIGAME_LOSE.
        /// </summary>
        private void Lose()
        {
            BaseManagerBehaviour<GameManager>.Instance.DeadCound++;
            BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.LoseCount++;

            BaseManagerBehaviour<GameManager>.Instance.CurrentGradeInt--;

            foreach (GameObject playerGO in s_PlayerGOs)
                GameObject.Destroy(playerGO);

            MiniGame2UIController.s_PlayerGOs = null;

            // Also destroys any figure still parented here by name, which covers children missing
            // from the array.
            foreach(Transform child in MiniGame2UIController.Instance.PlayerParentRT)
            {
                string playerGONameStr = child.gameObject.name;

                if (playerGONameStr == "MgC_P" || playerGONameStr == "MgN_P")
                    GameObject.Destroy(child.gameObject);
            }

            // LoseCount was just incremented, so the XP bonus applies only when it was zero or
            // less before this loss, for example the game's first loss.
            if(BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.LoseCount <= 1)
                BaseManagerBehaviour<GameManager>.Instance.CurrentXpUpRatio += BaseManagerBehaviour<MiniGameManager>.Instance.XpBonusRatio;

            BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.MINIGAME_LOSE, UIManager.SwitchAnimationType.NONE);
        }

        /// <summary>
        /// Counts accepted taps, because each tap ends by adding to exactly one of the three
        /// counters. The win text uses it for {2}.
        /// </summary>
        public int AllEnemyTapCount
        {
            get { return MiniGame2UIController.s_CriticalBigHitCount + MiniGame2UIController.s_CriticalMiddleHitCount + MiniGame2UIController.s_NormalHitCount; }
        }
        #endregion

        #region [Animation Event Method]
        /// <summary>
        /// After the ready slide-in, the next screen tap hides the prompt and starts the MINIGAME2
        /// event.
        /// </summary>
        private void OnAnimationSlideInComplete()
        {
            BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapButton.onClick.AddListener(() =>
            {
                BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, false, 1.0f, null);
                BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.MINIGAME2, UIManager.SwitchAnimationType.NONE);
            });

            // Unlike the MINIGAME2 prompt, this text is set directly rather than through
            // OnLocalizeText.
            BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapText.text = "Tap Start!";
            BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, true, 0.5f, 0f, null);
        }

        private void OnAnimationNormalAttackStart()
        {
            // Each normal hit pushes the target down by winPercent / 20, for example about 3 units
            // at 60.3. A higher win chance visibly moves it more.
            MiniGame2UIController.Instance.TargetRT.anchoredPosition += Vector2.down * (MiniGame2UIController.Instance.m_DefaultWinPercent / 20f);
        }
        private void OnAnimationNormalAttackComplete() { }

        private void OnAnimationMiddleAttackStart()
        {
            MiniGame2UIController.Instance.TargetRT.anchoredPosition += Vector2.down * (MiniGame2UIController.Instance.m_DefaultWinPercent / 20f);
        }
        private void OnAnimationMiddleAttackComplete()
        {
            m_IsMiddleCriticalAttackPlaying = false;
        }

        private void OnAnimationBigAttackStart()
        {
            // A big hit pushes the target down by twice the win percent, for example about 120.6
            // units at 60.3.
            MiniGame2UIController.Instance.TargetRT.anchoredPosition += Vector2.down * (MiniGame2UIController.Instance.m_DefaultWinPercent * 2f);
        }
        private void OnAnimationBigAttackComplete()
        {
            // Clears the big-attack lock so PlayerShot can grant another big critical, and resets
            // the target tint to white.
            MiniGame2UIController.Instance.m_TargetThumbnail.color = Color.white;
            m_IsBigCriticalAttackPlaying = false;
        }

        private void OnAnimationWinSlideInComplete()
        {
            // Starts typing the description built in Victory. Update feeds the typing each frame
            // while the event is MINIGAME2_WIN.
            MiniGame2UIController.Instance.OnDrowTextStart(MiniGame2UIController.Instance.m_WinDescriptionStr);
        }

        private void OnAnimationWinSlideOutComplete()
        {
            foreach (GameObject playerGO in s_PlayerGOs)
                GameObject.Destroy(playerGO);

            MiniGame2UIController.s_PlayerGOs = null;

            foreach (Transform child in MiniGame2UIController.Instance.PlayerParentRT)
            {
                string playerGONameStr = child.gameObject.name;

                if (playerGONameStr == "MgC_P" || playerGONameStr == "MgN_P")
                    GameObject.Destroy(child.gameObject);
            }

            // The first clear of miniGame9 goes to the ending prologue and reports the clear to
            // analytics; every other win returns home.
            if (BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.Key == "miniGame9" && BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.ClearCount == 1)
            {
                BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.ENDING_PROLOGUE, UIManager.SwitchAnimationType.FADE);
                BaseManagerBehaviour<ThirdPartyManager>.Instance.AnalyticsGameClear();
            }
            else
                BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.SPRITE);
        }
        #endregion

        #region [Animation Event Method]
        /// <summary>
        /// Each clip is given its own layer before playing, so StopSameLayer stops only an earlier
        /// run of the same clip and leaves the others running.
        /// </summary>
        public void OnPlayUIAnimation(UIAnimationType type)
        {
            switch(type)
            {
                case UIAnimationType.READY_EVENT_SLIDE_IN:
                    MiniGame2UIController.Instance.UIAnimation["MiniGame2UIReady@SlideIn"].layer = 0;
                    MiniGame2UIController.Instance.UIAnimation.Play("MiniGame2UIReady@SlideIn", PlayMode.StopSameLayer);
                    break;
                case UIAnimationType.TARGET_NORMAL_DAMAGE:
                    // Normal and middle damage clips are skipped while the big-critical lock is
                    // set and any clip is still playing.
                    if (MiniGame2UIController.Instance.UIAnimation.isPlaying && m_IsBigCriticalAttackPlaying == true)
                        return;

                    MiniGame2UIController.Instance.UIAnimation["MiniGame2UI@TargetNormalDamage"].layer = 1;
                    MiniGame2UIController.Instance.UIAnimation.PlayQueued("MiniGame2UI@TargetNormalDamage", QueueMode.PlayNow, PlayMode.StopSameLayer);
                    break;
                case UIAnimationType.TARGET_MIDDLE_DAMAGE:
                    if (MiniGame2UIController.Instance.UIAnimation.isPlaying && m_IsBigCriticalAttackPlaying == true)
                        return;

                    MiniGame2UIController.Instance.UIAnimation["MiniGame2UI@TargetMiddleDamage"].layer = 2;
                    MiniGame2UIController.Instance.UIAnimation.PlayQueued("MiniGame2UI@TargetMiddleDamage", QueueMode.PlayNow, PlayMode.StopSameLayer);
                    break;
                case UIAnimationType.TARGET_BIG_DAMAGE:
                    // A big damage clip already in progress stops every clip, so the new big hit
                    // starts cleanly.
                    if (MiniGame2UIController.Instance.UIAnimation.isPlaying)
                    {
                        if (MiniGame2UIController.Instance.UIAnimation.IsPlaying("MiniGame2UI@TargetBigDamage"))
                            MiniGame2UIController.Instance.UIAnimation.Stop();
                    }

                    MiniGame2UIController.Instance.UIAnimation["MiniGame2UI@TargetBigDamage"].layer = 3;
                    MiniGame2UIController.Instance.UIAnimation.PlayQueued("MiniGame2UI@TargetBigDamage", QueueMode.PlayNow, PlayMode.StopSameLayer);
                    break;
                case UIAnimationType.WIN_EVENT_SLIDE_IN:
                    // Stops the tween started in Victory and all running clips so nothing moves
                    // the target during the win slide-in.
                    iTween.Stop(MiniGame2UIController.Instance.TargetRT.gameObject);

                    MiniGame2UIController.Instance.UIAnimation.Stop();

                    MiniGame2UIController.Instance.UIAnimation["MiniGame2UIWin@SlideIn"].layer = 4;
                    MiniGame2UIController.Instance.UIAnimation.Play("MiniGame2UIWin@SlideIn", PlayMode.StopSameLayer);
                    break;
                case UIAnimationType.WIN_EVENT_SLIDE_OUT:
                    MiniGame2UIController.Instance.UIAnimation["MiniGame2UIWin@SlideOut"].layer = 5;
                    MiniGame2UIController.Instance.UIAnimation.Play("MiniGame2UIWin@SlideOut", PlayMode.StopSameLayer);
                    break;
            }
        }

        /// <summary>
        /// iTween calls this by name on each tween update with the interpolated position.
        /// </summary>
        private void ITweenTargetRTAnchoredUpdate(Vector2 value)
        {
            MiniGame2UIController.Instance.TargetRT.anchoredPosition = value;
        }
        /// <summary>
        /// iTween calls this when the return tween finishes; the event it switches to is the one
        /// OnInit's last branch handles.
        /// </summary>
        private void ITweenTargetRTAnchoredComplete()
        {
            BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.MINIGAME2_WIN, UIManager.SwitchAnimationType.NONE);
        }
        #endregion
    }
}
