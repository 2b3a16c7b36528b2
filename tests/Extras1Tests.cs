using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The way to HOME that the tests of J14 to J18 start from.</summary>
    static class Extras1
    {
        /// <summary>From the title to HOME, then the Other buttons opened.</summary>
        public const string HomeOthersOpen = "wait 7.5\ntap ScreenTapButton\nwait 6\ntap HomeUIController.OnClickOther\nwait 1\n";
    }

    /// <summary>J14 books: the owned characters' pages and the loss list.</summary>
    public class BooksTests
    {
        [Fact]
        public void TheBooksPageThroughOwnedCharactersAndTellTheLosses()
        {
            // The XP passed the second form's range at once, so the first and third forms are owned.
            var saved = HostRun.After("skcx", "600", "miniGame2", "True", "enemy1skis", "True", "enemy1skibw", "True");
            HostRun run = HostRun.Start(Extras1.HomeOthersOpen + "tap HomeUIController.OnClickBooks\nwait 4\nscreen\n" +
                "tap BooksUIController.OnClicknChracterScrollNext\nwait 3\nscreen\n" +
                // The loss list: the second mini-game, then the first enemy (after the four mini-games).
                "tap BooksUIController.OnClickSwitchEvent\nwait 2\ntap BaseNode(Clone) 2\nwait 3\nscreen\n" +
                "tap BaseNode(Clone) 5\nwait 3\nscreen\ntap CommonUIController.OnClickBack\nwait 4\nscreen\nquit\n", saved);
            List<string> screens = run.Screens;

            Assert.Contains("event BOOKS_CHARACTER", screens[0]);
            Assert.Contains("DescriptionText: Form 1.", screens[0]);
            Assert.Contains("DescriptionText: Form 3.", screens[1]);
            Assert.Contains("event BOOKS_LOSE", screens[2]);
            Assert.Contains("LoseReasonText: Lost to: a spinning tail", screens[2]);
            Assert.Contains("LoseDescriptionText: A proud", screens[2]);
            Assert.Contains("LoseReasonText: Lost in battle to: a sticky hug", screens[3]);
            Assert.Contains("LoseDescriptionText: A soft blob", screens[3]);
            Assert.Contains("event HOME", screens[4]);
        }
    }

    /// <summary>J15 camera and share: a share adds a fever life once a day; a failed share frees the buttons.</summary>
    public class CameraShareTests
    {
        const string ShareTwiceFromCamera = Extras1.HomeOthersOpen + "tap HomeUIController.OnClickCamera\nwait 4\nscreen\n" +
            "tap CameraUIController.OnClickTwitter\nwait 3\nscreen\ntap CameraUIController.OnClickFaceBook\nwait 2\nquit\n";

        [Fact]
        public void ATwitterShareSendsTheScreenshotAndAddsTheDaysFeverLife()
        {
            HostRun run = HostRun.Start(ShareTwiceFromCamera, HostRun.After());
            List<string> screens = run.Screens;

            Assert.Contains("event CAMERA", screens[0]);
            Assert.Contains("DrowText: Share a picture today", screens[0]);
            Assert.Contains("[Share] TWITTER message=Playing now! http://sharelink.example/b/r image=", run.Output);
            Assert.True(File.Exists(Path.Combine(run.DataPath, "share", "image.png")));
            Assert.Contains("DrowText: Thanks for sharing!", screens[1]);
            Assert.Equal(1, run.Int("skflc"));
            Assert.True(run.Int("skccsd") > 0);
            // The second share of the day is refused.
            Assert.DoesNotContain("[Share] FACEBOOK", run.Output);
        }

        [Fact]
        public void AFailedShareGivesNoLifeAndTheNextTapSharesAgain()
        {
            // A file in the share folder's place makes the share plugin answer a failure.
            string data = Path.Combine(Path.GetTempPath(), "game-host-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "share"), "");
            File.WriteAllLines(Path.Combine(data, "PlayerPrefs.txt"), HostRun.After().Select(p => p.Key + "=" + p.Value));
            HostRun run = HostRun.Start(ShareTwiceFromCamera, settings: new Dictionary<string, string> { { "GAME_DATA_PATH", data } });

            Assert.Contains("[Share] TWITTER failed", run.Output);
            Assert.Contains("[Share] FACEBOOK failed", run.Output);
            Assert.DoesNotContain("skflc=1", File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")));
        }
    }

    /// <summary>J16 share from the results footer: the new character's card shared to Twitter, then LINE.</summary>
    public class FooterShareTests
    {
        [Fact]
        public void TheFooterSharesToTwitterAndLineAndComesBack()
        {
            // One enemy's XP short of the second character.
            var saved = HostRun.After("skcx", "95", "skcec", "3", "enemy1skis", "True");
            string touches = string.Concat(Enumerable.Repeat("touch enemy1\nwait 0.4\n", 3));
            HostRun run = HostRun.Start("wait 7.5\ntap ScreenTapButton\nwait 8\n" + touches + "wait 10\ntap ScreenTapButton\nwait 5\n" +
                "tap CommonUIController.OnClickTwitter\nwait 3\nscreen\ntap CommonUIController.OnClickLINE\nwait 3\nscreen\nquit\n", saved);
            List<string> screens = run.Screens;

            Assert.Contains("[Share] TWITTER message=Playing now!", run.Output);
            Assert.Contains("[Share] LINE message=Playing now! http://sharelink.example/b/r image=(none)", run.Output);
            foreach (string screen in screens)
            {
                Assert.Contains("event NEW_CHARACTER", screen);
                Assert.Contains("button FooterTwitterButton", screen);
            }
        }
    }

    /// <summary>J17 ranking: the local user signs in, the XP is reported and the board shown.</summary>
    public class RankingTests
    {
        [Fact]
        public void RankingSignsInReportsTheXpAndShowsTheBoardEachTap()
        {
            HostRun run = HostRun.Start(Extras1.HomeOthersOpen + "tap HomeUIController.OnClickRanking\nwait 1\ntap HomeUIController.OnClickRanking\nwait 1\nquit\n", HostRun.After("skcx", "42"));

            Assert.Single(Regex.Matches(run.Output, @"\[Leaderboard\] local user signed in"));
            Assert.Equal(2, Regex.Matches(run.Output, @"\[Leaderboard\] YOUR_LEADERBOARD_ID: 42").Count);
            Assert.Equal("True", run.Saved["skiulb"]);
        }
    }

    /// <summary>J18 setting: sound off saved and applied; app review and Twitter open their addresses.</summary>
    public class SettingTests
    {
        [Fact]
        public void SettingMutesTheSoundAndOpensTheReviewAndTwitterPages()
        {
            HostRun run = HostRun.Start(Extras1.HomeOthersOpen + "tap HomeUIController.OnClickSetting\nwait 4\nscreen\n" +
                "tap SettingUIController.OnClickSound\nwait 1\nscreen\ntap SettingUIController.OnClickAppReview\nwait 1\n" +
                "tap SettingUIController.OnClickTwitter\nwait 1\nquit\n", HostRun.After());
            List<string> screens = run.Screens;

            Assert.Contains("SoundButtonText: BGM/SE : OFF", screens[0]);
            Assert.Contains("audio MusicAS: Music SETTING\n", screens[0].Replace("\r", ""));
            Assert.Contains("SoundButtonText: BGM/SE : ON", screens[1]);
            Assert.Contains("audio MusicAS: Music SETTING (muted)", screens[1]);
            Assert.Equal("True", run.Saved["sksm"]);
            Assert.Contains("[OpenURL] market://details?id=com.example.game", run.Output);
            Assert.Contains("[OpenURL] twitter://user?screen_name=example_account", run.Output);
        }
    }
}
