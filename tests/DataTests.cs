using System;
using System.IO;
using Solleren;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's data classes reading the shipped data through JsonNode, with the saved values in
    /// a fresh data folder.
    /// </summary>
    public class DataTests
    {
        static DataTests()
        {
            string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
        }

        static JsonNode Load(string name) =>
            JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Json", "Unknown", name + ".json")));

        [Fact]
        public void FreeItemsAreOwnedAtLoadAndPricedOnesAreNot()
        {
            foreach (JsonNode node in Load("MiniGames"))
            {
                var miniGame = new MiniGameClass(node);
                Assert.Equal(miniGame.Price == 0, miniGame.IsHave);
                Assert.Equal(miniGame.Price == 0, PlayerPrefs.GetBool(miniGame.Key));
            }
            foreach (JsonNode node in Load("Enemies"))
            {
                var enemy = new EnemyClass(node);
                Assert.Equal(enemy.Price == 0, enemy.IsHave);
            }
        }

        [Fact]
        public void OpenLimitationsNameMiniGamesThatExist()
        {
            JsonNode miniGames = Load("MiniGames");
            foreach (string file in new[] { "MiniGames", "Enemies", "EnemyBuilders" })
            {
                foreach (JsonNode node in Load(file))
                {
                    var limitation = new OpenLimitaionClass(node["openLimitation"]);
                    bool known = limitation.MiniGameKey == "none";
                    foreach (JsonNode miniGame in miniGames)
                        known |= miniGame["key"].Get<string>() == limitation.MiniGameKey;
                    Assert.True(known, file + ": " + limitation.MiniGameKey);
                }
            }
        }
    }
}
