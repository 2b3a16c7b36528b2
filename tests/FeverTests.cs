using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>J10 the fever, from HOME's fever button, through the host.</summary>
    public class FeverTests
    {
        [Fact]
        public void AVideoGivesALifeTheFeverSpawnsFastThenEndsAndTheDialogCountsDown()
        {
            // No fever life and a fever of 5 s instead of 20.
            var saved = new Dictionary<string, string>(HostRun.TutorialDone) { { "skflc", "0" }, { "skfat", "5" } };
            string commands = "wait 8\ntap ScreenTapButton\nwait 6\n"
                + "tap HomeUIController.OnClickFever\nwait 3\nscreen\ntap YesButton\nwait 3\nscreen\n"
                + "tap HomeUIController.OnClickFever\nwait 1\nscreen\nwait 2\nscreen\nwait 6\n"
                + "tap HomeUIController.OnClickFever\nwait 3\nscreen\ntap YesButton\nwait 3\nscreen\nquit\n";

            HostRun run = HostRun.Start(commands, saved);
            List<string> screens = run.Screens;

            // Without a life the dialog offers the video; watching it gives one.
            Assert.Contains("event DIALOG_FEVER_PREPARE", screens[0]);
            Assert.Contains("YesText: Watch", screens[0]);
            Assert.Contains("[AdMob] rewarded video shown", run.Output);
            Assert.Contains("[Analytics] MovieAd_Fever", run.Output);
            Assert.Contains("event HOME", screens[1]);
            Assert.Contains("FeverBatchImage/Count: 1", screens[1]);
            // The life starts the fever; its enemies come far past the builder's cap of 10.
            Assert.Contains("event FEVER", screens[2]);
            Assert.Contains("audio MusicAS: Music FEVER", screens[3]);
            Assert.True(run.Int("skcec") > 10, run.Output);
            // Once it has ended the button opens the dialog again, now counting down (a video
            // was just watched), and its button goes home.
            Assert.Contains("event DIALOG_FEVER_PREPARE", screens[4]);
            Assert.Contains("DrowText: Next life in 29:", screens[4]);
            Assert.Contains("event HOME", screens[5]);
            Assert.Equal(0, run.Int("skflc"));
        }
    }
}
