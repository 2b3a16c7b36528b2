using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>J12 the gacha, from the store's ex-item list, through the host.</summary>
    public class GachaTests
    {
        [Fact]
        public void TwoDrawsCost140Then1000AndApplyTheirItemsUntilSoldOut()
        {
            // Two of the four items owned, so the two draws take the fever-lives and the XP item.
            var saved = new Dictionary<string, string>(HostRun.TutorialDone) { { "skcc", "1200" }, { "exItem1skis", "True" }, { "exItem2skis", "True" } };
            const string draw = "tap StoreUIController.OnClickGacha\nwait 1\nscreen\nwait 10\ntap ScreenTapButton\nwait 3\nscreen\n";
            string commands = "wait 8\ntap ScreenTapButton\nwait 6\ntap HomeUIController.OnClickStore\nwait 3\n"
                + "tap StoreUIController.OnClickExItem\nwait 2\nscreen\n" + draw + draw + "quit\n";

            HostRun run = HostRun.Start(commands, saved);
            List<string> screens = run.Screens;

            Assert.Contains("GachaButton/Price: 140", screens[0]);
            Assert.Contains("event GACHA", screens[1]);
            Assert.Contains("event STORE_EX_ITEM", screens[2]);
            Assert.Contains("CoinValueText: 1060", screens[2]);
            Assert.Contains("GachaButton/Price: 1000", screens[2]);
            Assert.Contains("event GACHA", screens[3]);
            Assert.Contains("GachaArea/Status: Sold out", screens[4]);
            Assert.Equal(60, run.Int("skcc"));
            Assert.Equal("True", run.Saved["skge"]);
            // Their effects: fever lives 1 + 1, XP ratio 100 + 50 %.
            Assert.Equal(2, run.Int("skfblc"));
            Assert.Equal(150, run.Int("skcxur"));
        }
    }
}
