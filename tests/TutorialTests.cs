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
            // A tap while a line still types is refused, so the talk is tapped more often than
            // it has lines.
            var commands = new StringBuilder("wait 7\n");
            commands.Append(Repeat("tap TalkUIController.OnClickNext\nwait 1\n", 15));
            // The title's start tap (once its prompt takes taps), then the enemies-tap step: kill
            // enemies until the evolve.
            commands.Append(Repeat("tap ScreenTapButton\nwait 1\n", 10));
            commands.Append("wait 6\nscreen\n");
            commands.Append(Repeat("touch enemy1\nwait 0.6\n", 14));
            commands.Append("wait 10\nscreen\n");
            // The new character's card and its talk, then the store step.
            commands.Append("tap ScreenTapButton\nwait 5\ntap CommonUIController.OnClickBack\nwait 5\n");
            commands.Append(Repeat("tap TalkUIController.OnClickNext\nwait 1\n", 18));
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
