using Solleren;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Rules the jobs rest on, through the game's classes in the in-process scene.</summary>
    [Collection("GameScene")]
    public class RuleTests
    {
        const long HalfHour = 18000000000L;
        readonly GameScene m_Scene;

        public RuleTests(GameScene scene) { m_Scene = scene; }

        [Fact]
        public void LivesRefillEachHalfHourUpToTheirCapsOnlyAfterTheStoreTutorial()
        {
            MiniGameManager miniGame = MiniGameManager.Instance;
            FeverManager fever = BaseManagerBehaviour<FeverManager>.Instance;

            PlayerPrefs.SetBool("sktse", false);
            miniGame.LifeCount = 0;
            miniGame.LifeTime = 4 * HalfHour;
            Assert.Equal(0, miniGame.LifeCount);

            PlayerPrefs.SetBool("sktse", true);
            miniGame.LifeTime = HalfHour + HalfHour / 2;
            Assert.Equal(1, miniGame.LifeCount);
            Assert.Equal(HalfHour / 2, miniGame.LifeTime);

            miniGame.LifeCount = 2;
            miniGame.LifeTime = 4 * HalfHour;
            Assert.Equal(3, miniGame.LifeCount);
            Assert.Equal(0L, miniGame.LifeTime);

            // Fever lives stop at the base count (1 until the gacha raises it).
            fever.LifeCount = 0;
            fever.LifeTime = 4 * HalfHour;
            Assert.Equal(fever.FeverBaseLifeCount, fever.LifeCount);
            Assert.Equal(0L, fever.LifeTime);
        }

        [Fact]
        public void TextKeysJoinWithLineBreaksAndNumberedPlaceholders()
        {
            string text = BaseManagerBehaviour<LoadManager>.Instance.OnLocalizeText("Complete", "{}", "\n", "{}", "!");
            Assert.Equal("Complete{0}\n{1}!", text);
        }

        [Fact]
        public void ACoinCountStartsFromTheSavedCoinsOnceTheCountBeforeHasEnded()
        {
            // The title's switch opens HOME's parent, whose header text counts.
            for (int i = 0; i < 30 && !(GameManager.Instance.CurrentGameEvent == GameEvent.TITLE && HomeUIController.Instance.gameObject.activeInHierarchy); i++)
                m_Scene.Run(1);
            GameManager game = GameManager.Instance;
            game.CurrentCoin = 100;
            HomeUIController.Instance.AddHomeUICoinValueText(10, 0.1f);
            m_Scene.Run(0.5);
            Assert.Equal(110, game.CurrentCoin);

            // A mini-game win adds its coins to the saved ones directly, as before the ending.
            game.CurrentCoin += 50;
            HomeUIController.Instance.AddHomeUICoinValueText(10, 0.1f);
            m_Scene.Run(0.5);
            Assert.Equal(170, game.CurrentCoin);
        }

        [Fact]
        public void ASwitchThatNeverCompletesEndsInTheScriptErrorDialogWhoseButtonGoesToTheTitle()
        {
            // The start-up reaches the title in about 6 s, later on a loaded machine.
            for (int i = 0; i < 30 && GameManager.Instance.CurrentGameEvent != GameEvent.TITLE; i++)
                m_Scene.Run(1);
            Assert.Equal(GameEvent.TITLE, GameManager.Instance.CurrentGameEvent);

            // No screen opens for RANKING, so nothing marks this switch complete.
            GameManager.Instance.OnSwitchEvent(GameEvent.RANKING, UIManager.SwitchAnimationType.FADE);
            m_Scene.Run(7);
            Assert.Equal(GameEvent.DIALOG_SCRIPT_ERROR, GameManager.Instance.CurrentGameEvent);

            new Host.Commands().Run("tap YesButton");
            m_Scene.Run(4);
            Assert.Equal(GameEvent.TITLE, GameManager.Instance.CurrentGameEvent);
        }
    }
}
