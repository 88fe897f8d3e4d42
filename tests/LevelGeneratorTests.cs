/*
 * Checks LevelGenerator's output directly, with no scene: the time, rewards and enemy queue it
 * builds for a game type and difficulty. It also checks that enemy health stays continuous where
 * the formula changes, that KillAll size stops at a cap, and which modes share a layout.
 */
using System;
using System.Linq;
using Assets.Scripts.Gameplay;
using Xunit;

namespace Game.Tests
{
    public class LevelGeneratorTests
    {
        [Fact]
        public void SurviveLevelTimeRewardsAndQueue()
        {
            var level = new LevelGenerator(GameType.Survive, 6).GenerateLevel();

            Assert.Equal(GameType.Survive, level.GameType);
            // At difficulty 6, Survive lasts 127 s and pays 300 money and 450 experience.
            Assert.Equal(TimeSpan.FromSeconds(127), level.LevelTime);
            Assert.Equal(300, level.MoneyProfit);
            Assert.Equal(450, level.ExperienceProfit);
            Assert.Contains(level.Queue, q => q.WaveNumber == 0);
            Assert.All(level.Queue, q =>
            {
                // Every prefab name is an EnemyType name, and Survive queues every kind at three
                // times the speed.
                Assert.True(Enum.IsDefined(typeof(EnemyType), q.PrefabName));
                Assert.Equal(3, q.SpeedMultipler);
                Assert.True(q.Count > 0);
            });
            // Kinds above the wave size of 20 keep their remainder in a wave of its own: about 200 in all.
            Assert.InRange(level.Queue.Sum(q => q.Count), 198, 202);
        }

        [Fact]
        public void EnemyHealthIsContinuousAtDifficultySeven()
        {
            var linear = new LevelGenerator(GameType.Survive, 7).GenerateLevel().Queue[0].HealthMultipler;
            // Difficulty 7 is read from the linear formula and 8 from the quadratic one.
            var quadratic = new LevelGenerator(GameType.Survive, 8).GenerateLevel().Queue[0].HealthMultipler;

            Assert.Equal(20f, linear, 3);
            // At 7 the quadratic would give 14 × 49/345 + 382 × 7/345 + 10.26087 ≈ 1.988 + 7.751 +
            // 10.261 = 20.000, the linear value, so health doesn't jump; at 8 it gives about
            // 21.716.
            Assert.Equal(14f * 64 / 345 + 382f * 8 / 345 + 10.26087f, quadratic, 3);
        }

        [Fact]
        public void KillAllCountsWhatWasQueuedAtNormalSpeed()
        {
            var level = new LevelGenerator(GameType.KillAll, 0).GenerateLevel();

            Assert.Equal(level.Queue.Sum(q => q.Count), level.TotalEnemyCount);
            // KillAll at difficulty 0 queues 20 enemies over 120 s, at speed multiplier 1.
            Assert.Equal(20, level.TotalEnemyCount);
            Assert.Equal(TimeSpan.FromSeconds(120), level.LevelTime);
            Assert.All(level.Queue, q => Assert.Equal(1, q.SpeedMultipler));
        }

        [Fact]
        public void KillAllSizeStopsGrowingAtItsCap()
        {
            var capped = new LevelGenerator(GameType.KillAllTime, 400).GenerateLevel();
            var harder = new LevelGenerator(GameType.KillAllTime, 1000).GenerateLevel();

            // KillAllTime builds the KillAll layout.
            Assert.Equal(GameType.KillAll, capped.GameType);
            Assert.Equal(capped.TotalEnemyCount, harder.TotalEnemyCount);
            Assert.Equal(capped.Queue.Select(q => q.PrefabName + q.Count), harder.Queue.Select(q => q.PrefabName + q.Count));
            // Above the cap the queue stays the same, and only enemy health keeps growing.
            Assert.True(harder.Queue[0].HealthMultipler > capped.Queue[0].HealthMultipler);
        }

        [Fact]
        public void CollectItemsUsesTheSurviveLayoutAndUnlimitedHasNone()
        {
            Assert.Equal(GameType.Survive, new LevelGenerator(GameType.CollectItemsTime, 3).GenerateLevel().GameType);
            // Unlimited builds no queue at all.
            Assert.Null(new LevelGenerator(GameType.Unlimited, 3).GenerateLevel().Queue);
        }
    }
}
