/*
 * Builds the two pages of an in-game book screen: a looping carousel of owned player characters,
 * and a grid of buttons for every mini game and enemy that shows what caused a loss. Start caches
 * the loss keys and grid measurements, and OnInit then fills whichever page the current game event
 * selects. The page text is typed out by the base class, with Update ticking it each frame. On the
 * loss page, OnDrowTextComplete chains a second text after the first. Clicks scroll the carousel
 * through iTween, and the tween callbacks rotate the three carousel nodes and restart the
 * description. All state is kept in static fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solleren
{
    /// <summary>
    /// Every field below marked static is shared by all instances, so the selection, scroll offset
    /// and cached keys stay in place when the page is left and opened again.
    /// </summary>
    public class BooksUIController : BaseDrowTextBehaviour<BooksUIController>
    {
        //CharacterContents
        private static float m_ScrollPositionNum = 0f;
        [SerializeField]
        private Transform CharacterContentsParent;
        //LoseContents
        private static Dictionary<int, string> m_LoseKeys = new Dictionary<int, string>();
        private static int m_LoseResonCount = 0;
        /// <summary>
        /// These two values are the pixel extent of the button grid, which the loss page divides
        /// into button sizes.
        /// </summary>
        private static float m_LoseButtonListHorizontalPix = 0f;
        private static float m_LoseButtonListVerticlePix = 0f;
        [SerializeField]
        private Transform LoseContentsParent;
        //Common
        [SerializeField]
        private Text SwitchButtonText;
        [SerializeField]
        private Text XpUpRatioText;
        //Character Contents
        [Header("Character Books")]
        [SerializeField]
        private RectTransform MoveParentRectTransform;
        [SerializeField]
        private Text DescriptionText;
        //Lose Contents
        [Header("Lose Books")]
        [SerializeField]
        private Transform ButtonListParent;
        [SerializeField]
        private Image LoseMainImage;
        [SerializeField]
        private Text LoseReasonText;
        [SerializeField]
        private Text LoseDescriptionText;
        [SerializeField]
        private Sprite QuestionMarkSprite;
        /// <summary>
        /// Keys of owned players, indexed 0, 1, 2 and so on in PLAYERS JSON order. The carousel
        /// index wraps over this count.
        /// </summary>
        private static Dictionary<int, string> m_UnLockPlayerKeys;
        /// <summary>
        /// Template button. It is never shown, and every loss button is cloned from it.
        /// </summary>
        private static Transform m_BaseButtonTransform;
        /// <summary>
        /// Grid index of the loss entry whose texts are being shown. The mini-game or enemy branch
        /// is chosen by comparing it with MiniGames.Count.
        /// </summary>
        private static int s_SelectLoseNumber;
        /// <summary>
        /// False while the reason line is typing and true once the description has been started.
        /// This stops OnDrowTextComplete from chaining a third text.
        /// </summary>
        private static bool m_IsReasonDrowed;
        private static System.Action sx, sy;
        //StartMethod
        void Start()
        {
            // One loss entry for each mini game plus one for each enemy. For example, 4 mini games
            // and 3 enemies give 7 entries.
            m_LoseResonCount = MiniGameManager.MiniGames.Count + EnemyManager.Enemies.Count;
            for (int i = 0; i < m_LoseResonCount; i++) {
                // The key of entry i is read from the mini-game JSON. For an enemy entry, the
                // offset i - MiniGames.Count is used to index the enemy JSON instead.
                if (i < MiniGameManager.MiniGames.Count) m_LoseKeys.Add(i, BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.MINIGAMES)[i]["key"].Get<string>());
                else if (i - MiniGameManager.MiniGames.Count < EnemyManager.Enemies.Count) m_LoseKeys.Add(i, BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.ENEMIES)[i - MiniGameManager.MiniGames.Count]["key"].Get<string>());
            }
            // The first child under the button list is taken as the template. Renaming it and
            // hiding it keeps it out of view, but it still counts in childCount.
            m_BaseButtonTransform = ButtonListParent.GetChild(0);
            m_BaseButtonTransform.gameObject.name = "BaseNode";
            m_BaseButtonTransform.gameObject.SetActive(false);
            RectTransform lbRectTransform = (RectTransform)LoseContentsParent;
            RectTransform lLBRectTransform = (RectTransform)ButtonListParent;
            // Vertical extent is the canvas height scaled by the anchorMax.y of the loss page and
            // then of the list inside it. The horizontal extent is the fixed carousel width of
            // 1242.
            m_LoseButtonListVerticlePix = Config.SCREEN_CANVAS_SCALER_Y * lbRectTransform.anchorMax.y * lLBRectTransform.anchorMax.y;
            m_LoseButtonListHorizontalPix = 1242f;
        }
        //InitMethod
        public void OnInit()
        {
            BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.BOOKS);
            // Sets the typing interval used by the base class for every text on this screen.
            BooksUIController.Instance.IntervalForCharacterDisplay = 0.05f;
            //CommonUI
            BooksUIController.Instance.XpUpRatioText.text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("XPUPRatio", " ", "+") + BaseManagerBehaviour<GameManager>.Instance.CurrentXpUpRatio + BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("%");

            // The current game event decides which page is shown and filled. Any other event only
            // reaches the click re-enabling at the end.
            switch (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent) {
                //첫 시작이벤트
                case GameEvent.BOOKS_CHARACTER:
                    //Contents Init
                    BooksUIController.Instance.CharacterContentsParent.gameObject.SetActive(true);
                    LoseContentsParent.gameObject.SetActive(false);
                    //Common Event Init
                    SwitchButtonText.text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("BooksLoseSwitchButtonLabel");
                    //각자 이벤트
                    if (BaseManagerBehaviour<GameManager>.Instance.GameEventHistory[1] == GameEvent.HOME) {
                        //UIInit
                        BaseUIControllerBehaviour<CommonUIController>.Instance.OnShowCommonUIs(CommonUIController.CommonUIType.HEADER, true);
                        // The owned-player list and carousel are rebuilt only when arriving from
                        // HOME. On other visits the earlier static selection and layout are kept.
                        m_UnLockPlayerKeys = new Dictionary<int, string>();
                        for (int i = 0; i < BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.PLAYERS).Count; i++) {
                            string sKey = BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.PLAYERS)[i]["key"].Get<string>();
                            // Only owned players get a slot, so the dictionary index is the count
                            // before insertion, keeping the indices contiguous from 0.
                            if (BaseManagerBehaviour<PlayerManager>.Instance.Players[sKey].IsHave) m_UnLockPlayerKeys.Add(m_UnLockPlayerKeys.Count, sKey);
                        }
                        // The setter wraps the value, so setting 0 stays 0. The parent offset is
                        // reset together with the scroll number so that node 1 is centred.
                        BooksUIController.Instance.SelectCharacterNumber = 0;
                        m_ScrollPositionNum = 0f;
                        BooksUIController.Instance.MoveParentRectTransform.anchoredPosition = Vector2.zero;
                        // The three nodes are anchored one screen width apart: child 0 covers
                        // -1..0 (previous), child 1 covers 0..1 (current) and child 2 covers 1..2
                        // (next).
                        RectTransform lMinusRectTransform = MoveParentRectTransform.GetChild(0) as RectTransform;
                        lMinusRectTransform.anchorMin = new Vector2(-1f, 0f); lMinusRectTransform.anchorMax = new Vector2(0f, 1f);
                        RectTransform lRectTransform = MoveParentRectTransform.GetChild(1) as RectTransform;
                        lRectTransform.anchorMin = new Vector2(0f, 0f); lRectTransform.anchorMax = new Vector2(1f, 1f);
                        RectTransform lPlousRectTransform = MoveParentRectTransform.GetChild(2) as RectTransform;
                        lPlousRectTransform.anchorMin = new Vector2(1f, 0f); lPlousRectTransform.anchorMax = new Vector2(2f, 1f);                        
                        // Neighbours wrap around. With 3 owned players and selection 0, the nodes
                        // show players 2, 0 and 1.
                        BooksUIController.Instance.SetCharacterNodeSprite(m_UnLockPlayerKeys[BooksUIController.Instance.ConvertCharacterNextOrPreviousNumber(BooksUIController.Instance.SelectCharacterNumber - 1)], MoveParentRectTransform.GetChild(0));
                        BooksUIController.Instance.SetCharacterNodeSprite(m_UnLockPlayerKeys[BooksUIController.Instance.ConvertCharacterNextOrPreviousNumber(BooksUIController.Instance.SelectCharacterNumber)], MoveParentRectTransform.GetChild(1));
                        BooksUIController.Instance.SetCharacterNodeSprite(m_UnLockPlayerKeys[BooksUIController.Instance.ConvertCharacterNextOrPreviousNumber(BooksUIController.Instance.SelectCharacterNumber + 1)], MoveParentRectTransform.GetChild(2));
                    }
                    //Drow Event Init
                    DescriptionText.text = string.Empty;
                    // The typed description always targets DescriptionText. m_UnLockPlayerKeys
                    // must already exist from an earlier HOME visit when this branch is reached.
                    BooksUIController.Instance.DrowText = DescriptionText;
                    BooksUIController.Instance.OnDrowTextStart(BaseManagerBehaviour<PlayerManager>.Instance.Players[m_UnLockPlayerKeys[SelectCharacterNumber]].Description);
                    break;
                case GameEvent.BOOKS_LOSE:
                    //Contents Init
                    BooksUIController.Instance.CharacterContentsParent.gameObject.SetActive(false);
                    LoseContentsParent.gameObject.SetActive(true);
                    //Common Event Init
                    SwitchButtonText.text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("BooksCharaSwitchButtonLabel");
                    //각자 이벤트
                    //버튼은 보이는 것인지?
                    bool isButtonCreate = BooksUIController.Instance.ButtonListParent.childCount > 1 ? true : false;
                    // Buttons are placed in 3 rows, so count is the number of columns, ceil(n/3).
                    // With 7 entries, 7 % 3 is 1, so count = 7/3 + 1 = 3.
                    int count = m_LoseResonCount % 3 == 0 ? m_LoseResonCount / 3 : (m_LoseResonCount / 3 + 1);
                    // Each button is a square that fits both the row height and the column width,
                    // each minus 20 for spacing. With count 3, the width side is 1242/3 - 20 =
                    // 394.
                    float verticalSize = m_LoseButtonListVerticlePix / 3 - 20;
                    float horizonSize = m_LoseButtonListHorizontalPix / count - 20;
                    float sizeValue = verticalSize > horizonSize ? horizonSize : verticalSize;
                    // The default main image, the first mini game's sprite, is set only when the
                    // buttons are first built.
                    if (!isButtonCreate) {
                        LoseMainImage.sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("miniGameCharacters_Dither_multiple", MiniGameManager.MiniGames[m_LoseKeys[0]].SpriteName);
                        LoseMainImage.enabled = true;
                    }
                    // On a later visit, isButtonCreate is true because each clone was placed at
                    // sibling index i, which pushes the template to the end. Children 0..n-1 are
                    // therefore the existing buttons.
                    for (int i = 0; i < m_LoseResonCount; i++) {
                        GameObject lButton = null;
                        // A per-iteration copy, so each listener stores its own index rather than
                        // the loop variable.
                        int iValue = i;
                        if (isButtonCreate) lButton = ButtonListParent.GetChild(i).gameObject;
                        else {
                            // A clone of the hidden template, placed under the list at position i
                            // with its local layout kept (worldPositionStays false).
                            lButton = Instantiate(m_BaseButtonTransform.gameObject);
                            lButton.transform.SetParent(BooksUIController.Instance.ButtonListParent, false);
                            lButton.transform.SetSiblingIndex(i);
                        }
                        RectTransform lRectTransform = (RectTransform)lButton.transform;
                        lRectTransform.sizeDelta = Vector2.one * sizeValue;
                        // Entries below MiniGames.Count are mini games. The rest are enemies,
                        // looked up through the same offset used in Start.
                        if (i < MiniGameManager.MiniGames.Count) {
                            MiniGameClass lMiniGame = MiniGameManager.MiniGames[m_LoseKeys[i]];
                            // A mini game gets a clickable icon only when owned. Otherwise it
                            // shows the question mark sprite.
                            if (lMiniGame.IsHave) {
                                lButton.GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("miniGameCharacters_Dither_multiple", lMiniGame.SpriteName);
                                // A reused button drops the listener of the earlier visit.
                                lButton.GetComponent<Button>().onClick.RemoveAllListeners();
                                // On click, this removes any enemy model under the main image,
                                // shows this mini game's sprite and resets the two texts. It then
                                // types the reason line, and OnDrowTextComplete follows it with
                                // the description.
                                lButton.GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    foreach (Transform lChild in LoseMainImage.transform) Destroy(lChild.gameObject);
                                    LoseMainImage.sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("miniGameCharacters_Dither_multiple", lMiniGame.SpriteName);
                                    LoseMainImage.enabled = true;
                                    s_SelectLoseNumber = iValue;
                                    m_IsReasonDrowed = false;
                                    BooksUIController.Instance.LoseReasonText.text = string.Empty;
                                    BooksUIController.Instance.LoseDescriptionText.text = string.Empty;
                                    BooksUIController.Instance.DrowText = BooksUIController.Instance.LoseReasonText;
                                    BooksUIController.Instance.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("BooksMiniGameLoseResultLabel") + lMiniGame.TargetSkill);
                                });
                                lButton.GetComponent<Button>().interactable = true;
                            }
                            else lButton.GetComponent<Image>().sprite = QuestionMarkSprite;
                        }
                        else if (i - MiniGameManager.MiniGames.Count < EnemyManager.Enemies.Count) {
                            // An enemy becomes viewable once it has been beaten. If the button
                            // already holds a model child from an earlier visit, no second model
                            // is added.
                            EnemyClass lEnemy = EnemyManager.Enemies[m_LoseKeys[i]];
                            if (lEnemy.IsBattleWin && lButton.transform.childCount <= 0) {
                                GameObject lBaseEnemyGO = BaseManagerBehaviour<LoadManager>.Instance.GetPrefab(lEnemy.Key);
                                GameObject lEnemyGO = Instantiate(lBaseEnemyGO, Vector3.zero, Quaternion.identity);
                                // The thumbnail model is scaled to 0.3 and frozen by disabling its
                                // Animator. The button image is made transparent so only the model
                                // shows.
                                lEnemyGO.transform.localScale = Vector3.one * 0.3f; 
                                lEnemyGO.transform.SetParent(lButton.transform, false);
                                lEnemyGO.GetComponent<Animator>().enabled = false;
                                lButton.GetComponent<Image>().color = Color.clear;
                                lButton.GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    foreach (Transform lChild in LoseMainImage.transform) Destroy(lChild.gameObject);
                                    // The main view gets a new copy scaled to 2 with its enemy
                                    // animation set to NONE. The main image is turned off so the
                                    // sprite does not cover the model.
                                    GameObject lMainEnemy = Instantiate(lBaseEnemyGO, Vector3.zero, Quaternion.identity);
                                    lMainEnemy.transform.localScale = Vector3.one * 2f;
                                    lMainEnemy.transform.SetParent(LoseMainImage.transform, false);
                                    lMainEnemy.GetComponent<EnemyController>().CurrentEnemyAnimation = EnemyManager.EnemyAnimation.NONE;
                                    LoseMainImage.enabled = false;
                                    s_SelectLoseNumber = iValue;
                                    m_IsReasonDrowed = false;
                                    BooksUIController.Instance.LoseReasonText.text = string.Empty;
                                    BooksUIController.Instance.LoseDescriptionText.text = string.Empty;
                                    BooksUIController.Instance.DrowText = BooksUIController.Instance.LoseReasonText;
                                    BooksUIController.Instance.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("BooksEnemyBattleLoseResultLabel") + lEnemy.Skill);
                                });
                                lButton.GetComponent<Button>().interactable = true;
                            }
                            else lButton.GetComponent<Image>().sprite = QuestionMarkSprite;
                        }
                        // The row is picked by i: the first count buttons go at y 1, the next
                        // count at 0.5 and the rest at 0. For x, the column i % count is spread
                        // over 0..1. With count 3, the columns sit at x 0, 0.5 and 1.
                        if (i < count) lRectTransform.anchorMax = lRectTransform.anchorMin = new Vector2((i % count) / (count - 1f), 1f);
                        else if (i >= count && i < count * 2) lRectTransform.anchorMax = lRectTransform.anchorMin = new Vector2((i % count) / (count - 1f), 0.5f);
                        else if (i >= count * 2) lRectTransform.anchorMax = lRectTransform.anchorMin = new Vector2((i % count) / (count - 1f), 0f);
                        lButton.gameObject.SetActive(true);
                        m_IsReasonDrowed = false;
                        BooksUIController.Instance.LoseReasonText.text = string.Empty;
                        BooksUIController.Instance.LoseDescriptionText.text = string.Empty;
                        BooksUIController.Instance.DrowText = BooksUIController.Instance.LoseReasonText;
                        // The texts of s_SelectLoseNumber are shown, so the entry chosen on an
                        // earlier visit is shown again. On a first visit the static value is 0,
                        // the first mini game.
                        if (s_SelectLoseNumber < MiniGameManager.MiniGames.Count)
                            BooksUIController.Instance.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("BooksMiniGameLoseResultLabel") + MiniGameManager.MiniGames[m_LoseKeys[s_SelectLoseNumber]].TargetSkill);
                        else if (s_SelectLoseNumber - MiniGameManager.MiniGames.Count < EnemyManager.Enemies.Count)
                            BooksUIController.Instance.OnDrowTextStart(BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("BooksEnemyBattleLoseResultLabel") + EnemyManager.Enemies[m_LoseKeys[s_SelectLoseNumber]].Skill);
                    }
                    break;
                default:
                    break;
            }
            // Registers the callback that turns clicks back on after the switch animation, then
            // marks the switch as completed.
            BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
            {
                BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
            });
            BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
        }

        //UpdateMethod
        void Update()
        {
            // Advances the base class's text typing every frame, whichever page is active.
            BooksUIController.Instance.DrowTextUpdate();
        }
        //DrowMethod
        protected override void OnDrowTextUpdated()
        {
        }
        protected override void OnDrowTextComplete()
        {
            // Only the loss page chains texts. The character page's description ends with no
            // follow-up.
            switch (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent) {
                //첫 시작이벤트
                case GameEvent.BOOKS_CHARACTER:
                    break;
                case GameEvent.BOOKS_LOSE:
                    // Once the reason line finishes, the target moves to the description text and
                    // the second text starts. Because the flag is now true, the completion of that
                    // text stops the chain.
                    if (!m_IsReasonDrowed) {
                        m_IsReasonDrowed = true;
                        BooksUIController.Instance.DrowText = BooksUIController.Instance.LoseDescriptionText;
                        if (s_SelectLoseNumber < MiniGameManager.MiniGames.Count) BooksUIController.Instance.OnDrowTextStart(MiniGameManager.MiniGames[m_LoseKeys[s_SelectLoseNumber]].TargetDescription);
                        else if (s_SelectLoseNumber - MiniGameManager.MiniGames.Count < EnemyManager.Enemies.Count) BooksUIController.Instance.OnDrowTextStart(EnemyManager.Enemies[m_LoseKeys[s_SelectLoseNumber]].Description);
                    }
                    break;
                default:
                    break;
            }
        }
        // Get,Set
        //SelectCharacterNumber
        private static int _SelectCharacterNumber = 0;
        /// <summary>
        /// Every write is wrapped, so ++ on the last index returns to 0 and -- on 0 goes to the
        /// last index.
        /// </summary>
        private int SelectCharacterNumber
        {
            get { return _SelectCharacterNumber; }
            set { _SelectCharacterNumber = BooksUIController.Instance.ConvertCharacterNextOrPreviousNumber(value); }
        }
        /// <summary>
        /// Wraps only one step past either end. With 4 owned players, -1 gives 3, 4 gives 0 and 2
        /// stays 2.
        /// </summary>
        private int ConvertCharacterNextOrPreviousNumber(int number)
        {
            if (number < 0) return m_UnLockPlayerKeys.Count - 1;
            else if (number == m_UnLockPlayerKeys.Count) return 0;
            else return number;
        }
        /// <summary>
        /// The node's child 0 gets the player's full image and child 1 gets the deformed image from
        /// the shared sheet.
        /// </summary>
        private void SetCharacterNodeSprite(string key, Transform node)
        {
            PlayerClass lPlayerClass = BaseManagerBehaviour<PlayerManager>.Instance.Players[key];
            node.GetChild(0).GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle(lPlayerClass.RealImage.FileName, false);
            node.GetChild(1).GetComponent<Image>().sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("DeformPlayers_Dither_multiple",lPlayerClass.DeformImage.FileName);
        }
        //Click,Method
        //CharacterContents
        public void OnClicknChracterScrollNext(Button button)
        {
            // The scroll goes ahead only while clicks are enabled. The tween starts inside the
            // button animation's callback, and the running description is stopped and cleared.
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable) {
                BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                {
                    // Tweens the scroll number down by 1 over 0.2 s, which slides the parent one
                    // width left. The completion gets true to mark a forward step.
                    iTween.ValueTo(MoveParentRectTransform.gameObject, iTween.Hash(
                "from", m_ScrollPositionNum,
                "to", m_ScrollPositionNum - 1f,
                "time", 0.2f,
                "easeType", iTween.EaseType.easeOutSine,
                "onupdate", "ITweenCharacterScrollUpdate",
                "onupdatetarget", BooksUIController.Instance.gameObject,
                "oncomplete", "ITweenCharacterScrollComplete",
                "oncompletetarget", BooksUIController.Instance.gameObject,
                "oncompleteparams", true
            ));
                    BooksUIController.Instance.OnDrowTextStop();
                    DescriptionText.text = string.Empty;
                }, button, 1.2f, 0.2f);
            }
        }
        public void OnClickChracterScrollPrevious(Button button)
        {
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable) {
                BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                {
                    // The mirror of Next: +1 offset and completion flag false. Its button
                    // animation takes vectors with a negative x scale, where Next uses uniform
                    // 1.2.
                    iTween.ValueTo(MoveParentRectTransform.gameObject, iTween.Hash(
                        "from", m_ScrollPositionNum,
                        "to", m_ScrollPositionNum + 1f,
                        "time", 0.2f,
                        "easeType", iTween.EaseType.easeOutSine,
                        "onupdate", "ITweenCharacterScrollUpdate",
                        "onupdatetarget", BooksUIController.Instance.gameObject,
                        "oncomplete", "ITweenCharacterScrollComplete",
                        "oncompletetarget", BooksUIController.Instance.gameObject,
                        "oncompleteparams", false
                        ));
                    BooksUIController.Instance.OnDrowTextStop();
                    DescriptionText.text = string.Empty;
                }, button, new Vector3(-1.2f,1.2f,1.2f), new Vector3(-1f, 1f, 1f), 0.2f);
            }
        }
        //CommonEvent
        public void OnClickSwitchEvent(Button button)
        {
            // Toggles between the character and loss pages without a switch animation.
            if (BaseManagerBehaviour<UIManager>.Instance.IsClickEnable) {
                BaseManagerBehaviour<UIManager>.Instance.OnClickButtonAnimation(() =>
                {
                    if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.BOOKS_CHARACTER)
                        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.BOOKS_LOSE, UIManager.SwitchAnimationType.NONE);
                    else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.BOOKS_LOSE)
                        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.BOOKS_CHARACTER, UIManager.SwitchAnimationType.NONE);
                }, button, 1.2f, 0.2f);
            }
        }


        //ITween,Method
        //CharacterContents
        private void ITweenCharacterScrollUpdate(float value)
        {
            // Converts the tweened offset in widths into pixels. For example, a value of -1 puts
            // the parent at x = -1242.
            MoveParentRectTransform.anchoredPosition = Vector2.right * 1242f * value;
        }
        private void ITweenCharacterScrollComplete(bool isNext)
        {
            // Forward step: the selection wraps forward, and the stored offset takes the value the
            // tween reached.
            if (isNext) {
                BooksUIController.Instance.SelectCharacterNumber++;
                m_ScrollPositionNum -= 1f;

                // The old previous node becomes the last child. Moving its anchors 3 widths right
                // places it just after the new current node; for example, after the first step
                // -1..0 becomes 2..3.
                MoveParentRectTransform.GetChild(0).SetSiblingIndex(2);
                RectTransform mPlousRectTransform = (RectTransform)MoveParentRectTransform.GetChild(2);
                // With the parent at -1 width, anchors 2..3 sit just off screen to the right,
                // ready for the next step.
                mPlousRectTransform.anchorMax = mPlousRectTransform.anchorMax + Vector2.right * 3f;
                mPlousRectTransform.anchorMin = mPlousRectTransform.anchorMin + Vector2.right * 3f;
                string PlousKey = m_UnLockPlayerKeys[BooksUIController.Instance.ConvertCharacterNextOrPreviousNumber(BooksUIController.Instance.SelectCharacterNumber + 1)];
                BooksUIController.Instance.SetCharacterNodeSprite(PlousKey, mPlousRectTransform.transform);
            }
            else {
                // Backward step, the mirror of the forward case: the selection wraps back and the
                // offset rises by 1.
                BooksUIController.Instance.SelectCharacterNumber--;
                m_ScrollPositionNum += 1f;
                // The old next node becomes the first child and moves 3 widths left. For example,
                // after one back step from the start, 1..2 becomes -2..-1.
                MoveParentRectTransform.GetChild(2).SetSiblingIndex(0);
                RectTransform mMinusRectTransform = (RectTransform)MoveParentRectTransform.GetChild(0);
                mMinusRectTransform.anchorMax = mMinusRectTransform.anchorMax - Vector2.right * 3f;
                mMinusRectTransform.anchorMin = mMinusRectTransform.anchorMin - Vector2.right * 3f;
                string MinusKey = m_UnLockPlayerKeys[BooksUIController.Instance.ConvertCharacterNextOrPreviousNumber(BooksUIController.Instance.SelectCharacterNumber - 1)];
                BooksUIController.Instance.SetCharacterNodeSprite(MinusKey, mMinusRectTransform.transform);
            }
            // Restarts the description for the new selection, then re-enables clicks so the next
            // scroll can start.
            BooksUIController.Instance.DrowText = BooksUIController.Instance.DescriptionText;
            BooksUIController.Instance.OnDrowTextStart(BaseManagerBehaviour<PlayerManager>.Instance.Players[m_UnLockPlayerKeys[SelectCharacterNumber]].Description);
            BaseManagerBehaviour<UIManager>.Instance.IsClickEnable = true;
        }
    }
}
