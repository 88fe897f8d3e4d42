/*
 * Checks single gameplay rules. Each test starts a level through the shared Gameplay helpers, then
 * forces a state directly and asserts the outcome. It may pay for a product, report enemy deaths
 * to the mode controller, set the controller's clock or spawn an enemy from the object cache.
 * Buffs saves buff entries dated now, so each listed id is active; it runs before Play so the
 * entries are already saved when the level starts.
 */
using System;
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Enemy;
using Assets.Scripts.Gameplay.Weapon;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class GameplayRulesTests : Gameplay
    {
        /// <summary>
        /// Replaces every saved buff entry with the listed ids, each bought now.
        /// </summary>
        static void Buffs(params int[] ids)
        {
            var now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            PlayerPrefs.SetString("Player_BuffStates", string.Concat(ids.Select(i => i + "<:>" + now + "!")));
        }

        [Fact]
        public void AccuracyAndCriticalBuffsStopAtOne()
        {
            // The sniper rifle (accuracy 0.98) and a chance of 0.8 from talents: +10% and +50% would pass 1.
            PlayerPrefs.SetInt("Player_CurrentWeapon", 5);
            PlayerPrefs.SetFloat("Player_CriticalHitChance", 0.8f);
            Buffs(1, 3);
            var player = Play(1);

            // Both values stay at 1: 0.98 × 1.1 = 1.078 and 0.8 × 1.5 = 1.2.
            Assert.Equal(1, player.Weapon.Accuracy);
            Assert.Equal(1, player.CriticalHitChance);
        }

        [Fact]
        public void ProfitAndPickupBuffsScaleKillPayAndPickups()
        {
            // These two buffs give 1.5 times kill pay and double pickups.
            Buffs(0, 5);
            var player = Play(1);

            AmmoBonus box = null;
            Assert.True(Engine.RunUntil(() => (box = Find<AmmoBonus>()) != null, 6));
            StepOnto(player, box);
            Engine.Frame();
            // The 50-round box is doubled to 100.
            Assert.Equal(1000 + 2 * 50, player.Weapon.AmmoCount);
            player.transform.position = Vector3.zero;

            Press("AimJoystick", 0, 0);
            Assert.True(Engine.RunUntil(() => Result.MoneyProfit > 0, 20));
            // A kill's base pay of 20 becomes 30.
            Assert.Equal((int)(20 * 1.5f), Result.MoneyProfit);
        }

        [Fact]
        public void PaidKitsAndAmmoReachTheProfileAndTheWeapon()
        {
            Play(1);

            // The two kit packs take the 3 kits the profile starts with to 7, and the ammo pack
            // brings the reserve to 3000.
            Pay("com.pririrex.toyspatrol.firstaid0");
            Pay("com.pririrex.toyspatrol.firstaid1");
            Pay("com.pririrex.toyspatrol.ammo0");
            // A frame lets the HUD labels catch up; the saved values are checked as well.
            Engine.Frame();

            Assert.Equal("7", Text("FirstAidCount"));
            Assert.Equal("3000", Text("AmmoTextMesh"));
            Assert.Equal(7, PlayerPrefs.GetInt("Player_MedecineCount"));
            Assert.Equal(3000, PlayerPrefs.GetInt("Player_BulletCount"));
        }

        [Fact]
        public void PaidReviveBringsTheDeadPlayerBackWithAMinuteOnTheClock()
        {
            var player = Play(2);
            // In KillAllTime with the player idle, death brings the lose window within 100 s.
            Assert.True(Engine.RunUntil(() => Shown("LoseWindow"), 100));
            Assert.True(player.IsDead);

            // Paying revives the player at once, with 60 s on the clock, full health and normal
            // time; the window closes on the next frame.
            Pay(Revive);
            Assert.Equal(60, GameplayController.SharedModeController.Time);
            Assert.False(player.IsDead);
            Assert.Equal(100, player.Health);
            Assert.Equal(1, Time.timeScale);
            Engine.Frame();
            Assert.False(Shown("LoseWindow"));
            Assert.True(player.Weapon.CanShoot);
        }

        [Fact]
        public void SurviveIsWonWhenTheQueuedWavesRunOut()
        {
            Play(0);
            BaseAIEnemyController enemy = null;
            Assert.True(Engine.RunUntil(() => (enemy = Enemies().FirstOrDefault()) != null, 4));
            // Total enemies across every queue entry.
            var queued = new LevelGenerator(GameType.Survive, 0).GenerateLevel().Queue.Sum(q => q.Count);

            var mode = GameplayController.SharedModeController;
            // Reports the queued count minus one deaths, all for the same object; the level is not
            // won yet, and the last report wins it.
            for (var i = 1; i < queued; i++)
            {
                mode.EnemyDead(enemy.gameObject);
            }
            Assert.False(Result.Victory);
            mode.EnemyDead(enemy.gameObject);
            Assert.True(Result.Victory);
        }

        [Fact]
        public void KillAllTimeWonWithSecondsLeftStopsTheClock()
        {
            Play(2);
            BaseAIEnemyController enemy = null;
            Assert.True(Engine.RunUntil(() => (enemy = Enemies().FirstOrDefault()) != null, 4));
            var mode = GameplayController.SharedModeController;
            // The clock has 3 s left when every enemy is reported dead.
            mode.Time = 3;
            for (var i = 0; i < mode.EnemyCount; i++)
            {
                mode.EnemyDead(enemy.gameObject);
            }
            Assert.True(Result.Victory);
            // Running 4 s past the old end brings no lose window, so the win stopped the clock.
            Engine.Run(4);
            Assert.False(Shown("LoseWindow"));
        }

        [Fact]
        public void NoMoreThanThreeEnemiesAreOutAtOnce()
        {
            Play(1);
            Engine.Run(4);
            // After 4 s exactly three enemies are out.
            Assert.Equal(3, Enemies().Length);

            Press("AimJoystick", 0, 0);
            Assert.True(Engine.RunUntil(() => Enemies().Any(e => e.IsDead), 20));
            // A replacement keeps three alive within 2 s; the dead one may still be active, so 3
            // or 4 are listed.
            Assert.True(Engine.RunUntil(() => Enemies().Count(e => !e.IsDead) == 3, 2));
            Assert.InRange(Enemies().Length, 3, 4);
        }

        [Fact]
        public void DragonFireballsFlyToThePlayerAndHurtWhereTheyLand()
        {
            var player = Play(1);
            var prefab = Find<SpawnerScript>().Prefabs.First(p => p.name == "Dragon");
            // A dragon 8 units ahead with damage multiplier 50 and speed 0, so it stays put and
            // each hit is large.
            var dragon = ObjectsCache.SharedObjectsCache.GetGameObject(prefab, new Vector3(0, 0, 8), prefab.name).GetComponent<BaseAIEnemyController>();
            dragon.Reset(new EnemySpawnInformation { PrefabName = prefab.name, HealthMultipler = 1, DamageMultipler = 50, SpeedMultipler = 0 });

            Assert.True(Engine.RunUntil(() => player.Health < 100, 3));
            // 0.2 x 50, doubled on a critical.
            Assert.Contains(100 - player.Health, new[] { 10f, 20f });
            // Once the fireball lands none is left in flight, and the hit effect is shown.
            Assert.Null(Find<ParabolicTransporter>());
            Assert.True(Shown("DragonWeaponHit"));
        }

        [Fact]
        public void TheArrowStaysParkedWithoutATargetOut()
        {
            Play(1);
            Engine.Run(4);
            // With no target out, the arrow stays at this far-off point.
            Assert.Equal(new Vector3(1000, -1000, 1000), GameObject.Find("Arrow").transform.position);
        }

        [Fact]
        public void FirstAidAtFullHealthKeepsTheKitAndOpensNoShop()
        {
            Play(1);
            Tap("FirstAidButton");
            // At full health the kit count stays at the 3 the profile starts with.
            Assert.Equal("3", Text("FirstAidCount"));
            Assert.False(Shown("InGameShopWindow"));
        }
    }
}
