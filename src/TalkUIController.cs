/*
 * Runs a scripted conversation screen: it loads the talk chosen by the current game event, then
 * shows each message by moving the speaking character into place, highlighting them and typing the
 * text. A message goes NextAnimation → AnimationPlay → SetTalkPointer → CurrentDrowMessage.
 * AnimationPlay plays one clip per step. Each clip's completion handler records the new position
 * and calls AnimationPlay again, until the speaker is already placed. Typing is done by the
 * inherited DrowText machinery: OnDrowTextComplete re-enables the Next button, and OnClickNext
 * starts the next message. After the last message, EndNextEvent switches to the follow-up game
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
  public class TalkUIController : BaseDrowTextBehaviour<TalkUIController>
  {
    /// <summary>
    /// Each value pairs a slot with whether a character is in or out of it; the game master uses
    /// CENTER and BACK, the talk partner and real character use FRONT, and the mini game target
    /// uses BOTTOM.
    /// </summary>
    public enum CharaPosition {
      FRONT_OUT,
      FRONT_IN,
      CENTER_OUT,
      CENTER_IN,
      BACK_IN,
      BOTTOM_OUT,
      BOTTOM_IN,
    }

    [Space]
    [SerializeField]
    Animation UIAnimation;

    [Header("Contents")]
    [SerializeField]
    Text TakerNameText;
    [SerializeField]
    Text TriangleText;
    [SerializeField]
    Button NextButton;

    [SerializeField]
    RectTransform GameMasterParentRectTransform;
    [SerializeField]
    RectTransform RealCharacterRectTransform;
    [SerializeField]
    RectTransform MiniGameTargetRectTransform;
    [SerializeField]
    RectTransform TriangleTextRectTransform;

    [Header("TalkAnimationContents")]
    [SerializeField]
    Image RealCharacterImage;
    [SerializeField]
    Image MiniGameTargetImage;

    /// <summary>
    /// These four fields are the only record AnimationPlay has of who is on screen, so every
    /// completion handler must update its field before calling AnimationPlay again.
    /// </summary>
    CharaPosition CurrentGMPosition = CharaPosition.CENTER_OUT;
    CharaPosition CurrentTPPosition;
    CharaPosition CurrentRCPosition;
    CharaPosition CurrentMTPosition = CharaPosition.BOTTOM_OUT;

    // connect to animation
    bool m_isJumpAble = false;

    TalkClass CurrentTalk;
    MessageClass CurrentMessage;
    /// <summary>
    /// Index of the next message to show; CurrentDrowMessage increments it after a 0.2 second
    /// delay, so during typing it already points past the message being drawn.
    /// </summary>
    int CurrentTalkCount;

    /// <summary>
    /// Index of the message shown last, clamped to 0; for example, after message 0 is drawn the
    /// count is 1 and this yields 0, and before anything is drawn the count is 0 and it also yields
    /// 0, so message 0 is compared with itself.
    /// </summary>
    int PreviousTalkCount
    {
      get
      {
        return Instance.CurrentTalkCount > 0 ? Instance.CurrentTalkCount - 1 : 0;
      }
    }

    private void Start()
    {
      // Width is fixed at 1242 while height follows the canvas scaler, at 85 percent of
      // Config.SCREEN_CANVAS_SCALER_Y.
      Instance.RealCharacterRectTransform.sizeDelta = new Vector2(1242f, Config.SCREEN_CANVAS_SCALER_Y * 0.85f);
    }

    public void OnInit()
    {
      BaseUIControllerBehaviour<CommonUIController>.Instance.OnHideCommonUIs(CommonUIController.CommonUIType.HEADER, false, 0.5f);

      // Init must run before the callback below fires, because NextAnimation reads CurrentTalk and
      // the position fields that Init sets.
      Instance.Init();

      // The first message is only started once the screen switch finishes, together with the talk
      // music.
      BaseManagerBehaviour<UIManager>.Instance.OnSwitchUIEndedCallback(() =>
      {
        BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.MusicType.TALK);

        Instance.NextAnimation();
      });

      BaseManagerBehaviour<UIManager>.Instance.IsSwitchUICompleted = true;
    }

    void Update()
    {
      // Drives the inherited text drawing every frame; it is what eventually leads to
      // OnDrowTextComplete.
      Instance.DrowTextUpdate();
    }

    protected override void OnDrowTextUpdated()
    {
    }

    protected override void OnDrowTextComplete()
    {
      // CurrentTalkCount was already advanced when drawing began, so the message just finished is
      // read through PreviousTalkCount.
      if (Instance.CurrentTalk.Messages[PreviousTalkCount].Talker == "GameMaster")
      {
        BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.QUIET;
      }

      // Resetting to zero first keeps the bob starting from the resting spot even if an earlier
      // tween left it offset.
      Instance.TriangleTextRectTransform.anchoredPosition = Vector2.zero;

      // Bobs the continue marker from 0 down to 40 units and back every 0.3 seconds until
      // NextAnimation stops it.
      iTween.ValueTo(Instance.TriangleText.gameObject, iTween.Hash
      (
        "from", Vector2.zero,
        "to", Vector2.down * 40,
        "time", 0.3f,
        "easetype", iTween.EaseType.easeOutBack,
        "looptype", iTween.LoopType.pingPong,
        "onupdate", "ITweenTriangleUpdate",
        "onupdatetarget", Instance.gameObject
      ));

      Instance.TriangleText.enabled = true;
      // Next is only clickable once the whole message is drawn, which keeps a click from advancing
      // the count while the 0.2 second delay in CurrentDrowMessage is pending.
      Instance.NextButton.interactable = true;
    }

    void ITweenTriangleUpdate(Vector2 value)
    {
      Instance.TriangleTextRectTransform.anchoredPosition = value;
    }

    void Init()
    {
      var key = string.Empty;

      // Picks the entry in the talks JSON for the current event; the mini game talk also loads the
      // target's sprite here, since no animation handler sets it.
      switch (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent)
      {
        case GameEvent.TUTORIAL_TALK:
          key = "tutorial";
          break;
        case GameEvent.MINIGAME_TALK:
          Instance.MiniGameTargetImage.sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("miniGameCharacters_Dither_multiple", BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.SpriteName, true);
          key = BaseManagerBehaviour<MiniGameManager>.Instance.CurrentGame.Key;
          break;
        case GameEvent.NEW_CHARACTER_TALK:
          key = BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.Key;
          break;
        case GameEvent.ENEMY_BATTLE_LOSE_TALK:
          key = BaseManagerBehaviour<EnemyManager>.Instance.CurretnBattleEnemyKey;
          break;
        case GameEvent.ENDING_TALK:
          key = "endingTalk";
          break;
      }

      // The whole conversation comes from one JSON entry; Messages is walked in order by
      // CurrentTalkCount.
      Instance.CurrentTalk = new TalkClass(BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.TALKS)[key]);
      Instance.TakerNameText.text = string.Empty;

      Instance.InitDrowTextBase();

      Instance.CurrentTalkCount = 0;

      Instance.TriangleText.enabled = false;
      Instance.NextButton.interactable = false;

      Instance.m_isJumpAble = false;

      Instance.GameMasterParentRectTransform.anchoredPosition = new Vector2(1200, -550);
      Instance.GameMasterParentRectTransform.localScale = Vector3.one * 1.5f;

      // Hands the shared game master object a set of layout values, among them this controller's
      // parent transform, so it sits inside the talk UI at the start of each talk.
      BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().OnSet
      (
        "anchoredPosition", Vector2.zero,
        "sizeDelta", Vector2.one * 430,
        "anchorMax", Vector2.one * 0.5f,
        "anchorMin", Vector2.one * 0.5f,
        "pivot", Vector2.right * 0.5f,
        "localScale", Vector3.one,
        "parent", Instance.GameMasterParentRectTransform.transform
      );

      Instance.RealCharacterImage.color = Color.gray;
      // The real character starts 1200 units right and the mini game target 1242 units down, both
      // grayed, which the _OUT states below describe.
      Instance.RealCharacterRectTransform.anchoredPosition = Vector2.right * 1200;

      Instance.MiniGameTargetImage.color = Color.gray;
      Instance.MiniGameTargetRectTransform.anchoredPosition = Vector2.down * 1242f;

      // The positions are reset to match the layout above, so the first AnimationPlay call chooses
      // clips from a known starting state.
      Instance.CurrentGMPosition = CharaPosition.CENTER_OUT;
      Instance.CurrentTPPosition = CharaPosition.FRONT_OUT;
      Instance.CurrentRCPosition = CharaPosition.FRONT_OUT;
      Instance.CurrentMTPosition = CharaPosition.BOTTOM_OUT;
    }

    void NextAnimation()
    {
      Instance.TriangleText.enabled = false;
      Instance.NextButton.interactable = false;

      // Stops the bobbing tween started in OnDrowTextComplete so the hidden marker is not left
      // moving.
      iTween.Stop(Instance.TriangleText.gameObject, false);

      // Once every message has been drawn, the talk ends instead of indexing past the list.
      if (Instance.CurrentTalkCount >= Instance.CurrentTalk.Messages.Count)
      {
        Instance.EndNextEvent();
      }
      else
      {
        Instance.TakerNameText.text = string.Empty;
        Instance.InitDrowTextBase();

        // A change of speaker or slot gets a 0.2 second pause before characters move; for message
        // 0 both sides are the same message, so it starts at once.
        if (Instance.CurrentTalk.Messages[PreviousTalkCount].Talker != Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Talker || Instance.CurrentTalk.Messages[PreviousTalkCount].Position != Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position)
        {
          BaseManagerBehaviour<UtilityManager>.Instance.OnInvoke(() =>
         {
           Instance.AnimationPlay();
         }, 0.2f);
        }
        else
        {
          Instance.AnimationPlay();
        }
      }
    }

    void AnimationPlay()
    {
      // A Boku message with no position needs no character on screen, so it goes straight to
      // highlighting and text.
      if (Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Talker == "Boku" && Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position == "None")
      {
        Instance.SetTalkPointer();
        return;
      }

      // Each block below is one step toward its target layout: if the speaker is already placed it
      // draws the text, otherwise it plays the first clip that clears or moves someone, and the
      // clip's completion handler calls back here. A talker and position pair not listed here
      // plays nothing and does not reach SetTalkPointer.
      if (Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Talker == "GameMaster" && Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position == "Center")
      {
        // Example: the game master is BACK_IN and the real character FRONT_IN; RCOut plays first,
        // its handler sets FRONT_OUT, then GMCenterMove plays, its handler sets CENTER_IN, and the
        // third pass draws the text.
        if (Instance.CurrentGMPosition == CharaPosition.CENTER_IN)
        {
          Instance.SetTalkPointer();
        }
        else if (Instance.CurrentRCPosition == CharaPosition.FRONT_IN)
        {
          Instance.UIAnimation.Play("TalkUI@RCOut");
        }
        else if (Instance.CurrentTPPosition == CharaPosition.FRONT_IN)
        {
          Instance.UIAnimation.Play("TalkUI@TPOut");
        }
        else if (Instance.CurrentMTPosition == CharaPosition.BOTTOM_IN)
        {
          Instance.UIAnimation.Play("TalkUI@MTOut");
        }
        else if (Instance.CurrentGMPosition == CharaPosition.BACK_IN)
        {
          Instance.UIAnimation.Play("TalkUI@GMCenterMove");
        }
        else if (Instance.CurrentGMPosition == CharaPosition.CENTER_OUT)
        {
          Instance.UIAnimation.Play("TalkUI@GMCenterIn");
        }
      }
      else if (Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Talker == "GameMaster" && Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position == "Back")
      {
        // For the back slot only the mini game target is sent out first; a talk partner or real
        // character in front stays in place.
        if (Instance.CurrentGMPosition == CharaPosition.BACK_IN)
        {
          Instance.SetTalkPointer();
        }
        else if (Instance.CurrentMTPosition == CharaPosition.BOTTOM_IN)
        {
          Instance.UIAnimation.Play("TalkUI@MTOut");
        }
        else if (Instance.CurrentGMPosition == CharaPosition.CENTER_IN)
        {
          Instance.UIAnimation.Play("TalkUI@GMBackMove");
        }
        else if (Instance.CurrentGMPosition == CharaPosition.CENTER_OUT)
        {
          Instance.UIAnimation.Play("TalkUI@GMBackIn");
        }
      }
      else if (Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Talker == "TalkPartner" && Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position == "Front")
      {
        // Example: the game master is CENTER_IN; GMBackMove moves it to BACK_IN, the next pass
        // finds every front and bottom slot out and plays TPIn, and the pass after that finds
        // FRONT_IN and draws the text.
        if (Instance.CurrentTPPosition == CharaPosition.FRONT_IN)
        {
          Instance.SetTalkPointer();
        }
        else if (Instance.CurrentGMPosition == CharaPosition.CENTER_IN)
        {
          Instance.UIAnimation.Play("TalkUI@GMBackMove");
        }
        else if (Instance.CurrentRCPosition == CharaPosition.FRONT_IN)
        {
          Instance.UIAnimation.Play("TalkUI@RCOut");
        }
        else if (Instance.CurrentMTPosition == CharaPosition.BOTTOM_IN)
        {
          Instance.UIAnimation.Play("TalkUI@MTOut");
        }
        else if (Instance.CurrentGMPosition != CharaPosition.CENTER_IN
           && Instance.CurrentRCPosition == CharaPosition.FRONT_OUT
           && Instance.CurrentTPPosition == CharaPosition.FRONT_OUT
            && Instance.CurrentMTPosition == CharaPosition.BOTTOM_OUT)
        {
          // Reached only when the game master is not in the centre and every other slot is empty,
          // so only one front or bottom character comes in at a time.
          Instance.UIAnimation.Play("TalkUI@TPIn");
        }
      }
      else if (Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Talker == "RealCharacter" && Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position == "Front")
      {
        if (Instance.CurrentRCPosition == CharaPosition.FRONT_IN)
        {
          Instance.SetTalkPointer();
        }
        else if (Instance.CurrentGMPosition == CharaPosition.CENTER_IN)
        {
          Instance.UIAnimation.Play("TalkUI@GMBackMove");
        }
        else if (Instance.CurrentTPPosition == CharaPosition.FRONT_IN)
        {
          Instance.UIAnimation.Play("TalkUI@TPOut");
        }
        else if (Instance.CurrentMTPosition == CharaPosition.BOTTOM_IN)
        {
          Instance.UIAnimation.Play("TalkUI@MTOut");
        }
        else if (Instance.CurrentGMPosition != CharaPosition.CENTER_IN
           && Instance.CurrentRCPosition == CharaPosition.FRONT_OUT
           && Instance.CurrentTPPosition == CharaPosition.FRONT_OUT
            && Instance.CurrentMTPosition == CharaPosition.BOTTOM_OUT)
        {
          Instance.UIAnimation.Play("TalkUI@RCIn");
        }
      }
      else if (Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Talker == "MiniGameTarget" && Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position == "Bottom")
      {
        // The mini game target clears the centre and both front characters before rising into the
        // bottom slot.
        if (Instance.CurrentMTPosition == CharaPosition.BOTTOM_IN)
        {
          Instance.SetTalkPointer();
        }
        else if (Instance.CurrentGMPosition == CharaPosition.CENTER_IN)
        {
          Instance.UIAnimation.Play("TalkUI@GMBackMove");
        }
        else if (Instance.CurrentRCPosition == CharaPosition.FRONT_IN)
        {
          Instance.UIAnimation.Play("TalkUI@RCOut");
        }
        else if (Instance.CurrentTPPosition == CharaPosition.FRONT_IN)
        {
          Instance.UIAnimation.Play("TalkUI@TPOut");
        }
        else if (Instance.CurrentGMPosition != CharaPosition.CENTER_IN
           && Instance.CurrentRCPosition == CharaPosition.FRONT_OUT
           && Instance.CurrentTPPosition == CharaPosition.FRONT_OUT
           && Instance.CurrentMTPosition == CharaPosition.BOTTOM_OUT)
        {
          Instance.UIAnimation.Play("TalkUI@MTIn");
        }
      }
    }

    void EndNextEvent()
    {
      // Each talk event leads to a fixed next event with a fade.
      if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.TUTORIAL_TALK)
      {
        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.TITLE, UIManager.SwitchAnimationType.FADE);
      }
      else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME_TALK)
      {
        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.MINIGAME2_READY, UIManager.SwitchAnimationType.FADE);
      }
      else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.NEW_CHARACTER_TALK)
      {
        // A new character talk goes to the store tutorial until the TutorialManager reports it
        // ended, then home.
        if (BaseManagerBehaviour<TutorialManager>.Instance.IsStoreEnded)
        {
          BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.FADE);
        }
        else
        {
          BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.TUTORIAL_STORE, UIManager.SwitchAnimationType.FADE);
        }
      }
      else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.ENEMY_BATTLE_LOSE_TALK)
      {
        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.ENEMY_BATTLE_LOSE_RESULT, UIManager.SwitchAnimationType.FADE);
      }
      else if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.ENDING_TALK)
      {
        BaseManagerBehaviour<GameManager>.Instance.OnSwitchEvent(GameEvent.HOME, UIManager.SwitchAnimationType.FADE);
      }
      else
      {
        Debug.Log("@TODO");
        return;
      }
    }

    void SetTalkPointer()
    {
      // When the previous message (past the first) used the same slot, the highlighting is already
      // correct, so only the text is drawn.
      if (Instance.PreviousTalkCount != 0 && Instance.CurrentTalk.Messages[PreviousTalkCount].Position == Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position)
      {
        Instance.CurrentDrowMessage();
        return;
      }

      // The slot decides the colouring: the speaker's image turns white and the others gray; the
      // mini game target is only recoloured during a mini game talk.
      if (Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position == "None")
      {
        SetColorToGray(BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.transform);
        SetColorToGray(Instance.RealCharacterRectTransform.transform);

        if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME_TALK)
        {
          SetColorToGray(Instance.MiniGameTargetRectTransform.transform);
        }
      }

      if (Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position == "Bottom")
      {
        SetColorToGray(BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.transform);
        SetColorToGray(Instance.RealCharacterRectTransform.transform);

        if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME_TALK)
        {
          SetColorToWhite(Instance.MiniGameTargetRectTransform.transform);
        }
      }

      // Front whitens the real character transform, which also serves the talk partner, since
      // OnAnimationTPInStart loads its sprite into the same RealCharacterImage.
      if (Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position == "Front")
      {
        SetColorToGray(BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.transform);
        SetColorToWhite(Instance.RealCharacterRectTransform.transform);

        if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME_TALK)
        {
          SetColorToGray(Instance.MiniGameTargetRectTransform.transform);
        }
      }

      if (Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position == "Center")
      {
        SetColorToWhite(BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.transform);
        SetColorToGray(Instance.RealCharacterRectTransform.transform);

        if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME_TALK)
        {
          SetColorToGray(Instance.MiniGameTargetRectTransform.transform);
        }
      }

      if (Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Position == "Back")
      {
        SetColorToWhite(BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.transform);
        SetColorToGray(Instance.RealCharacterRectTransform.transform);

        if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME_TALK)
        {
          SetColorToGray(Instance.MiniGameTargetRectTransform.transform);
        }
      }

      Instance.CurrentDrowMessage();
    }

    void CurrentDrowMessage()
    {
      // The name appears at once, while the message text starts 0.2 seconds later.
      Instance.TakerNameText.text = Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Name;
      Instance.DrowText.text = string.Empty;

      // The count is advanced inside this delayed call, after drawing starts, which is why
      // OnDrowTextComplete and NextAnimation read the shown message through PreviousTalkCount.
      BaseManagerBehaviour<UtilityManager>.Instance.OnInvoke(() =>
      {
        Instance.OnDrowTextStart(Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Message);

        if (Instance.CurrentTalk.Messages[Instance.CurrentTalkCount].Talker == "GameMaster")
        {
          // The game master gets the talking animation here, and OnDrowTextComplete sets it back
          // to quiet.
          BaseManagerBehaviour<UIManager>.Instance.GameMasterRectTransform.GetComponent<GameMasterController>().CurrentGameMasterAnimation = UIManager.GameMasterAnimation.TALKING;
        }

        Instance.CurrentTalkCount++;
      }, 0.2f);
    }

    public void OnAnimationGMCenterInComplete()
    {
      Instance.m_isJumpAble = false;

      Instance.CurrentGMPosition = CharaPosition.CENTER_IN;

      Instance.AnimationPlay();
    }

    public void OnAnimationGMBackInComplete()
    {
      Instance.m_isJumpAble = false;

      Instance.CurrentGMPosition = CharaPosition.BACK_IN;

      Instance.AnimationPlay();
    }

    /// <summary>
    /// Unlike the other game master handlers, this leaves m_isJumpAble as it was, so a highlight
    /// after moving back can hop.
    /// </summary>
    public void OnAnimationGMBackMoveComplete()
    {
      Instance.CurrentGMPosition = CharaPosition.BACK_IN;

      Instance.AnimationPlay();
    }

    public void OnAnimationGMCenterMoveComplete()
    {
      Instance.m_isJumpAble = false;

      Instance.CurrentGMPosition = CharaPosition.CENTER_IN;

      Instance.AnimationPlay();
    }

    public void OnAnimationTPInStart()
    {
      Instance.m_isJumpAble = false;

      // The talk partner reuses the real character image, so its sprite is swapped in just as it
      // enters.
      Instance.RealCharacterImage.sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("TalkPartner_Dither", true);
    }

    public void OnAnimationTPOutStart()
    {
    }

    public void OnAnimationTPInComplete()
    {
      Instance.CurrentTPPosition = CharaPosition.FRONT_IN;

      Instance.AnimationPlay();
    }

    public void OnAnimationTPOutComplete()
    {
      Instance.CurrentTPPosition = CharaPosition.FRONT_OUT;

      Instance.AnimationPlay();
    }

    public void OnAnimationRCInStart()
    {
      Instance.m_isJumpAble = false;

      // These three events show the current player's real image; any other event uses the fixed
      // sumou_1_Dither sprite.
      if (BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.NEW_CHARACTER_TALK ||
        BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.MINIGAME_TALK ||
        BaseManagerBehaviour<GameManager>.Instance.CurrentGameEvent == GameEvent.ENDING_TALK )
      {
        Instance.RealCharacterImage.sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle(BaseManagerBehaviour<PlayerManager>.Instance.CurrentPlayerData.RealImage.FileName, true);
      }
      else
      {
        Instance.RealCharacterImage.sprite = BaseManagerBehaviour<LoadManager>.Instance.GetSpriteSigle("sumou_1_Dither", true);
      }
    }

    public void OnAnimationRCOutStart()
    {
    }

    public void OnAnimationRCInComplete()
    {
      Instance.m_isJumpAble = false;

      Instance.CurrentRCPosition = CharaPosition.FRONT_IN;

      Instance.AnimationPlay();
    }

    public void OnAnimationRCOutComplete()
    {
      Instance.CurrentRCPosition = CharaPosition.FRONT_OUT;

      Instance.AnimationPlay();
    }

    public void OnAnimationMTInStart()
    {
    }

    public void OnAnimationMTOutStart()
    {
    }

    public void OnAnimationMTInComplete()
    {
      Instance.m_isJumpAble = false;

      Instance.CurrentMTPosition = CharaPosition.BOTTOM_IN;

      Instance.AnimationPlay();
    }

    public void OnAnimationMTOutComplete()
    {
      Instance.CurrentMTPosition = CharaPosition.BOTTOM_OUT;

      Instance.AnimationPlay();
    }

    public void OnClickNext()
    {
      BaseManagerBehaviour<SoundManager>.Instance.OnPlay(SoundManager.SEType.TALK_TAP);

      Instance.NextAnimation();
    }

    void SetColorToWhite(Transform targetTF)
    {
      // Covers every Image under the transform, so child images of a character are highlighted
      // with it.
      foreach (var item in targetTF.GetComponentsInChildren<Image>())
      {
        item.color = Color.white;
      }

      // After m_isJumpAble is cleared, the first highlight only re-arms the flag; later highlights
      // make the speaker hop 50 units up and back, 0.1 seconds each way.
      if (Instance.m_isJumpAble)
      {
        Vector3 myPos = targetTF.localPosition;

        iTween.MoveTo(targetTF.gameObject, iTween.Hash("position", myPos + Vector3.up * 50, "islocal", true, "time", 0.1f, "easetype", iTween.EaseType.easeOutBack));
        iTween.MoveTo(targetTF.gameObject, iTween.Hash("position", myPos, "islocal", true, "time", 0.1f, "delay", 0.1f, "easetype", iTween.EaseType.easeOutBack));
      }
      else
      {
        // Most In and In-complete handlers clear this flag, so a character that has just entered
        // is highlighted without a hop.
        Instance.m_isJumpAble = true;
      }
    }

    void SetColorToGray(Transform targetTF)
    {
      // Graying takes no hop and leaves m_isJumpAble unchanged.
      foreach (var item in targetTF.GetComponentsInChildren<Image>())
      {
        item.color = Color.gray;
      }
    }
  }
}
