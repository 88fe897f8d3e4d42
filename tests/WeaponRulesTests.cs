/*
 * Checks weapon and damage rules on objects built by hand. Reloads and added ammo move rounds
 * between the clip and the reserve. Critical hits multiply damage. Healing is truncated and capped
 * at the start health. Self-destruct and melee transporters hurt only the receivers their mask,
 * range or tag allow. Each test advances time through Engine to finish one-second reloads, and
 * reads results from ammo counts and receiver Health.
 */
using Assets.Scripts.Gameplay.Weapon;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WeaponRulesTests : World
    {
        static AutoRifleLauncher Rifle(int clip, int reserve)
        {
            // Camera.main finds a camera by the MainCamera tag, so one is built only when none
            // exists yet.
            if (Camera.main == null)
            {
                var camera = new GameObject("Camera") { tag = "MainCamera" };
                camera.AddComponent<Camera>();
                camera.AddComponent<tk2dCamera>();
            }
            var rifle = new GameObject("Rifle").AddComponent<AutoRifleLauncher>();
            rifle.AimSprite = new GameObject("Aim").transform;
            // Every rifle has a 30-round clip and a one-second reload; the arguments set only the
            // clip and the reserve.
            rifle.AmmoClipSize = 30;
            rifle.AmmoClipCount = clip;
            rifle.AmmoCount = reserve;
            rifle.ReloadTime = 1;
            return rifle;
        }

        [Fact]
        public void ReloadPutsTheClipBackAndRefillsFromTheReserve()
        {
            var small = Rifle(5, 20);
            var partial = Rifle(5, 28);
            var full = Rifle(5, 50);

            small.Reload();
            partial.Reload();
            full.Reload();
            // The check is made before time runs, while the reload is in progress and shooting is
            // blocked.
            Assert.True(small.IsReloading && !small.CanShoot);
            // 1.1 s is just past the one-second reload.
            Engine.Run(1.1f);

            // 5 + 20 gives 25 in the clip and an empty reserve. 5 + 28 fills the clip to 30 and
            // leaves 3. 5 + 50 fills it and leaves 25.
            Assert.Equal(new[] { 25, 0 }, new[] { small.AmmoClipCount, small.AmmoCount });
            Assert.Equal(new[] { 30, 3 }, new[] { partial.AmmoClipCount, partial.AmmoCount });
            Assert.Equal(new[] { 30, 25 }, new[] { full.AmmoClipCount, full.AmmoCount });
            Assert.True(full.CanShoot && !full.IsReloading);
        }

        [Fact]
        public void AddedAmmoReloadsAnEmptyWeapon()
        {
            var empty = Rifle(0, 0);
            empty.IsReloading = true;
            // With the weapon flagged as reloading, the 50 added rounds end up as a full clip of
            // 30 and a reserve of 20.
            empty.AddAmmo(50);
            Engine.Run(1.1f);
            Assert.Equal(30, empty.AmmoClipCount);
            Assert.Equal(20, empty.AmmoCount);
        }

        static BaseDamageReciever Target(Vector3 position, float health)
        {
            var go = new GameObject("Target");
            // Unity runs Awake and OnEnable only when the object is activated, so they run after
            // the position, collider and Health are set.
            go.SetActive(false);
            go.transform.position = position;
            go.AddComponent<SphereCollider>();
            var target = go.AddComponent<BaseDamageReciever>();
            target.Health = health;
            go.SetActive(true);
            return target;
        }

        [Fact]
        public void CriticalsMultiplyDamageOnlyWhenTheRollIsLow()
        {
            var damager = new GameObject("Damager").AddComponent<PlayerBulletDamager>();
            damager.HitEffect = new GameObject("Hit").AsPrefab();
            damager.CritEffect = new GameObject("Crit").AsPrefab();
            var sure = Target(Vector3.zero, 1000);
            damager.Damage(sure, 10, 0.95f, 3);
            // 1000 − 10 × 3 = 970: this hit counts as a critical and spawns the Crit effect.
            Assert.Equal(970, sure.Health);
            Assert.NotNull(GameObject.Find("Crit"));

            var crits = 0;
            var target = Target(Vector3.zero, 1000000);
            for (var i = 0; i < 1000; i++)
            {
                var before = target.Health;
                damager.Damage(target, 1, 0, 2);
                // A hit counts as a critical when it takes more than the 1 base damage.
                crits += before - target.Health > 1 ? 1 : 0;
            }
            // Even with 0 passed as the third argument, 40 to 140 of the 1000 hits, about 4% to
            // 14%, are expected to be criticals.
            Assert.InRange(crits, 40, 140);
        }

        [Fact]
        public void HealingIsTruncatedAndCappedAtStartHealth()
        {
            var target = Target(Vector3.zero, 100);
            target.RecieveDamage(50);
            var healer = new GameObject("Healer").AddComponent<HealDamager>();

            healer.Damage(target, 12.9f, 0, 1);
            // 50 + 12.9 gives 62, since the fraction is dropped.
            Assert.Equal(62, target.Health);
            healer.Damage(target, 500, 0, 1);
            // Healing stops at the start health of 100.
            Assert.Equal(100, target.Health);
        }

        [Fact]
        public void SelfDestructHurtsEveryRecieverInRangeOnTheMask()
        {
            var near = Target(new Vector3(1, 0, 0), 100);
            var far = Target(new Vector3(10, 0, 0), 100);
            var other = Target(new Vector3(0, 0, 1), 100);
            // Layer 9 is cleared in the mask passed to Shoot below, so this receiver must be left
            // alone.
            other.gameObject.layer = 9;
            var melee = new GameObject("Melee").AddComponent<MeleeDamager>();
            melee.HitEffect = new GameObject("Blast").AsPrefab();

            new GameObject("Bomb").AddComponent<SelfDestructTransporter>().Shoot(Vector3.zero, Vector3.forward, melee, ~(1 << 9), 10, 0, 1);

            Assert.True(near.Health <= 90);
            // The receiver 10 units away is not hurt, while the one 1 unit away is.
            Assert.Equal(100, far.Health);
            Assert.Equal(100, other.Health);
        }

        [Fact]
        public void MeleeHitsOnlyTaggedRecieversAlongTheRay()
        {
            var enemy = Target(new Vector3(0, 0, 5), 100);
            enemy.tag = "Enemy";
            var wall = Target(new Vector3(0, 5, 0), 100);
            var melee = new GameObject("Melee").AddComponent<MeleeDamager>();
            melee.HitEffect = new GameObject("Spark").AsPrefab();
            var transporter = new GameObject("Fist").AddComponent<MeleeTransporter>();

            // The ~0 mask allows every layer, so the tag alone decides which receivers are hit.
            transporter.Shoot(Vector3.zero, Vector3.forward, melee, ~0, 10, 0, 1);
            transporter.Shoot(Vector3.zero, Vector3.up, melee, ~0, 10, 0, 1);

            Assert.True(enemy.Health <= 90);
            // The receiver on the upward ray has no Enemy tag, so it is not hurt.
            Assert.Equal(100, wall.Health);
        }
    }
}
