/*
 * Checks the game data the managers loaded, within one shared scene: items priced at zero start
 * owned, every open limitation is either "none" or names a loaded mini-game, and decimal fields
 * parse the same under any culture. The GameScene collection keeps these tests from running in
 * parallel with others of that collection.
 */
using System.Globalization;
using Solleren;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's data classes as the managers loaded them from the shipped data through JsonNode,
    /// in the in-process scene (a fresh save with only the tutorial done).
    /// </summary>
    [Collection("GameScene")]
    public class DataTests
    {
        [Fact]
        public void FreeItemsAreOwnedAtLoadAndPricedOnesAreNot()
        {
            foreach (MiniGameClass miniGame in MiniGameManager.MiniGames.Values)
            {
                Assert.Equal(miniGame.Price == 0, miniGame.IsHave);
                // Ownership must also be saved under the item's key, not only set in memory.
                Assert.Equal(miniGame.Price == 0, PlayerPrefs.GetBool(miniGame.Key));
            }
            foreach (EnemyClass enemy in EnemyManager.Enemies.Values)
                Assert.Equal(enemy.Price == 0, enemy.IsHave);
        }

        [Fact]
        public void OpenLimitationsNameMiniGamesThatExist()
        {
            foreach (MiniGameClass miniGame in MiniGameManager.MiniGames.Values)
                Assert.True(Known(miniGame.Openlimitation), miniGame.Key);
            foreach (EnemyClass enemy in EnemyManager.Enemies.Values)
                Assert.True(Known(enemy.Openlimitation), enemy.Key);
            foreach (EnemyBuilderClass builder in EnemyManager.EnemyBuilders.Values)
                Assert.True(Known(builder.Openlimitation), builder.Key);
        }

        [Fact]
        public void DecimalsReadTheSameWhereTheDeviceWritesACommaForThem()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE the period is a group separator, so a culture-dependent parse of "2.5"
            // would give 25 rather than 2.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var builder = new EnemyBuilderClass(JsonNode.Parse("{\"key\": \"enemyBuilderTest\", \"count\": \"10\", \"initSpeed\": \"2.5\", \"price\": \"100\", " +
                    "\"openLimitation\": {\"miniGameKey\": \"none\", \"clearCount\": \"0\"}, \"fileName\": \"enemyBuilder1\"}"));
                Assert.Equal(2.5f, builder.InitSpeed);
            }
            finally
            {
                // Restoring the culture keeps the change from leaking into other tests in the
                // process.
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// "none" means the item has no unlock condition; any other key must match a loaded
        /// mini-game.
        /// </summary>
        static bool Known(OpenLimitaionClass limitation) =>
            limitation.MiniGameKey == "none" || MiniGameManager.MiniGames.ContainsKey(limitation.MiniGameKey);
    }
}
