using System.Linq;
using System.Text;
using Xunit;

namespace Game.Tests
{
    /// <summary>J3 the tutorial, from a first launch to HOME, through the host.</summary>
    public class TutorialTests
    {
        static string Repeat(string commands, int times) => string.Concat(Enumerable.Repeat(commands, times));

        [Fact]
        public void TheTutorialRunsFromTheTalkToHomeAndSavesEachStep()
        {
            var commands = new StringBuilder("wait 7\n");
            commands.Append(Repeat("tap TalkUIController.OnClickNext\nwait 3\n", 5));
            // The title's start tap, then the enemies-tap step: kill enemies until the evolve.
            commands.Append("wait 2\ntap ScreenTapButton\nwait 8\nscreen\n");
            commands.Append(Repeat("touch enemy1\nwait 0.4\n", 12));
            commands.Append("wait 10\nscreen\n");
            // The new character's card and its talk, then the store step.
            commands.Append("tap ScreenTapButton\nwait 5\ntap CommonUIController.OnClickBack\nwait 5\n");
            commands.Append(Repeat("tap TalkUIController.OnClickNext\nwait 3\n", 6));
            commands.Append("wait 3\ntap HomeUIController.OnClickStore\nwait 6\nscreen\n");
            commands.Append("tap StoreUIController.OnClickEnemy\nwait 3\ntap BuyButton 2\nwait 3\n");
            commands.Append("tap CommonUIController.OnClickBack\nwait 3\ntap CommonUIController.OnClickBack\nwait 4\nscreen\nquit\n");

            HostRun run = HostRun.Start(commands.ToString());
            var screens = run.Screens;

            Assert.Contains("event TUTORIAL_ENEMIES_TAP", screens[0]);
            Assert.Contains("event PLAYER_EVOLVE", screens[1]);
            Assert.Contains("ScreenTapText: New Character!!", screens[1]);
            Assert.Contains("event STORE", screens[2]);
            Assert.Contains("event HOME", screens[3]);
            Assert.Contains("[Analytics] Tutorial_Store", run.Output);
            foreach (string flag in new[] { "sktte", "skteke", "sktlue", "sktse", "player2skpih", "enemy2skis" })
                Assert.Equal("True", run.Saved[flag]);
            // The store step's 100 coins bought the second enemy.
            Assert.Equal(0, run.Int("skcc"));
        }
    }
}
