using System.Linq;
using Assets.Scripts.Gameplay;
using Xunit;

namespace Game.Tests
{
    public class LevelGeneratorTests
    {
        [Fact]
        public void KillAllQueueCountsWhatWasQueued()
        {
            var level = new LevelGenerator(GameType.KillAll, 0).GenerateLevel();

            Assert.Equal(level.Queue.Sum(q => q.Count), level.TotalEnemyCount);
            Assert.True(level.TotalEnemyCount > 0);
        }
    }
}
