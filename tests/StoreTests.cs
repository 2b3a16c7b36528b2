using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>J11 the store, from HOME's store button, through the host.</summary>
    public class StoreTests
    {
        [Fact]
        public void CoinsBuyAMiniGameAnEnemyAndAnEnemyCountTheRestIsRefusedAndPurchasesAreSaved()
        {
            // 650 coins, the first mini-game cleared once (which unlocks the third enemy) and an
            // ex item owned.
            var saved = new Dictionary<string, string>(HostRun.TutorialDone) { { "skcc", "650" }, { "miniGame1cc", "1" }, { "exItem1skis", "True" } };
            string commands = "wait 8\ntap ScreenTapButton\nwait 6\ntap HomeUIController.OnClickStore\nwait 3\nscreen\n"
                + "tap StoreUIController.OnClickMiniGame\nwait 2\ntap BuyButton 2\nwait 1\ntap CommonUIController.OnClickBack\nwait 2\n"
                + "tap StoreUIController.OnClickEnemy\nwait 2\ntap BuyButton 2\nwait 1\ntap BuyButton 3\nwait 0.3\nscreen\ntap CommonUIController.OnClickBack\nwait 2\n"
                + "tap StoreUIController.OnClickEnemyCount\nwait 2\ntap BuyButton 2\nwait 1\ntap CommonUIController.OnClickBack\nwait 2\n"
                + "tap StoreUIController.OnClickExItem\nwait 2\nscreen\nquit\n";

            HostRun run = HostRun.Start(commands, saved);
            List<string> screens = run.Screens;

            Assert.Contains("event STORE", screens[0]);
            foreach (string list in new[] { "MiniGameButton", "EnemyButton", "EnemyCountButton", "ExItemButton" })
                Assert.Contains("button " + list, screens[0]);
            // The second enemy (100) is bought; the third (500) is refused with a shake.
            Assert.Contains("event STORE_ENEMY", screens[1]);
            Assert.Contains("Content/Name: Bat", screens[1]);
            Assert.Contains("CoinValueText: 350", screens[1]);
            Assert.Contains("SE UNCLICK", screens[1]);
            // The owned ex item is listed under the gacha.
            Assert.Contains("event STORE_EX_ITEM", screens[2]);
            Assert.Contains("Content/Name: Lucky Charm", screens[2]);
            foreach (string item in new[] { "miniGame2", "enemy2skis", "enemyBuilder2" })
                Assert.Equal("True", run.Saved[item]);
            Assert.False(run.Saved.ContainsKey("enemy3skis"));
            Assert.Equal(50, run.Int("skcc"));
        }
    }
}
