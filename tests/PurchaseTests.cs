using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>J13 purchase, from HOME's coin button, through the host.</summary>
    public class PurchaseTests
    {
        [Fact]
        public void PacksAreListedABuyStaysUnpaidAndTheGameMasterGivesCoinsOnce()
        {
            var saved = new Dictionary<string, string>(HostRun.TutorialDone) { { "skcc", "50" } };
            string commands = "wait 8\ntap ScreenTapButton\nwait 6\ntap HomeUIController.OnClickPurchase\nwait 3\nscreen\n"
                + "tap BuyButton 1\nwait 1.5\nscreen\ntap PurchaseUIController.OnClickGM\nwait 1.5\n"
                + "tap CommonUIController.OnClickBack\nwait 3\ntap HomeUIController.OnClickPurchase\nwait 3\nscreen\nquit\n";

            HostRun run = HostRun.Start(commands, saved);
            List<string> screens = run.Screens;

            // The packs of Purchases.json, the one-time pack first, and the game master to tap.
            Assert.Contains("event PURCHASE", screens[0]);
            Assert.Contains("Coins: 1000 Coins", screens[0]);
            Assert.Contains("Fever: (+Fever 1 time(s))", screens[0]);
            Assert.Contains("Price: $0.99", screens[0]);
            Assert.Contains("Coins: 1500 Coins", screens[0]);
            Assert.Contains("button GMButton", screens[0]);
            // Buying answers unpaid: no coins, no fever, the one-time pack still on sale.
            Assert.Contains("[Soomla] purchase cancelled (unpaid): coin_pack_beginner", run.Output);
            Assert.Contains("CoinValueText: 50", screens[1]);
            Assert.False(run.Saved.ContainsKey("coin_pack_beginner"));
            Assert.Equal(0, run.Int("skflc"));
            // The game master's 200 coins, once: gone on the next visit.
            Assert.Contains("Coins: 1000 Coins", screens[2]);
            Assert.DoesNotContain("GMButton", screens[2]);
            Assert.Equal("True", run.Saved["skachc"]);
            Assert.Equal(250, run.Int("skcc"));
        }
    }
}
