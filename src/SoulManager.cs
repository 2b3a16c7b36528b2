/*
 * Shows animated souls on the home screen for XP, coins, touch counts and building effects,
 * reusing objects from a static pool. OnRespawnSoul works out the number to show from the
 * animation type, then restarts the first inactive pooled soul at the respawn transform's anchored
 * position. It clones BaseSoulGO through InstantiateSoul only when every pooled soul is active.
 * Animation is started through each soul's SoulController.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solleren
{
    /// <summary>
    /// XP のエフェクト（演出）を管理する
    /// </summary>
    public class SoulManager : BaseManagerBehaviour<SoulManager>
    {
        /// <summary>
        /// ホーム経験値アニメーションタイプ
        /// </summary>
        public enum SoulAnimationType {
            ENEMY_TO_XP,    // 敵から XP
            PLAYER_TO_COUNT,// プレイヤーから連打数を表示
            PLAYER_TO_BUILD,// プレイヤーから建設エフェクト
            ENEMY_TO_COIN   // 敵から Coin
        }

        public Color XpTrailColor;
        public Color CoinTrailColor;

        /// <summary>
        /// 魂を生成する
        /// </summary>
        /// <param name="type">ホーム経験値アニメーションタイプ</param>
        /// <param name="x">リスポーンするX座標</param>
        /// <param name="y">リスポーンするY座標</param>
        private void InstantiateSoul(SoulAnimationType type, float x, float y, int valueText) {
            // 魂を生成
            GameObject soul = Instantiate(HomeUIController.Instance.BaseSoulGO, new Vector2(x, y), Quaternion.identity) as GameObject;
            soul.name = "Soul";
            soul.transform.SetParent(HomeUIController.Instance.SoulsParent, false);
            soul.SetActive(true);
            soul.GetComponent<SoulController>().OnAnimationStart(type, x, y, valueText);
            // The pool only grows when every pooled soul is active.
            pooledSoulGOs.Add(soul);
        }

        private static RectTransform s_RespawnRectTransform;
        private static bool s_IsEmptyActivePooledSoulGO;

        /// <summary>
        /// XP の魂をリスポーンする
        /// </summary>
        /// <param name="respawnTransform">リスポーン位置する Transform</param>
        public void OnRespawnSoul(SoulAnimationType type, Transform respawnTransform) {
            // The cast requires a RectTransform; any other Transform throws InvalidCastException.
            s_RespawnRectTransform = (RectTransform)respawnTransform;
            s_IsEmptyActivePooledSoulGO = true;

            int valueText = 0;
            switch(type) {
                // Looks up the enemy by the respawn object's name and scales its XP by the ratio
                // percentage, truncating: GrantXp 15 at ratio 150 gives 22.
                case SoulAnimationType.ENEMY_TO_XP: valueText = (int)(EnemyManager.Enemies [respawnTransform.gameObject.name].GrantXp * ((float)GameManager.Instance.CurrentXpUpRatio / 100f)); break;
                case SoulAnimationType.PLAYER_TO_COUNT: valueText = PlayerManager.CurrentTouchCount; break;
                case SoulAnimationType.PLAYER_TO_BUILD: valueText = 0; break;
                // Coin souls always carry the value 3, and building souls carry 0.
                case SoulAnimationType.ENEMY_TO_COIN: valueText = 3; break;
                default: break;
            }

            // 生成した Soul群 から、非アクティブな Soul を取得
            // ない場合は、新規で生成
            for(int i = 0; i < pooledSoulGOs.Count; i++) {
                // The first inactive soul is reused and the loop stops, so at most one soul starts
                // per call.
                if(!pooledSoulGOs[i].activeInHierarchy) {
                    s_IsEmptyActivePooledSoulGO = false;
                    pooledSoulGOs[i].SetActive(true);
                    pooledSoulGOs[i].GetComponent<SoulController>().OnAnimationStart(type, s_RespawnRectTransform.anchoredPosition.x, s_RespawnRectTransform.anchoredPosition.y, valueText);
                    break;
                }
            }


            if(s_IsEmptyActivePooledSoulGO) {
                SoulManager.Instance.InstantiateSoul(type, s_RespawnRectTransform.anchoredPosition.x, s_RespawnRectTransform.anchoredPosition.y, valueText);
            }
        }

        /// <summary>
        /// 事前生成魂配列リスト
        /// </summary>
        static List<GameObject> pooledSoulGOs = new List<GameObject>();
    }
}
