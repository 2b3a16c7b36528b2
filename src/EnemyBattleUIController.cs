/*
 * Stages a tap-driven battle between the current player and the ray-cast enemy inside a temporary
 * "BattleParent" object. OnInit creates that object over HomeUIController's CharacterParent and
 * moves both characters into it. OnBattleAnimationStart starts the attack on every second call.
 * From there, iTween oncomplete callbacks, named by string, chain Attack1 → Attack2 →
 * ITweenBattleAnimationComplete, and then either the three win steps or the three lose steps.
 * Static fields carry the tap count, the parent object and the call toggle between these steps.
 * Each ending puts the characters back and destroys BattleParent before switching game events.
 */
using UnityEngine;
using UnityEngine.UI;
using Solleren_Json;

namespace Solleren
{
    /// <summary>
    /// 敵のバトルのUI用クラス.
    /// </summary>
    public class EnemyBattleUIController : BaseUIControllerBehaviour<EnemyBattleUIController>
    {
        /// <summary>
        /// UI用コンポーネント,敵とバトルしている時にタップすると発生するパーティクルシステムコンポーネント.
        /// </summary>
        [SerializeField]
        private ParticleSystem TapParticleSystem;
        /// <summary>
        /// ゲームオブジェクト,敵のバトルのゲームオブジェクトの親ゲームオブジェクト.
        /// </summary>
        private static GameObject battleParentGO;
        /// <summary>
        /// 敵とバトルするときにペロリナがタップした回数.
        /// </summary>
        private static int s_TapCount;

        /// <summary>
        /// 初期化メソッド.
        /// </summary>
        public void OnInit()
        {
            // The count is static, so it is reset here for each battle. It adds to the win chance
            // in ITweenBattleAnimationComplete.
            s_TapCount = 0;

            battleParentGO = new GameObject("BattleParent");
            // The RectTransform is added before the cast and anchor setup below. Anchors 0..1 with
            // zero offsets stretch the parent over the whole CharacterParent.
            battleParentGO.AddComponent<RectTransform>();
            battleParentGO.tag = "BattleParent";
            // With worldPositionStays false, the new object keeps its local values inside
            // CharacterParent.
            battleParentGO.transform.SetParent(BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent, false);
            var battleParentRT = (RectTransform)battleParentGO.transform;
            battleParentRT.anchorMin = Vector2.zero;
            battleParentRT.anchorMax = Vector2.one;
            battleParentRT.offsetMin = Vector2.zero;
            battleParentRT.offsetMax = Vector2.zero;

            // Both characters keep their local positions when reparented. The later tweens use
            // "islocal", so their paths are relative to BattleParent.
            BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerGO.transform.SetParent(battleParentGO.transform, false);
            BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerGO.GetComponent<PlayerController>().CurrentPlayerAnimation = PlayerManager.PlayerAnimation.ENEMY_BATTLE;

            EnemyManager.CurrentRayCastEnemyGO.transform.SetParent(battleParentGO.transform, false);
            EnemyManager.CurrentRayCastEnemyGO.GetComponent<EnemyController>().CurrentEnemyAnimation = EnemyManager.EnemyAnimation.BATTLE;

            BaseManagerBehaviour<EnemyManager>.Instance.OnInhaleEnemies();
        }

        /// <summary>
        /// 敵とのバトルアニメーションがスタートした時.
        /// </summary>
        public void OnBattleAnimationStart()
        {
            BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.ENEMY_BATTLE);

            // The toggle starts at 0. The first call raises it to 1 and the second call starts the
            // attack and resets it to 0, so the attack runs on every second call.
            if (s_CharacterPositionSetCount >= 1)
            {
                BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.ITweenBattleAttack1();
                s_CharacterPositionSetCount = 0;
            }
            else
            {
                s_CharacterPositionSetCount++;
            }
        }

        /// <summary>
        /// ITweenのMethod(ITweenBattleAttack1),敵とのバトルのアタック演出開始用.
        /// </summary>
        private void ITweenBattleAttack1()
        {
            // The enemy path goes to 0.5 and then 0.9 of Max.x and ends half the enemy's width
            // right of centre. With Max.x 540 and a width of 200, the waypoints are x 270, 486 and
            // 100.
            var enemyBattlePath = new Vector3[] {
                Vector3.right * (HomeUIController.CanvasFeeldAnchors.Max.x * 0.5f),
                Vector3.right * (HomeUIController.CanvasFeeldAnchors.Max.x * 0.9f),
                Vector3.right * (float)EnemyManager.Enemies[BaseManagerBehaviour<EnemyManager>.Instance.CurretnBattleEnemyKey].Width * 0.5f
            };
            // This mirrors the enemy path using Min.x and ends a quarter of the player's
            // deform-image width left of centre.
            var playerBattlePath = new Vector3[] {
                Vector3.right * (HomeUIController.CanvasFeeldAnchors.Min.x * 0.5f),
                Vector3.right * (HomeUIController.CanvasFeeldAnchors.Min.x * 0.9f),
                Vector3.left * (float)BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.DeformImage.Width * 0.25f
            };

            // Both moves last 0.8 s. Only the player's tween carries an oncomplete, so
            // ITweenBattleAttack2 fires once.
            iTween.MoveTo(EnemyManager.CurrentRayCastEnemyGO,
                iTween.Hash("path", enemyBattlePath,
                            "islocal", true,
                            "time", 0.8f,
                            "easetype", iTween.EaseType.easeOutBounce));
            iTween.MoveTo(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerGO,
                iTween.Hash("path", playerBattlePath,
                            "islocal", true,
                            "time", 0.8f,
                            "easetype", iTween.EaseType.easeOutBounce,
                            "oncomplete", "ITweenBattleAttack2",
                            "oncompletetarget", BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.gameObject));

            // A tap raises s_TapCount only while the count is at most 1: 0→1, 1→2, then it stays
            // at 2. Sound and particles play on every tap.
            var tapLimitCount = 1;
            BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapButton.onClick.AddListener(() =>
            {
                if (tapLimitCount >= s_TapCount)
                {
                    s_TapCount++;
                }
                BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.ENEMY_BATTLE_TAP);
                // Clear before Play restarts the tap burst from empty on each tap.
                BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.TapParticleSystem.Clear();
                BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.TapParticleSystem.Play();
            });
            BaseUIControllerBehaviour<CommonUIController>.Instance.ScreenTapText.text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("EnemyBattleTap");
            BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, true, 0.2f);
        }

        /// <summary>
        /// ITweenのMethod(ITweenBattleAttack2),敵とのバトルのアタック演出用.
        /// </summary>
        private void ITweenBattleAttack2()
        {
            // BattleParent sways right, left and right, then returns to its origin over 4 s. This
            // 4 s is the window in which taps count.
            var battleParentPath = new Vector3[] {
                Vector3.right * (HomeUIController.CanvasFeeldAnchors.Max.x * 0.2f),
                Vector3.right * (HomeUIController.CanvasFeeldAnchors.Min.x * 0.3f),
                Vector3.right * (HomeUIController.CanvasFeeldAnchors.Max.x * 0.4f),
                Vector3.zero
            };

            iTween.MoveTo(battleParentGO,
                iTween.Hash("path", battleParentPath,
                            "islocal", true,
                            "time", 4f,
                            "easetype", iTween.EaseType.easeOutSine,
                            "oncomplete", "ITweenBattleAnimationComplete",
                            "oncompletetarget", BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.gameObject));
        }

        /// <summary>
        /// ITweenのOnComplete(ITweenBattleAnimationComplete),敵とのバトルのアタック演出が終わったらの演出をするか,Homeへ戻るかのMethod.
        /// </summary>
        private void ITweenBattleAnimationComplete()
        {
            // The tap prompt is hidden before the result is chosen, and the empty callback means
            // nothing follows the hide.
            BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.SCREEN_TAP, true, 0.5f, () => { });

            // An enemy that has already won a battle (IsBattleWin) is beaten without a roll, so
            // each enemy wins at most once.
            if (!EnemyManager.Enemies[BaseManagerBehaviour<EnemyManager>.Instance.CurretnBattleEnemyKey].IsBattleWin)
            {
                // Random.Range with ints excludes the upper bound, so the roll is 0..100. The
                // player loses only if the roll is above 75 plus the taps. With 0 taps, 76..100
                // lose (25 of 101 values); with 2 taps, 78..100 lose (23 of 101).
                if (75 + s_TapCount < Random.Range(0, 101))
                {
                    // 負けた時
                    BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.ITweenPlayerLose1();
                }
                else
                {
                    // 勝った時
                    BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.ITweenPlayerWin1();
                }
            }
            else
            {
                // 勝った時
                BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.ITweenPlayerWin1();
            }
        }

        /// <summary>
        /// ITweenのMethod(ITweenPlayerWin1),敵とのバトルに勝った演出1用.
        /// </summary>
        private void ITweenPlayerWin1()
        {
            // The player rushes to BattleParent's centre in 0.15 s, then ITweenPlayerWin2 sends
            // the enemy flying.
            iTween.MoveTo(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerGO,
                iTween.Hash("position", Vector3.zero,
                            "islocal", true,
                            "time", 0.15f,
                            "easetype", iTween.EaseType.easeInBack,
                            "oncomplete", "ITweenPlayerWin2",
                            "oncompletetarget", BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.gameObject));
        }

        /// <summary>
        /// ITweenのMethod(ITweenPlayerWin2),敵とのバトルに勝った演出2用.
        /// </summary>
        private void ITweenPlayerWin2()
        {
            // The enemy moves to 2.5×Max.x across and Max.y up. The tween's oncomplete, not the
            // rotation's, starts ITweenPlayerWin2Complete.
            iTween.MoveTo(EnemyManager.CurrentRayCastEnemyGO,
                iTween.Hash("position", Vector3.right * (HomeUIController.CanvasFeeldAnchors.Max.x * 2.5f) + Vector3.up * HomeUIController.CanvasFeeldAnchors.Max.y,
                            "islocal", true,
                            "time", 0.8f,
                            "easetype", iTween.EaseType.linear,
                            "oncomplete", "ITweenPlayerWin2Complete",
                            "oncompletetarget", BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.gameObject));
            // iTween's RotateBy counts whole turns, so z 8 spins the enemy eight times during the
            // 0.8 s flight.
            iTween.RotateBy(EnemyManager.CurrentRayCastEnemyGO,
                iTween.Hash("z", 8.0f,
                            "islocal", true,
                            "time", 0.8f,
                            "easetype", iTween.EaseType.linear,
                            "looptype", iTween.LoopType.none));
        }

        /// <summary>
        /// ITweenのMethod(ITweenPlayerWin2Complete),敵とのバトルに勝った演出2が完了した時用.
        /// </summary>
        private void ITweenPlayerWin2Complete()
        {
            // The player keeps its on-screen position (worldPositionStays true), while the enemy
            // keeps its local values. Both leave BattleParent before it is destroyed, because
            // Destroy also removes child objects.
            BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerGO.transform.SetParent(BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent, true);
            BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerGO.GetComponent<PlayerController>().CurrentPlayerAnimation = PlayerManager.PlayerAnimation.JUMP;

            EnemyManager.CurrentRayCastEnemyGO.transform.SetParent(BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent, false);
            EnemyManager.CurrentRayCastEnemyGO.GetComponent<EnemyController>().CurrentEnemyAnimation = EnemyManager.EnemyAnimation.DEAD;

            Destroy(battleParentGO);

            // HOME is switched to with no transition animation.
            BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.NONE);
        }

        /// <summary>
        /// ITweenのMethod(ITweenPlayerLose1),敵とのバトルに負けた演出1用.
        /// </summary>
        private void ITweenPlayerLose1()
        {
            // PreviousPlayerData is saved before the XP is reset. The coin reward is then read
            // from that saved data.
            BaseManagerBehaviour<PlayerManager>.Instance.PreviousPlayerData = BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData;
            BaseManagerBehaviour<GameManager>.Instance.CurrentXpUpRatio += BaseManagerBehaviour<MiniGameManager>.Instance.XpBonusRatio;
            BaseManagerBehaviour<GameManager>.Instance.CurrentXp = 0;
            HomeUIController.s_FromXp = -1;
            BaseManagerBehaviour<GameManager>.Instance.CurrentCoin += BaseManagerBehaviour<PlayerManager>.Instance.PreviousPlayerData.LoseCoin;

            // Records the enemy's win, which the books' loss list shows; the next battle with it
            // skips the roll and the player wins.
            EnemyManager.Enemies[BaseManagerBehaviour<EnemyManager>.Instance.CurretnBattleEnemyKey].IsBattleWin = true;

            // Mirrors the win path: the enemy rushes to centre in 0.15 s, then ITweenPlayerLose2
            // sends the player flying.
            iTween.MoveTo(EnemyManager.CurrentRayCastEnemyGO,
                iTween.Hash("position", Vector3.zero,
                            "islocal", true,
                            "time", 0.15f,
                            "easetype", iTween.EaseType.easeInBack,
                            "oncomplete", "ITweenPlayerLose2",
                            "oncompletetarget", BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.gameObject));
        }

        /// <summary>
        /// ITweenのMethod(ITweenPlayerLose2),敵とのバトルに負けた演出2用.
        /// </summary>
        private void ITweenPlayerLose2()
        {
            // The player flies to 2.5×Min.x across and Max.y up, spinning eight turns. The move
            // tween's oncomplete starts ITweenPlayerLose2Complete.
            iTween.MoveTo(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerGO,
                iTween.Hash("position", Vector3.right * (HomeUIController.CanvasFeeldAnchors.Min.x * 2.5f) + Vector3.up * HomeUIController.CanvasFeeldAnchors.Max.y,
                            "islocal", true,
                            "time", 0.8f,
                            "easetype", iTween.EaseType.linear,
                            "oncomplete", "ITweenPlayerLose2Complete",
                            "oncompletetarget", BaseUIControllerBehaviour<EnemyBattleUIController>.Instance.gameObject));
            iTween.RotateBy(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerGO,
                iTween.Hash("z", 8.0f,
                            "islocal", true,
                            "time", 0.8f,
                            "easetype", iTween.EaseType.linear,
                            "looptype", iTween.LoopType.none));
        }

        /// <summary>
        /// ITweenのMethod(ITweenPlayerLose2Complete),敵とのバトルに負けた演出2が完了した時用.
        /// </summary>
        private void ITweenPlayerLose2Complete()
        {
            // Only the enemy is moved back to CharacterParent. The player object is still a child
            // of BattleParent here, so the Destroy call removes it together with BattleParent.
            EnemyManager.CurrentRayCastEnemyGO.transform.SetParent(BaseUIControllerBehaviour<HomeUIController>.Instance.CharacterParent, false);
            Destroy(battleParentGO);
            BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.ENEMY_BATTLE_LOSE, UIManager.SwitchAnimationType.NONE);
        }

        /// <summary>
        /// OnBattleAnimationStart()メソッド内でペロリナ,敵のバトル演出を発生させる為に必要な,
        /// OnBattleAnimationStart()の演出を一度リセットさせる事を検証する為の一時的な数.
        /// </summary>
        private static int s_CharacterPositionSetCount = 0;
    }
}
