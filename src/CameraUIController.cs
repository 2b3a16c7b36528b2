/*
 * Runs the camera screen, where the player's real and deformed character images are shown beside
 * the game master and the player can share a capture of the thumbnail area to an SNS. OnInit lays
 * out the game master under GameMasterParent, shows the header, loads both sprites from the
 * current player data and picks a description text. It then registers a screen-switch callback
 * that enables clicks, starts drawing that text and sets the game master to TALKING. Update
 * advances the text drawing each frame; each drawing update plays a sound and completion returns
 * the game master to QUIET. The SNS buttons capture and share only while the reward flag in
 * UtilityManager is unset, and otherwise play a refusal animation.
 */
namespace Solleren
{
    using Firebase;
    using Firebase.Analytics;
    using UnityEngine;
    using UnityEngine.UI;
    
    /// <summary> カメラUIコントローラクラス </summary>
    public class CameraUIController : BaseDrowTextBehaviour<CameraUIController>
    {
        /// <summary> 現実のキャラクター画像Rect Transform </summary>
        [SerializeField]
        private RectTransform RealCharacterImageRectTransform;

        /// <summary> 変形のキャラクター画像Rect Transform </summary>
        [SerializeField]
        private RectTransform DeformCharacterImageRectTransform;

        /// <summary> 現実のキャラクター画像 </summary>
        [SerializeField]
        private Image RealCharacterImage;

        /// <summary> 変形のキャラクター画像 </summary>
        [SerializeField]
        private Image DeformCharacterImage;

        /// <summary> ゲームマスターの親 </summary>
        [SerializeField]
        private Transform GameMasterParent;

        /// <summary> ベースサムネイルRect Transform </summary>
        [SerializeField]
        private RectTransform BaseThumbnailRectTransform;

        /// <summary> サンプル画像 </summary>
        public Image SampleImage;

        /// <summary> テンポラリ変数 </summary>
        private int tmp;

        #region MonoBehaviourメソッド

        /// <summary> 開始時の処理を実行する </summary>
        private void Start() {
        }

        /// <summary> フレームの更新ごとに実行される </summary>
        private void Update()
        {
            // Advances the base class's text drawing once per frame; OnDrowTextUpdated and
            // OnDrowTextComplete below are this class's overrides of that base class's hooks.
            this.DrowTextUpdate();
        }

        /// <summary> 台詞が更新された時 </summary>
        protected override void OnDrowTextUpdated()
        {
            //SE再生
            if (tmp % 1 == 0)
            {
                tmp = 0;
                SoundManager.Instance.OnPlay(SoundManager.SEType.DROW_MESSAGE);
            }
            tmp++;
        }

        /// <summary> 描画テキストの描画が完了した時の処理 </summary>
        protected override void OnDrowTextComplete()
        {
            //ゲームマスターの表情を元に戻す
            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.QUIET;
        }

        #endregion

        #region 公開メソッド

        /// <summary> 初期化 </summary>
        public void OnInit()
        {
            //ゲームマスター初期化
            UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet
            (
                new object[]
                {
                    "anchoredPosition", Vector2.zero,
                    "sizeDelta", Vector2.one * 430f,
                    "anchorMax", Vector2.one * 0.5f,
                    "anchorMin", Vector2.one * 0.5f,
                    "pivot", Vector2.right * 0.5f,
                    "localScale", Vector3.one * 1f,
                    "parent", CameraUIController.Instance.GameMasterParent
                }
            );

            //ヘッダーを表示する
            CommonUIController.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.HEADER, true, 0.5f, 0f, null);

            //現実の画像を設置する
            RealCharacterImage.sprite = LoadManager.Instance.GetSpriteSigle(PlayerManager.Instance.CurrentPlayerData.RealImage.FileName, true);
            // The pivot comes from the player's face pivot values, so anchoredPosition places, and
            // any scaling centres on, that face point of the real image rather than the rect's
            // middle.
            RealCharacterImageRectTransform.pivot = new Vector2(PlayerManager.Instance.CurrentPlayerData.RealImage.FacePivotX, PlayerManager.Instance.CurrentPlayerData.RealImage.FacePivotY);

            //変形の画像を設置する
            DeformCharacterImage.sprite = LoadManager.Instance.GetSpriteSigle("DeformPlayers_Dither_multiple", PlayerManager.Instance.CurrentPlayerData.DeformImage.FileName, true);
            // The deformed sprite is picked by name out of the named multi-sprite sheet, and its
            // rect is sized to the Width and Height stored in the player data, not to the sprite's
            // own pixel size.
            DeformCharacterImageRectTransform.sizeDelta = new Vector2(PlayerManager.Instance.CurrentPlayerData.DeformImage.Width, PlayerManager.Instance.CurrentPlayerData.DeformImage.Height);

            //説明を表示する
            string cameraDescriptionStr = string.Empty;
            // When the reward flag is already set, the "CameraDescription" text is used; while it
            // is unset, the "CameraCureShareDescription" text is used.
            if (UtilityManager.Instance.IsAddedFeverLifeCountToCameraCureShare)
            {
                cameraDescriptionStr = LoadManager.Instance.OnLocalizeText("CameraDescription");
            }
            else
            {
                cameraDescriptionStr = LoadManager.Instance.OnLocalizeText("CameraCureShareDescription");
            }

            //描画初期化
            this.InitDrowTextBase();

            //画面遷移完了時のアクションを登録する
            UIManager.Instance.OnSwitchUIEndedCallback
            (
                () =>
                {
                    //クリックを有効にする
                    UIManager.Instance.IsClickEnable = true;

                    //説明の描画を開始する
                    CameraUIController.Instance.OnDrowTextStart(cameraDescriptionStr);

                    //ゲームマスターの表情を変更する
                    UIManager.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.TALKING;
                }
            );
            // Set only after the callback above is registered, so the callback is already in place
            // when UIManager is told the switch has completed.
            UIManager.Instance.IsSwitchUICompleted = true;
        }

        /// <summary> 体力回復の追加が完了した時 </summary>
        public void OnAddedFeverLifeCountComplete()
        {
            // Called from outside once the reward has been added; reuses the same text drawing as
            // the description, so the game master's sound and QUIET handling apply to this message
            // too.
            CameraUIController.Instance.OnDrowTextStart(LoadManager.Instance.OnLocalizeText("FeverLifeRewardCompleteMessage"));
        }

        /// <summary> Facebookボタンクリック </summary>
        /// <param name="button"> ボタン </param>
        public void OnClickFaceBook(Button button)
        {
            // Both SNS buttons of this screen go through OnClickSNS and differ only in the SNSType
            // they pass on.
            CameraUIController.Instance.OnClickSNS(button, NativePost.SNSType.FACEBOOK);
        }

        /// <summary> Twitterボタンクリック </summary>
        /// <param name="button"> ボタン </param>
        public void OnClickTwitter(Button button)
        {
            CameraUIController.Instance.OnClickSNS(button, NativePost.SNSType.TWITTER);
        }

        #endregion

        #region 非公開メソッド

        /// <summary> SNSボタンを押した時 </summary>
        /// <param name="button"> ボタン </param>
        /// <param name="type"> 種類 </param>
        private void OnClickSNS(Button button, NativePost.SNSType type)
        {
            //クリック可能な場合
            if (UIManager.Instance.IsClickEnable)
            {
                //体力回復制度が獲得済みでない場合
                if (!UtilityManager.Instance.IsAddedFeverLifeCountToCameraCureShare)
                {
                    //ボタンを押した感じのアニメーションを再生する
                    UIManager.Instance.OnClickButtonAnimation
                    (
                        () =>
                        {
                            //撮影 居る範囲を決める
                            float pivotLeft = CameraUIController.Instance.BaseThumbnailRectTransform.anchorMin.x * 1242f;
                            // The thumbnail's anchorMin is taken as its centre in canvas units: x
                            // is scaled by 1242 and y by Config.SCREEN_CANVAS_SCALER_Y, the same
                            // factors the corners are divided by below.
                            float pivotBottom = CameraUIController.Instance.BaseThumbnailRectTransform.anchorMin.y * Config.SCREEN_CANVAS_SCALER_Y;
                            // Half the sizeDelta on each side gives the edges. Example:
                            // anchorMin.x 0.5 and width 400 give pivotLeft 621, left 421 and right
                            // 821; height 300 puts bottom and top 150 below and above pivotBottom.
                            float left = pivotLeft - CameraUIController.Instance.BaseThumbnailRectTransform.sizeDelta.x / 2f;
                            float bottom = pivotBottom - CameraUIController.Instance.BaseThumbnailRectTransform.sizeDelta.y / 2f;
                            float right = pivotLeft + CameraUIController.Instance.BaseThumbnailRectTransform.sizeDelta.x / 2f;
                            float top = pivotBottom + CameraUIController.Instance.BaseThumbnailRectTransform.sizeDelta.y / 2f;

                            // The edges are divided back by the same factors to get screen
                            // fractions: right 821 gives 821 / 1242 ≈ 0.661 and left 421 gives ≈
                            // 0.339. pos1 is the top-right corner and pos2 the bottom-left.
                            Vector2 pos1 = new Vector2(right / 1242f, top / Config.SCREEN_CANVAS_SCALER_Y);
                            Vector2 pos2 = new Vector2(left / 1242f, bottom / Config.SCREEN_CANVAS_SCALER_Y);
                            // The corners go in top-right, bottom-left order, the same order
                            // CommonUIController uses when it shares the whole screen with
                            // Vector2.one and Vector2.zero.
                            UtilityManager.Instance.OnScreenShotAndShare(pos1, pos2, type);
                        },
                        button,
                        1.5f,
                        0.2f
                    );
                }
                //体力回復制度を獲得済みの場合
                else
                {
                    //ボタンを押せない感じのアニメーションを再生する
                    UIManager.Instance.OnUnClickButtonAnimation
                    (
                        null,
                        button,
                        Vector2.right * 100f,
                        0.2f
                    );
                }
            }
        }

        #endregion
    }
}
