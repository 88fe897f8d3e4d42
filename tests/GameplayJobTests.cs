/*
 * Plays whole levels from the menu as a player would and checks the HUD, the shared result record
 * and the saved profile. The abstract Gameplay base saves one map for the day, taps through the
 * menu into its level and hands back the player. It also has helpers that press the host's
 * joysticks, list enemies, set the player beside a pickup and complete a purchase as paid. Each
 * test calls Play first, because every later step needs the loaded level and its player; time then
 * moves on through Engine.Run, Frame and RunUntil. The level writes the run's outcome into
 * TemporaryInformation.SharedInformation and the menu credits it, so tests read that record both
 * during play and after the return to the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Enemy;
using Assets.Scripts.Gameplay.Weapon;
using Assets.Scripts.IAP;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>A level played from the menu as the player plays it: map 1 saved for today in the given mode.</summary>
    public abstract class Gameplay : World
    {
        /// <summary>
        /// Product id of the revive purchase; the death tests use it both to pay for a revive and
        /// to match the unpaid status text.
        /// </summary>
        protected const string Revive = "com.pririrex.toyspatrol.revive";

        /// <summary>
        /// The run's record of kills, shots, hits, profit and victory, written during the level and
        /// still read after the return to the menu.
        /// </summary>
        protected static TemporaryInformation Result
        {
            get { return TemporaryInformation.SharedInformation; }
        }

        /// <summary>Mode: 0 Survive, 1 KillAll, 2 KillAllTime, 3 CollectItemsTime (the saved map's type).</summary>
        protected static PlayerController Play(int mode)
        {
            // Entries take the form id<:>type!, so this leaves map 1 as the only map, with the
            // mode as its type; the menu then shows tile "1", which opens a level of that mode.
            PlayerPrefs.SetString("Player_AvialebleLevel", "1<:>" + mode + "!");
            Engine.LoadLevel("menu");
            // One frame lets the menu build its tiles before they are tapped.
            Engine.Frame();
            Tap("1");
            Tap("PlayButton");
            // The load scene opens the level a frame later (as the menu tests show), so 0.1 s is
            // enough for the level to be loaded before its player is looked up.
            Engine.Run(0.1f);
            return Find<PlayerController>();
        }

        /// <summary>The host's own "press" and "release" actions.</summary>
        protected static void Press(string name, float dx, float dy)
        {
            // Invariant culture keeps an offset as, for example, "0.5" rather than "0,5" under a
            // comma-decimal locale.
            Example.Program.Run(new[] { "press", name, dx.ToString(System.Globalization.CultureInfo.InvariantCulture), dy.ToString(System.Globalization.CultureInfo.InvariantCulture) });
        }

        protected static void Release(string name)
        {
            Example.Program.Run(new[] { "release", name });
        }

        /// <summary>
        /// GameObject.Find returns only active objects, so a hidden window or label counts as not
        /// shown.
        /// </summary>
        protected static bool Shown(string name)
        {
            return GameObject.Find(name) != null;
        }

        protected static BaseAIEnemyController[] Enemies()
        {
            // Only active objects are found, so an enemy that has died but is still active is
            // listed; callers filter on IsDead where it matters.
            return Object.FindObjectsOfType(typeof(BaseAIEnemyController)).Cast<BaseAIEnemyController>().ToArray();
        }

        /// <summary>Puts the player on the pickup, on the side farthest from the other pickups.</summary>
        protected static void StepOnto(PlayerController player, BaseBonusObject pickup)
        {
            // Positions of every pickup in the scene except this one.
            var others = Object.FindObjectsOfType(typeof(BaseBonusObject)).Cast<BaseBonusObject>().Where(b => b != pickup)
                .Select(b => b.transform.position).ToList();
            // Eight candidate spots lie 1.5 units from the pickup, at 0, 45, up to 315 degrees.
            // Each spot is scored by its distance to the nearest other pickup, and the highest
            // score wins. With no other pickups every score is 0 from DefaultIfEmpty, and
            // OrderByDescending keeps ties in order, so the spot straight ahead along +z is
            // chosen.
            player.transform.position = Enumerable.Range(0, 8)
                .Select(i => pickup.transform.position + Quaternion.Euler(0, 45 * i, 0) * Vector3.forward * 1.5f)
                .OrderByDescending(p => others.Select(o => Vector3.Distance(o, p)).DefaultIfEmpty(0).Min()).First();
        }

        /// <summary>
        /// Completes the product as paid through the Android purchase manager, with no billing; the
        /// cast throws InvalidCastException if the shared manager is any other implementation.
        /// </summary>
        protected static void Pay(string id)
        {
            ((AndroidAppPurchase)IAPManager.PurchaseManager).CompletePaidPurchaseForTest(id);
        }
    }

    /// <summary>
    /// Tests here start a level through the menu and steer it with taps and joystick presses,
    /// checking what the player would see.
    /// </summary>
    public class GameplayJobTests : Gameplay
    {
        [Fact]
        public void SurviveIsWonWhenTheClockEndsAndTheMenuCreditsIt()
        {
            // Mode 0 is Survive, which shows a clock but no enemies-left counter.
            var player = Play(0);
            Engine.Run(1.5f);
            Assert.Equal("01:59", Text("TimeTextMesh"));
            Assert.False(Shown("LeftTextMesh"));

            // A kill or two, then away from the enemies, and a first-aid kit when hurt, until the time is up.
            Press("AimJoystick", 0, 0);
            // Holding the aim stick still fires at whatever the weapon faces; it is held until the
            // first kill pays out, for at most 20 s.
            Assert.True(Engine.RunUntil(() => Result.MoneyProfit > 0, 20));
            Release("AimJoystick");
            // Pushing the move stick back keeps the player walking away from the enemies for the
            // rest of the level.
            Press("MoveJoystick", 0, -1);
            // Each pass waits up to 130 s for health to drop under 40 or for the level to give way
            // to the load scene. Low health taps the kit and loops again; the level ending or a
            // timeout leaves the loop.
            while (Engine.RunUntil(() => player.Health < 40 || Application.loadedLevelName == "LoadScene", 130)
                   && Application.loadedLevelName != "LoadScene")
            {
                Tap("FirstAidButton");
            }

            // The generator is rebuilt at difficulty 0 to get the base reward and per-kill
            // multiplier that the played level is expected to use.
            var level = new LevelGenerator(GameType.Survive, 0).GenerateLevel();
            Assert.True(Result.Victory && Result.CompleteWindowShow);
            Assert.True(Result.EnemyKilled > 0);
            // Pay is the base reward plus the multiplier, truncated to an int, for each kill: a
            // base of 100, a multiplier of 20.5 and 3 kills would give 100 + 20 × 3 = 160.
            var earned = level.MoneyProfit + (int)level.MoneyMultipler * Result.EnemyKilled;
            Assert.Equal(earned, Result.MoneyProfit);
            // Within 1 s the load scene has brought back the menu.
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "menu", 1));
            // The menu credits the pay on top of the 1000 the profile starts with.
            Assert.Equal(1000 + earned, PlayerInformation.SharedInformation.Money);
        }

        [Fact]
        public void KillAllHasNoClockCountsTheKillsAndTheLastOneWins()
        {
            // Mode 1 is KillAll: a counter of enemies left and no clock at all.
            Play(1);
            var total = new LevelGenerator(GameType.KillAll, 0).GenerateLevel().TotalEnemyCount;
            Assert.False(Shown("TimeTextMesh") || Shown("TimeSprite"));
            // The counter starts at the generated level's full enemy count.
            Assert.Equal(total.ToString(), Text("LeftTextMesh"));

            Press("AimJoystick", 0, 0);
            // The first kill lowers the counter by one without winning.
            Assert.True(Engine.RunUntil(() => Text("LeftTextMesh") == (total - 1).ToString(), 20));
            Assert.False(Result.Victory);
            // Victory comes only with the last kill, which leaves the counter at 0 and the kill
            // count equal to the total.
            Assert.True(Engine.RunUntil(() => Result.Victory, 60));
            Assert.Equal("0", Text("LeftTextMesh"));
            Assert.Equal(total, Result.EnemyKilled);
        }

        [Fact]
        public void KillAllTimeOpensTheReviveWindowWhenTheClockEnds()
        {
            // Mode 2, KillAllTime, shows both the clock and the enemies-left counter.
            var player = Play(2);
            Engine.Run(1.5f);
            Assert.Equal("01:58", Text("TimeTextMesh"));
            Assert.Equal(new LevelGenerator(GameType.KillAllTime, 0).GenerateLevel().TotalEnemyCount.ToString(), Text("LeftTextMesh"));

            // Out of the enemies' reach until the time is up.
            Press("MoveJoystick", 0, -1);
            // Up to 125 s for the time-out to bring up the lose window.
            Assert.True(Engine.RunUntil(() => Shown("LoseWindow"), 125));
            Assert.Equal("00:00", Text("TimeTextMesh"));
            // The clock stops within 0.05 s past zero instead of running on.
            Assert.InRange(GameplayController.SharedModeController.Time, -0.05f, 0);
            // The player is still alive, so the window came from the clock and not from a death.
            Assert.False(player.IsDead);
        }

        [Fact]
        public void CollectTargetsAtTheirPointsFollowingTheArrow()
        {
            // Mode 3, CollectItemsTime: targets appear one at a time at the spawner's target
            // points.
            var player = Play(3);
            var points = Find<SpawnerScript>().TargetSpawnPoint;
            var arrow = GameObject.Find("Arrow").transform;
            // The counter starts at the number of target points.
            Assert.Equal(points.Length.ToString(), Text("LeftTextMesh"));

            // left is the value the counter must show once this pass's target is taken.
            for (var left = points.Length - 1; left >= 0; left--)
            {
                TargetObject target = null;
                // The lambda assigns target while it checks, so after the wait it holds the target
                // found within the 4 s.
                Assert.True(Engine.RunUntil(() => (target = Find<TargetObject>()) != null, 4));
                var position = target.transform.position;
                // Each target lies within the spawn range of at least one target point.
                Assert.Contains(points, p => Vector3.Distance(p.transform.position, position) <= p.SpawnRange);
                // A frame lets the arrow turn toward the new target before its direction is
                // measured.
                Engine.Frame();
                var toTarget = position - arrow.position;
                // The height difference is dropped, so only the horizontal bearing is compared, to
                // within 1 degree.
                toTarget.y = 0;
                Assert.InRange(Vector3.Angle(arrow.forward, toTarget), 0, 1);

                // Standing on the target for one frame collects it.
                player.transform.position = position;
                Engine.Frame();
                Assert.Equal(left.ToString(), Text("LeftTextMesh"));
                // The player goes back to the origin before the next target appears.
                player.transform.position = Vector3.zero;
            }
            // Taking the last target wins the level.
            Assert.True(Result.Victory);
        }

        [Fact]
        public void JoysticksMoveTurnAndPitchWithinTheLimitAndAimZooms()
        {
            var player = Play(1);
            var body = player.transform;

            // At the base speed of 5, the speed the buff test scales by 1.15, half a second
            // forward covers about 2.5 units along z.
            Press("MoveJoystick", 0, 1);
            Engine.Run(0.5f);
            Release("MoveJoystick");
            Assert.InRange(body.position.z, 2, 3);

            // A sideways push of 5 turns the body to a yaw of 60 degrees.
            Press("RotatorJoystick", 5, 0);
            Release("RotatorJoystick");
            Assert.Equal(60, body.eulerAngles.y, 1);

            // Each push pitches the weapon up 12 degrees; a third would pass the 325 limit and is refused.
            for (var i = 0; i < 3; i++)
            {
                Press("RotatorJoystick", 0, 1);
                Release("RotatorJoystick");
            }
            // Starting from 0, which reads as 360, two pushes give 348 and then 336. A third would
            // give 324, which is under the 325 limit, so the angle stays at 336.
            Assert.Equal(336, player.WeaponTransform.localEulerAngles.x, 1);

            // The camera sits 4 units behind the player; holding aim for a second draws it in to
            // 2.
            var view = player.CameraController.transform;
            Assert.Equal(-4, view.localPosition.z, 1);
            Press("AimJoystick", 0, 0);
            Engine.Run(1);
            Assert.Equal(-2, view.localPosition.z, 1);
        }

        [Fact]
        public void HoldingAimFiresAndHitsAndTheReloadButtonReloads()
        {
            var player = Play(1);
            // The ammo bar's right clip edge runs from 0, an empty clip, to 1, a full clip.
            var clip = GameObject.Find("AmmoBar").GetComponent<tk2dClippedSprite>();

            // A touch shorter than the start latency (0.2 s) fires nothing, then or later.
            Press("AimJoystick", 0, 0);
            Engine.Run(0.1f);
            Release("AimJoystick");
            Engine.Run(0.5f);
            // Nothing fired even after the 0.5 s wait, so the short touch was not queued for
            // later.
            Assert.Equal(0, Result.ShootsCount);

            Press("AimJoystick", 0, 0);
            // Held aim fires until a shot registers a hit, for at most 10 s.
            Assert.True(Engine.RunUntil(() => Result.HitCount > 0, 10));
            Release("AimJoystick");
            // The rounds spent leave the bar short of full.
            Assert.True(clip.clipTopRight.x < 1);
            Assert.Contains(Enemies(), e => e.Health < 20);

            // Reload empties the bar at once and refills it in a little over 3 s.
            Tap("ReloadButton");
            Assert.Equal(0, clip.clipTopRight.x);
            Engine.Run(3.1f);
            Assert.Equal(1, clip.clipTopRight.x, 3);
            // The reserve shows the 1000 starting rounds less every shot fired so far.
            Assert.Equal((1000 - Result.ShootsCount).ToString(), Text("AmmoTextMesh"));

            // A burst released after its first shot fires all three, then the trigger is free again.
            var rifle = (AutoRifleLauncher)player.Weapon;
            rifle.CurrentMode = 1;
            var shots = Result.ShootsCount;
            Press("AimJoystick", 0, 0);
            // The trigger is let go as soon as the first shot of the burst counts.
            Assert.True(Engine.RunUntil(() => Result.ShootsCount > shots, 1));
            Release("AimJoystick");
            Engine.Run(1);
            // The burst completes anyway, adding exactly three shots.
            Assert.Equal(shots + 3, Result.ShootsCount);
            Assert.True(rifle.CanShoot);
        }

        [Fact]
        public void EnemiesTakeTheSpawnMultipliersWalkUpAttackAndDie()
        {
            var player = Play(1);
            BaseAIEnemyController enemy = null;
            // Waits up to 4 s for the first spawned enemy.
            Assert.True(Engine.RunUntil(() => (enemy = Enemies().FirstOrDefault()) != null, 4));
            var level = new LevelGenerator(GameType.KillAll, 0).GenerateLevel();
            // Enemy objects carry their prefab's name, which picks out their entry in the
            // generated queue.
            var queued = level.Queue.First(q => q.PrefabName == enemy.name);
            // Each stat is a base value times the entry's multiplier: 10 health, 0.2 damage and
            // 1.5 speed. A health multiplier of 2 would give 20 health.
            Assert.Equal(new[] { 10 * queued.HealthMultipler, 0.2f * queued.DamageMultipler, 1.5f * queued.SpeedMultipler },
                new[] { enemy.Health, enemy.Damage, enemy.Speed });

            var distance = Vector3.Distance(enemy.transform.position, player.transform.position);
            Engine.Run(2);
            // In 2 s the enemy closes at least 1.5 units on the player, who stands still, and it
            // hurts the player within 30 s.
            Assert.True(Vector3.Distance(enemy.transform.position, player.transform.position) < distance - 1.5f);
            Assert.True(Engine.RunUntil(() => player.Health < 100, 30));

            Press("AimJoystick", 0, 0);
            BaseAIEnemyController dead = null;
            Assert.True(Engine.RunUntil(() => (dead = Enemies().FirstOrDefault(e => e.IsDead)) != null, 20));
            // The first kill pays exactly the level's per-kill multiplier, truncated to an int.
            Assert.Equal((int)level.MoneyMultipler, Result.MoneyProfit);
            // After 1.1 s the dead enemy is deactivated and an effect named after it is on show.
            Engine.Run(1.1f);
            Assert.False(dead.gameObject.activeSelf);
            Assert.True(Shown(dead.name + "DieEffect"));
        }

        [Fact]
        public void PickupsHealAddAmmoUpToTheCapAndANewBoxComes()
        {
            // This is 20 rounds under the 3000 cap, so a 50-round box would reach 3030 and is held
            // to 3000.
            PlayerPrefs.SetInt("Player_BulletCount", 2980);
            var player = Play(1);

            // Waiting for damage leaves room for the health pickup to heal.
            Assert.True(Engine.RunUntil(() => player.Health <= 80, 40));
            // The taken ammo box comes back at the free point; only the taken box's point counts down.
            var box = Find<AmmoBonus>();
            var point = box.Point;
            StepOnto(player, box);
            // One frame on the spot collects the box, and the player moves off again before the
            // checks.
            Engine.Frame();
            player.transform.position = Vector3.zero;
            Engine.Frame();
            Assert.Equal("3000", Text("AmmoTextMesh"));
            Assert.True(point.IsCountdown);
            // The same AmmoBonus object now reports a different point, so the box is moved rather
            // than replaced.
            Assert.NotSame(point, box.Point);
            Assert.False(box.Point.IsCountdown);

            var before = player.Health;
            StepOnto(player, Find<HealthBonus>());
            Engine.Frame();
            // The health pickup restores between 11 and 15 points.
            Assert.InRange(player.Health, before + 11, before + 15);
        }

        [Fact]
        public void FirstAidSpendsAKitHealsAndSavesAndWithNoneOpensTheShop()
        {
            // One kit in the saved profile.
            PlayerPrefs.SetInt("Player_MedecineCount", 1);
            var player = Play(1);
            // Waits for damage so the kit has something to heal.
            Assert.True(Engine.RunUntil(() => player.Health <= 80, 40));

            // No frame follows the click, so the heal to 100 is seen before anything else runs.
            Button("FirstAidButton").SimulateClick();
            Assert.Equal(100, player.Health);
            // The kit label updates after a frame; the saved count is already 0, and the default
            // of -1 would show a missing key.
            Engine.Frame();
            Assert.Equal("0", Text("FirstAidCount"));
            Assert.Equal(0, PlayerPrefs.GetInt("Player_MedecineCount", -1));
            Assert.False(Shown("InGameShopWindow"));

            // With no kits left, the button opens the in-game shop instead.
            Tap("FirstAidButton");
            Assert.True(Shown("InGameShopWindow"));
        }

        [Fact]
        public void DeathSlowsTimeOpensTheLoseWindowReviveIsUnpaidAndLoseFails()
        {
            var player = Play(1);
            // Standing idle, the player is killed within 90 s.
            Assert.True(Engine.RunUntil(() => player.IsDead, 90));
            // Death slows time, and the lose window follows within 5 s rather than at once.
            Assert.True(Time.timeScale < 1);
            Assert.False(Shown("LoseWindow"));
            Assert.True(Engine.RunUntil(() => Shown("LoseWindow"), 5));
            // The camera has moved to its death position.
            Assert.Equal(player.CameraController.DiePosition, player.CameraController.transform.localPosition);

            // Revive goes to billing, which reports the purchase as unpaid, in red, on the status
            // bar.
            Tap("ReviveButton");
            Assert.Equal("Purchase of " + Revive + " was not paid", Text("StatusBarText"));
            Assert.Equal(Color.red, GameObject.Find("StatusBarText").GetComponent<tk2dTextMesh>().color);

            // Giving up records a loss but still flags a result to show, and the menu returns
            // within 1 s with map tile 1.
            Tap("LoseButton");
            Assert.False(Result.Victory);
            Assert.True(Result.CompleteWindowShow);
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "menu", 1));
            Assert.True(Shown("1"));
        }

        [Fact]
        public void TheShopPausesItsUnpaidBuyShowsTheErrorAndResumesAndCloseCloses()
        {
            // With no rounds, reload opens the shop instead of reloading.
            PlayerPrefs.SetInt("Player_BulletCount", 0);
            Play(1);

            Tap("ReloadButton");
            Assert.True(Shown("InGameShopWindow"));
            // The open shop pauses the game.
            Assert.Equal(0, Time.timeScale);

            // A kit-pack purchase comes back unpaid, which closes the shop and resumes time.
            Tap("FirstAid0Button");
            Assert.Equal("Purchase of com.pririrex.toyspatrol.firstaid0 was not paid", Text("StatusBarText"));
            Assert.False(Shown("InGameShopWindow"));
            Assert.Equal(1, Time.timeScale);

            // Reopening the shop and then closing it also resumes time.
            Tap("ReloadButton");
            Tap("ShopCloseButton");
            Assert.False(Shown("InGameShopWindow"));
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void ActiveBuffsOfTheProfileAreAppliedWithTheirSprites()
        {
            // Buff entries store their purchase times in this format.
            Func<DateTime, string> time = t => t.ToString("yyyy-MM-dd HH:mm:ss");
            // All six bought now, and one bought two hours ago, which has run out.
            PlayerPrefs.SetString("Player_BuffStates", string.Concat(Enumerable.Range(0, 6).Select(i => i + "<:>" + time(DateTime.Now) + "!"))
                + "3<:>" + time(DateTime.Now.AddHours(-2)) + "!");
            var player = Play(1);

            var game = GameplayController.SharedGameManager;
            // The buffs set kill pay to 1.5 times and pickups to 2 times.
            Assert.Equal(new[] { 1.5f, 2 }, new[] { game.ProfitMultipler, game.PickUpMultipler });
            // Each active buff scales one stat: accuracy (0.85 + 0.01) × 1.1 = 0.946, damage 11 ×
            // 1.2 = 13.2, critical chance 0.03 × 1.5 = 0.045 and speed 5 × 1.15 = 5.75.
            Assert.Equal((0.85 + 0.01) * 1.1, player.Weapon.Accuracy, 4);
            Assert.Equal(11 * 1.2, player.Damage, 4);
            Assert.Equal(0.03 * 1.5, player.CriticalHitChance, 4);
            Assert.Equal(5 * 1.15, player.MoveSpeed, 4);
            // Exactly one sprite appears per active buff, buff_0 to buff_5; the expired second
            // entry for buff 3 adds none.
            var sprites = Object.FindObjectsOfType(typeof(tk2dSprite)).Cast<tk2dSprite>().Where(s => s.name == "BuffSprite");
            Assert.Equal(Enumerable.Range(0, 6).Select(i => "buff_" + i), sprites.Select(s => s.CurrentSpriteName).OrderBy(n => n));
        }

        [Fact]
        public void EnemiesLevelTestLogsTheFirstSurviveLevelOfEachKind()
        {
            // Survive is started only to have a running game manager.
            Play(0);
            var lines = new List<string>();
            // Every log message is collected; the callback is removed in finally so that later
            // logging doesn't land in this list.
            Application.RegisterLogCallback((text, trace, type) => lines.Add(text));
            try
            {
                GameplayController.SharedGameManager.EnemiesLevelTest();
            }
            finally
            {
                Application.RegisterLogCallback(null);
            }

            // Each logged line reads kind : level.
            var firsts = lines.Select(l => l.Split(new[] { " : " }, StringSplitOptions.None)).ToList();
            // One line per enemy kind, in the enum's order.
            Assert.Equal(Enum.GetNames(typeof(EnemyType)), firsts.Select(f => f[0]));
            // Prefab names queued by the Survive level at difficulty j.
            Func<int, IEnumerable<string>> kinds = j => new LevelGenerator(GameType.Survive, j).GenerateLevel().Queue.Select(q => q.PrefabName);
            Assert.All(firsts, f =>
            {
                // The logged level is the first difficulty whose queue holds that kind: the kind
                // is present there and absent from every lower difficulty.
                var level = int.Parse(f[1]);
                Assert.Contains(f[0], kinds(level));
                Assert.DoesNotContain(f[0], Enumerable.Range(0, level).SelectMany(kinds));
            });
        }
    }
}
