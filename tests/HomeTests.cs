/*
 * Each test launches the host through HostRun with a command script and a saved state from
 * HostRun.After, then reads the screen blocks and saved values it left. Scripts mix waits in
 * seconds with taps, touches and screen dumps, so a screen's index in the asserts is the count of
 * earlier "screen" commands, and the waits decide which game event each dump lands on.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>J4 the title, J5 the home screen and J6 the evolve, through the host.</summary>
    public class HomeTests
    {
        [Fact]
        public void TheTitleShowsItsCarouselAndItsStartTapGoesHome()
        {
            // Eight one-second samples follow the first dump, so screens 0 to 8 cover the carousel
            // and screen 9 is the one after the start tap.
            string carousel = string.Concat(Enumerable.Repeat("wait 1\nscreen\n", 8));
            HostRun run = HostRun.Start("wait 8\nscreen\n" + carousel + "tap ScreenTapButton\nwait 5\nscreen\nquit\n", HostRun.After("miniGame9", "True"));
            List<string> screens = run.Screens;

            Assert.Contains("event TITLE", screens[0]);
            Assert.Contains("ScreenTapText: Start", screens[0]);
            Assert.Contains("TitleUIParent/EnemyGradeName: ", screens[0]);
            Assert.Contains("audio MusicAS: Music TITLE", screens[0]);
            // The carousel comes round to the last mini-game's creature, owned here.
            Assert.Contains(screens.Take(9), s => s.Contains("EnemyGradeName: Gold：The King"));
            Assert.Contains("event HOME", screens[9]);
            Assert.Contains("button StoreButton", screens[9]);
            Assert.Contains("audio MusicAS: Music HOME", screens[9]);
        }

        [Fact]
        public void TouchedEnemiesGiveXpOrCoinsAndRespawnUpToTheBuildersCap()
        {
            // With this seed the first enemies out of the builder include the gold one.
            var seed = new Dictionary<string, string> { { "GAME_RANDOM_SEED", "2" } };
            // The only dump comes 3 s after the second touch, and 9 s more run before quit, so the
            // saved values below are read after that later stretch while the shown counts are from
            // earlier.
            HostRun run = HostRun.Start(
                "wait 8\ntap ScreenTapButton\nwait 6\ntouch EnemyGold\nwait 0.5\ntouch enemy1\nwait 3\nscreen\nwait 9\nquit\n",
                HostRun.After("skcec", "10", "skmglc", "2", "skflc", "1"), seed);
            string home = run.Screens.Last();

            // These totals sum both touches; the saved skcc and skcx below repeat them.
            Assert.Contains("CoinValueText: 3", home);
            Assert.Contains("XpValueText: 10", home);
            Assert.Contains("MiniGameBatchImage/Count: 2", home);
            Assert.Contains("FeverBatchImage/Count: 1", home);
            Assert.Equal(3, run.Int("skcc"));
            Assert.Equal(10, run.Int("skcx"));
            // Two died, and the builder brought the field back to its cap of 10, no further.
            Assert.Equal(10, run.Int("skcec"));
        }

        [Fact]
        public void XpAtTheLimitEvolvesToANewCharacterAndTheGameMasterGivesCoins()
        {
            string talk = string.Concat(Enumerable.Repeat("tap TalkUIController.OnClickNext\nwait 3\n", 6));
            // skcx starts at 95, so the single touch of enemy1 leads into the evolve; the four
            // dumps then follow the evolve, the new character's card, and HOME after the back tap
            // and six talk steps.
            HostRun run = HostRun.Start(
                "wait 8\ntap ScreenTapButton\nwait 6\ntouch enemy1\nwait 4\nscreen\nwait 12\nscreen\ntap ScreenTapButton\nwait 6\nscreen\n" +
                "tap CommonUIController.OnClickBack\nwait 4\n" + talk + "wait 5\nscreen\nquit\n",
                HostRun.After("skcx", "95", "skcec", "3"));
            List<string> screens = run.Screens;

            Assert.Contains("event PLAYER_EVOLVE", screens[0]);
            Assert.Contains("ScreenTapText: New Character!!", screens[1]);
            Assert.Contains("event NEW_CHARACTER", screens[2]);
            Assert.Contains("DescriptionText: Form 2.", screens[2]);
            Assert.Contains("event HOME", screens[3]);
            Assert.Contains("CoinValueText: 100", screens[3]);
            Assert.Equal("True", run.Saved["player2skpih"]);
            Assert.Equal("False", run.Saved["player2skpif"]);
            // With no skcc in the starting state, the 100 shown on HOME and saved here come from
            // this run alone.
            Assert.Equal(100, run.Int("skcc"));
        }
    }
}
