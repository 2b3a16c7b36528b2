using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>J7 the enemy battle, from an enemy tap on HOME to the loss and back, through the host.</summary>
    public class EnemyBattleTests
    {
        [Fact]
        public void ALostBattleTalksShowsTheXpRatioAndReturnsHomeWithACoinPresent()
        {
            // Seed 114: the first tap on the one enemy rolls under 0.24 (the battle), and the
            // battle's roll of 78 beats 75 and the two taps (a loss).
            var seed = new Dictionary<string, string> { { "GAME_RANDOM_SEED", "114" } };
            Dictionary<string, string> saved = HostRun.After("skcec", "1", "player2skpih", "True", "player2skpif", "False", "skcx", "250");
            string commands = "wait 8\ntap ScreenTapButton\nwait 6\ntouch enemy1\nwait 3\nscreen\n"
                + "tap ScreenTapButton\ntap ScreenTapButton\nwait 8\nscreen\ntap ScreenTapButton\nwait 4\nscreen\n"
                + string.Concat(Enumerable.Repeat("tap TalkUIController.OnClickNext\nwait 2\n", 4))
                + "wait 3\nscreen\ntap ScreenTapButton\nwait 5\nscreen\nwait 5\nscreen\ntouch enemy1\nwait 0.3\ntouch enemy1\nwait 3\nscreen\nquit\n";

            HostRun run = HostRun.Start(commands, saved, seed);
            List<string> screens = run.Screens;

            Assert.Contains("event ENEMY_BATTLE", screens[0]);
            Assert.Contains("ScreenTapText: Tap fast!", screens[0]);
            Assert.Contains("event ENEMY_BATTLE_LOSE", screens[1]);
            Assert.Contains("ScreenTapText: Game over", screens[1]);
            Assert.Contains("event ENEMY_BATTLE_LOSE_TALK", screens[2]);
            Assert.Contains("TakerNameText: Blob", screens[2]);
            Assert.Contains("event ENEMY_BATTLE_LOSE_RESULT", screens[3]);
            Assert.Contains("DescriptionText: You lost, but you grew stronger.\\nXP gain 100% -> 120%", screens[3]);
            // The lose coins of the player that lost (player2), banked at the loss, come back as
            // the game master's present, over the header of the player reborn at 0 XP.
            Assert.Contains("event DIALOG_COIN_PRESENT", screens[4]);
            Assert.Contains("DrowText: Don't give up! Here are 20 coins.", screens[4]);
            Assert.Contains("LevelText: Lv 0", screens[4]);
            Assert.Contains("LevelLimitText:  / 10\\n", screens[4]);
            Assert.Contains("XpLimitText:   /  10 XP", screens[4]);
            Assert.Contains("event HOME", screens[5]);
            // A kill then levels the reborn player as a new one.
            Assert.Contains("LevelText: Lv 1", screens[6]);
            Assert.Contains("XpLimitText:   /  20 XP", screens[6]);
            Assert.Equal(20, run.Int("skcc"));
            Assert.Equal(12, run.Int("skcx"));
            Assert.Equal(120, run.Int("skcxur"));
            Assert.Equal("True", run.Saved["enemy1skibw"]);
        }
    }

    /// <summary>J8 the mini-game, from HOME with no lives left to a lost round and back, through the host.</summary>
    public class MiniGameTests
    {
        [Fact]
        public void AVideoGivesTheLifeForTheFirstRoundWhichIsLostWithTooFewTaps()
        {
            var saved = new Dictionary<string, string>(HostRun.TutorialDone)
            {
                { "skmglc", "0" }, { "skgi", "1" }, { "miniGame1", "True" }, { "miniGame2", "True" },
            };
            string commands = "wait 8\ntap ScreenTapButton\nwait 5.5\ntap HomeUIController.OnClickMiniGame\nwait 3.5\nscreen\n"
                + "tap TargetButton 1\nwait 1\ntap StartButton\nwait 2\nscreen\ntap StartButton\nwait 3\nscreen\n"
                + string.Concat(Enumerable.Repeat("tap TalkUIController.OnClickNext\nwait 2\n", 5))
                + "tap ScreenTapButton\nwait 1\nscreen\n"
                + string.Concat(Enumerable.Repeat("tap ScreenTapButton\nwait 0.5\n", 10))
                + "wait 9\nscreen\ntap CommonUIController.OnClickBack\nwait 4\nscreen\n"
                + "tap HomeUIController.OnClickMiniGame\nwait 3.5\nscreen\nquit\n";

            HostRun run = HostRun.Start(commands, saved);
            List<string> screens = run.Screens;

            Assert.Contains("event MINIGAME_PREPARE", screens[0]);
            Assert.Contains("StartButton/Label: Watch a video to play", screens[0]);
            Assert.Contains("LifeCountText: Plays left:0 time(s)", screens[0]);
            Assert.Contains("LifeTimeText: Next life in 29:", screens[0]);
            Assert.Contains("TargetDescriptionText: Rex", screens[0]);
            // The video's reward gives a life; the first opponent is picked from the list.
            Assert.Contains("StartButton/Label: START", screens[1]);
            Assert.Contains("LifeCountText: Plays left:1 time(s)", screens[1]);
            Assert.Contains("TargetDescriptionText: Pip", screens[1]);
            Assert.Contains("event MINIGAME_TALK", screens[2]);
            Assert.Contains("TakerNameText: Pip", screens[2]);
            Assert.Contains("event MINIGAME2", screens[3]);
            Assert.Contains("ScreenTapText: Tap!", screens[3]);
            // Ten taps are not the 21 a win needs.
            Assert.Contains("event MINIGAME_LOSE", screens[4]);
            Assert.Contains("LoseUIParent/DrowText: You lost... You tapped 10 times.", screens[4]);
            Assert.Contains("event HOME", screens[5]);
            Assert.Equal(0, run.Int("skmglc"));
            Assert.Equal(1, run.Int("miniGame1bc"));
            Assert.Equal(1, run.Int("miniGame1lc"));
            Assert.Equal(0, run.Int("skgi"));
            Assert.Equal(120, run.Int("skcxur"));
            // A second visit slides the screen in again, with its Start button.
            Assert.Contains("button StartButton", screens[6]);
        }
    }

    /// <summary>J9 the ending, from the first clear of the last mini-game, through the host.</summary>
    public class EndingTests
    {
        [Fact]
        public void TheFirstClearOfTheKingScrollsTheEndingIntoItsTalk()
        {
            // The King is won only at level 80 (player9 at 20000 XP), and then by a roll under
            // about 60. Seed 1 rolls 35.7, given that the 21 taps (the fewest that can win) land
            // in one frame, so that the draws of UnityEngine.Random come in the same order each run.
            var seed = new Dictionary<string, string> { { "GAME_RANDOM_SEED", "1" } };
            var saved = new Dictionary<string, string>(HostRun.TutorialDone)
            {
                { "skmglc", "1" }, { "skcx", "20000" }, { "skgi", "2" }, { "player9skpih", "True" }, { "player9skpif", "False" },
                { "miniGame9", "True" }, { "miniGame9bc", "1" },
            };
            string commands = "wait 8\ntap ScreenTapButton\nwait 5.5\ntap HomeUIController.OnClickMiniGame\nwait 3.5\n"
                + "tap StartButton\nwait 3.5\ntap ScreenTapButton\nwait 0.5\n"
                + string.Concat(Enumerable.Repeat("tap ScreenTapButton\n", 21))
                + "wait 13\nscreen\ntap CommonUIController.OnClickBack\nwait 4\nscreen\nwait 28\nscreen\n"
                + string.Concat(Enumerable.Repeat("tap TalkUIController.OnClickNext\nwait 1\n", 12)) + "wait 1\nscreen\nquit\n";

            HostRun run = HostRun.Start(commands, saved, seed);
            List<string> screens = run.Screens;

            Assert.Contains("event MINIGAME2_WIN", screens[0]);
            Assert.Contains("DrowText: You won! +1000 XP, +1000 coins (21 taps)", screens[0]);
            Assert.Contains("event ENDING_PROLOGUE", screens[1]);
            Assert.Contains("ScrollText: Thank you for playing!", screens[1]);
            Assert.Contains("event ENDING_TALK", screens[2]);
            Assert.Contains("TakerNameText: Game Master", screens[2]);
            Assert.Contains("[Analytics] GameClear_0", run.Output);
            // HOME afterwards shows the won coins, XP and grade.
            Assert.Contains("event HOME", screens[3]);
            Assert.Contains("CoinValueText: 1000", screens[3]);
            Assert.Contains("XpValueText: 21000", screens[3]);
            Assert.Contains("GradeText: Gold", screens[3]);
            Assert.Equal(1, run.Int("miniGame9cc"));
            Assert.Equal(1000, run.Int("skcc"));
            Assert.Equal(21000, run.Int("skcx"));
            Assert.Equal(3, run.Int("skgi"));
        }
    }
}
