using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests
{
    /// <summary>J19 the game master's dialogs, through the host.</summary>
    public class DialogTests
    {
        [Fact]
        public void AReviewAfterANewCharacterOpensTheStoreThenTheCoinGiftAddsCoins()
        {
            // XP one short of player2's limit: the next enemy evolves it into player3, new.
            var saved = new Dictionary<string, string>(HostRun.TutorialDone)
            {
                { "player2skpih", "True" }, { "player2skpif", "False" }, { "skcx", "499" }, { "skcec", "3" },
            };
            HostRun run = HostRun.Start(
                "wait 8\ntap ScreenTapButton\nwait 6\ntouch enemy1\nwait 0.4\ntouch enemy1\nwait 8.5\ntap ScreenTapButton\n" +
                "wait 4\ntap CommonUIController.OnClickBack\nwait 5\ntap TalkUIController.OnClickNext\nwait 5\ntap TalkUIController.OnClickNext\n" +
                "wait 8\nscreen\ntap YesButton\nwait 12\nscreen\nquit\n", saved,
                // Seeded, so that no touch rolls the rare battle.
                new Dictionary<string, string> { { "GAME_RANDOM_SEED", "1" } });
            List<string> screens = run.Screens;

            Assert.Contains("event DIALOG_APP_REVIEW", screens[0]);
            Assert.Contains("DialogUIParent/DrowText: Enjoying the game? Please leave a review!", screens[0]);
            Assert.Contains("button NoButton", screens[0]);
            Assert.Contains("[OpenURL] market://details?id=com.example.wordgame", run.Output);
            Assert.Equal("True", run.Saved["skare"]);
            // Back on HOME the game master gives player3's evolve coins.
            Assert.Contains("event HOME", screens[1]);
            Assert.Contains("CoinValueText: 200", screens[1]);
            Assert.Equal(200, run.Int("skcc"));
        }
    }

    /// <summary>J20 the Android back key on HOME, through the host.</summary>
    public class BackKeyTests
    {
        [Fact]
        public void TheBackKeyAsksNoStaysYesSavesAndQuits()
        {
            HostRun run = HostRun.Start(
                "wait 8\ntap ScreenTapButton\nwait 6\nkey escape\nwait 0.5\nanswer no\nwait 1\nscreen\n" +
                "key escape\nwait 0.5\nanswer yes\nwait 3\nscreen\nquit\n", HostRun.TutorialDone);

            Assert.Contains("[Dialog] Quit the game? [Yes / No]", run.Output);
            // "no" stays on HOME; "yes" quits before the last screen command is read.
            Assert.Single(run.Screens);
            Assert.Contains("event HOME", run.Screens[0]);
            Assert.True(run.Saved.ContainsKey("skqt"));
        }
    }

    /// <summary>J21 pause and resume, through the host.</summary>
    public class PauseTests
    {
        [Fact]
        public void TheTimeAwayAddsEnemiesAndRefillsALife()
        {
            // 28 s short of the next mini-game life: more than the run's awake time, less than
            // the awake time and the 20 s paused.
            var saved = new Dictionary<string, string>(HostRun.TutorialDone) { { "skmglc", "1" }, { "skmglt", "17720000000" } };
            HostRun run = HostRun.Start("wait 8\ntap ScreenTapButton\nwait 8\npause\nwait 20\nresume\nwait 1.5\nquit\n", saved);

            Assert.Equal(2, run.Int("skmglc"));
            // One enemy a 5 s of builder 1 for the 20 s away (counted from the quit time saved at
            // the pause), beside the few that came before it.
            Assert.InRange(run.Int("skcec"), 4, 6);
        }

        [Fact]
        public void AClockJumpWhilePausedReconnectsInsteadOfCrediting()
        {
            // Debian's libfaketime moves the host's device clock (DateTime.Now) from a file,
            // leaving its real-time counter alone; .ci/run installs it.
            string library = Directory.GetDirectories("/usr/lib").Select(d => Path.Combine(d, "faketime", "libfaketimeMT.so.1")).First(File.Exists);
            string clock = Path.GetTempFileName();
            File.WriteAllText(clock, "+0");
            var settings = new Dictionary<string, string>
            {
                { "LD_PRELOAD", library }, { "FAKETIME_TIMESTAMP_FILE", clock }, { "FAKETIME_NO_CACHE", "1" }, { "FAKETIME_DONT_FAKE_MONOTONIC", "1" },
            };
            // The clock jumps an hour ahead while the game is paused (from 14 s to 20 s).
            Task jump = Task.Delay(17000).ContinueWith(_ => File.WriteAllText(clock, "+1h"));
            HostRun run = HostRun.Start("wait 8\ntap ScreenTapButton\nwait 6\npause\nwait 6\nresume\nwait 0.5\nscreen\nwait 6\nscreen\nquit\n",
                HostRun.After("skcec", "3"), settings);
            jump.Wait();
            List<string> screens = run.Screens;

            Assert.Contains("event CONNECTING", screens[0]);
            Assert.Contains("event HOME", screens[1]);
            Assert.Equal(2, Regex.Matches(run.Output, @"\[TimeServer\] GET /actualtime").Count);
        }
    }

    /// <summary>J22 music and effects per screen, and the saved mute, through the host.</summary>
    public class SoundTests
    {
        [Fact]
        public void EachScreenPlaysItsMusicAndEffectsUntilMuted()
        {
            var saved = new Dictionary<string, string>(HostRun.TutorialDone)
            {
                { "player2skpih", "True" }, { "player2skpif", "False" }, { "player3skpih", "True" }, { "player3skpif", "False" },
                { "skcx", "499" }, { "skcec", "3" },
            };
            HostRun run = HostRun.Start(
                "wait 8\nscreen\ntap ScreenTapButton\nscreen\nwait 6\ntouch enemy1\nwait 0.4\ntouch enemy1\nwait 3\nscreen\n" +
                "wait 5.5\ntap ScreenTapButton\nwait 4\nscreen\ntap HomeUIController.OnClickOther\nwait 1\ntap HomeUIController.OnClickSetting\nscreen\n" +
                "wait 3\nscreen\ntap SettingUIController.OnClickSound\nwait 1\ntap CommonUIController.OnClickBack\nwait 4\nscreen\nquit\n", saved);
            List<string> screens = run.Screens;

            Assert.Contains("audio MusicAS: Music TITLE", screens[0]);
            Assert.Contains("audio SEAS: SE TITLE_TAP", screens[1]);
            Assert.Contains("audio MusicAS: Music EVOLUTION", screens[2]);
            // The evolve's return to HOME restarts the enemies as it asks for the HOME music.
            Assert.Contains("event HOME", screens[3]);
            Assert.Contains("audio MusicAS: Music HOME", screens[3]);
            Assert.Contains("SE BUTTON", screens[4]);
            Assert.Contains("audio MusicAS: Music SETTING", screens[5]);
            // Muted: HOME's music is not started and the back button's effect does not play.
            Assert.Contains("event HOME", screens[6]);
            Assert.Contains("audio MusicAS: Music SETTING (muted)", screens[6]);
            Assert.DoesNotContain("audio SEAS", screens[6]);
            Assert.Equal("True", run.Saved["sksm"]);
        }
    }

    /// <summary>J23 the home banner, the interstitial and analytics, through the host.</summary>
    public class AdsTests
    {
        [Fact]
        public void TheBannerFollowsHomeAndEveryThirdReturnShowsAnInterstitial()
        {
            var saved = new Dictionary<string, string>(HostRun.TutorialDone) { { "skcc", "500" } };
            HostRun run = HostRun.Start(
                "wait 8\ntap ScreenTapButton\nwait 6\ntap HomeUIController.OnClickOther\nwait 1\ntap HomeUIController.OnClickBooks\nwait 3\n" +
                "tap CommonUIController.OnClickBack\nwait 4\ntap HomeUIController.OnClickOther\nwait 1\ntap HomeUIController.OnClickCamera\nwait 3\n" +
                "tap CommonUIController.OnClickBack\nwait 4\ntap HomeUIController.OnClickStore\nwait 3\ntap StoreUIController.OnClickEnemy\nwait 3\n" +
                "tap BuyButton 2\nwait 3\ntap CommonUIController.OnClickBack\nwait 3\ntap CommonUIController.OnClickBack\nwait 4\nscreen\nquit\n", saved);
            string[] ads = run.Output.Split('\n').Where(l => l.StartsWith("[Nend] banner") || l.StartsWith("[AdMob] interstitial shown") || l.StartsWith("[Analytics] StoreItem")).Select(l => l.Trim()).ToArray();

            Assert.Equal(new[]
            {
                "[Nend] banner shown", "[Nend] banner hidden", "[Nend] banner shown", "[Nend] banner hidden", "[Nend] banner shown", "[Nend] banner hidden",
                "[Analytics] StoreItemUnLock_enemy2 value=enemy2", "[AdMob] interstitial shown", "[Nend] banner shown",
            }, ads);
            Assert.Contains("event HOME", run.Screens.Last());
        }
    }
}
