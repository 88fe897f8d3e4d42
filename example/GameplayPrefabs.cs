// The gameplay scene's spawner: its points and the prefabs it spawns (enemies, pickups, targets).
using System;
using System.Linq;
using Assets.Scripts.Gameplay.Enemy;
using Assets.Scripts.Gameplay.Weapon;
using UnityEngine;
using static Example.SceneKit;

namespace Example
{
    /// <summary>
    /// Builds the spawner object and every prefab it can spawn. Spawner is the only public method;
    /// the other methods are helpers it calls once for each prefab or spawn point.
    /// </summary>
    public static class GameplayPrefabs
    {
        /// <summary>
        /// Picks the controller, launcher, transporter and damager that Enemy wires up. Rifle and
        /// Heal count as ranged there; Melee and Fire count as close.
        /// </summary>
        enum Attack { Rifle, Melee, Fire, Heal }

        public static void Spawner()
        {
            var spawner = Add<SpawnerScript>("Spawner");
            // One attack per EnemyType, in its order (Werewolf .. Alien2).
            var kinds = new[] { Attack.Melee, Attack.Rifle, Attack.Melee, Attack.Rifle, Attack.Fire, Attack.Melee, Attack.Melee, Attack.Rifle, Attack.Heal, Attack.Fire };
            // Enemy names come from EnemyType in declaration order and index kinds by position, so
            // kinds needs at least as many entries as EnemyType has names. The array holds the
            // enemies first, then the ammo and health pickups, then the three targets, named
            // TargetBoxChest, TargetBoxCrystal and TargetBoxDiamond.
            spawner.Prefabs = Enum.GetNames(typeof(EnemyType)).Select((name, i) => Enemy(name, kinds[i]))
                .Concat(new[] { Pickup<AmmoBonus>("AmmoBox"), Pickup<HealthBonus>("HealthBox") })
                .Concat(new[] { "Chest", "Crystal", "Diamond" }.Select(Target)).ToArray();
            // Enemies come from a front arc; pickups lie ahead of the player, targets behind it.
            spawner.EnemySpawnPoints = Enumerable.Range(0, 8).Select(i => Point("EnemySpawnPoint", spawner, -14 + 4 * i, 10 + i % 3 * 5, true)).ToArray();
            spawner.BonusSpawnPoints = new[] { 10, 14, 18 }.Select(d => Point("BonusSpawnPoint", spawner, 0, d, false)).ToArray();
            // Angle 180 turns the same three distances toward negative z. For example, d = 14
            // gives about (0, 0, -14).
            spawner.TargetSpawnPoint = new[] { 10, 14, 18 }.Select(d => Point("TargetSpawnPoint", spawner, 180, d, false)).ToArray();
        }

        /// <summary>
        /// Turns an angle in degrees (0 is +z, 90 is +x) and a distance into a local position under
        /// the spawner, so the points move with it. Each point gets a spawn range of 2.
        /// </summary>
        static SpawnPoint Point(string name, SpawnerScript spawner, float angle, float distance, bool countdown)
        {
            var rad = angle * Mathf.Deg2Rad;
            var point = Make(name, spawner.transform, new Vector3(Mathf.Sin(rad), 0, Mathf.Cos(rad)) * distance).AddComponent<SpawnPoint>();
            point.SpawnRange = 2;
            point.IsCountdown = countdown;
            return point;
        }

        static GameObject Enemy(string name, Attack attack)
        {
            var go = Prefab(name);
            go.tag = "Enemy";
            go.layer = 8;
            // The body reaches down to the feet, where auto-aim points.
            var body = go.AddComponent<SphereCollider>();
            body.center = new Vector3(0, 1, 0);
            body.radius = 1;
            // Rifle and Heal enemies get Alien1EnemyController, and Melee and Fire enemies get
            // Alien2EnemyController. The cast under the !ranged check relies on this split.
            var ranged = attack == Attack.Rifle || attack == Attack.Heal;
            BaseAIEnemyController enemy = ranged ? go.AddComponent<Alien1EnemyController>() : go.AddComponent<Alien2EnemyController>();
            enemy.Health = 10;
            enemy.Damage = 0.2f;
            enemy.Speed = 1.5f;
            // Melee enemies attack from 1.8 units; every other kind attacks from 6.
            enemy.AttackDistance = attack == Attack.Melee ? 1.8f : 6;
            enemy.ReloadTime = 3;
            enemy.CriticalHitChance = 0.05f;
            enemy.CriticalHitMultipler = 2;
            enemy.DieEffect = Prefab(name + "DieEffect");
            enemy.HitEffect = Prefab(name + "HitEffect");
            enemy.Animator = go.AddComponent<Animator>();
            enemy.Animator.AddEvent("IsAttack", "OnAnimationAttack", 0.4f);
            // Only Alien2 controllers reach this branch. Melee gets a melee range of 2 and Fire
            // gets 10.
            if (!ranged)
            {
                ((Alien2EnemyController)enemy).MeleeAttackRange = attack == Attack.Melee ? 2 : 10;
            }

            var weaponObject = Make("Weapon", go.transform, new Vector3(0, 1, 0.8f));
            // Rifle gets TestRifle and Fire gets DragonFireLauncher. Both Melee and Heal get
            // MeleeLauncher.
            BaseWeaponLauncher weapon = attack == Attack.Rifle ? weaponObject.AddComponent<TestRifle>()
                : attack == Attack.Fire ? weaponObject.AddComponent<DragonFireLauncher>() : (BaseWeaponLauncher)weaponObject.AddComponent<MeleeLauncher>();
            enemy.Weapon = weapon;
            // Heal is the only kind whose launcher gets the layer name Player.
            weapon.LayerName = attack == Attack.Heal ? "Player" : "Enemy";
            weapon.StartPoint = weaponObject.transform;
            // The hit-effect prefab is named after the enemy, as name + WeaponHit. It goes to
            // whichever damager the switch adds.
            var hit = Prefab(name + "WeaponHit");
            // Each case sets one transporter and one damager. The casts hold because each one
            // follows an AddComponent of the same type.
            switch (attack)
            {
                case Attack.Rifle:
                    weapon.Transporter = weaponObject.AddComponent<TestBulletTransporter>();
                    weapon.Damager = weaponObject.AddComponent<TestBulletDamager>();
                    ((TestBulletDamager)weapon.Damager).HitEffect = hit;
                    break;
                case Attack.Melee:
                case Attack.Fire:
                    // Fire's transporter is not on the weapon object but on its own fireball
                    // prefab from Fireball, while its damager still sits on the weapon object like
                    // Melee's.
                    weapon.Transporter = attack == Attack.Melee ? weaponObject.AddComponent<MeleeTransporter>() : Fireball(name + "Fireball");
                    weapon.Damager = weaponObject.AddComponent<MeleeDamager>();
                    ((MeleeDamager)weapon.Damager).HitEffect = hit;
                    break;
                case Attack.Heal:
                    // Heal pairs a self-destruct transporter with hit radius 4 and a HealDamager.
                    weapon.Transporter = weaponObject.AddComponent<SelfDestructTransporter>();
                    ((SelfDestructTransporter)weapon.Transporter).HitRadius = 4;
                    weapon.Damager = weaponObject.AddComponent<HealDamager>();
                    ((HealDamager)weapon.Damager).HitEffect = hit;
                    break;
            }
            return go;
        }

        /// <summary>
        /// Builds a separate prefab for a Fire enemy's shell and returns its ParabolicTransporter,
        /// set to target layer Player with hit radius 2.
        /// </summary>
        static ParabolicTransporter Fireball(string name)
        {
            var go = Prefab(name);
            // Leads the shell along its flight, so it does not touch the dragon that fires it from its feet.
            var shell = go.AddComponent<SphereCollider>();
            shell.radius = 0.3f;
            shell.center = new Vector3(0, 0, 1.2f);
            // Because the body is kinematic and has no gravity, only scripts move it, not the
            // physics step.
            var body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            var fireball = go.AddComponent<ParabolicTransporter>();
            fireball.TargetLayerName = "Player";
            fireball.HitRadius = 2;
            return fireball;
        }

        /// <summary>
        /// Makes a trigger prefab that carries the bonus component T. The bonus is set to react to
        /// the Player tag and to be used once.
        /// </summary>
        static GameObject Pickup<T>(string name) where T : BaseBonusObject
        {
            var go = Trigger(name);
            var bonus = go.AddComponent<T>();
            bonus.TargetTag = "Player";
            bonus.IsOneTime = true;
            return go;
        }

        static GameObject Target(string kind)
        {
            var go = Trigger("TargetBox" + kind);
            go.AddComponent<TargetObject>().TargetTag = "Player";
            return go;
        }

        /// <summary>
        /// Gives a prefab a trigger sphere of radius 1.5 centred 0.5 up, so it spans y -1 to 2 and
        /// reaches 1.5 units around the prefab's origin.
        /// </summary>
        static GameObject Trigger(string name)
        {
            var go = Prefab(name);
            var trigger = go.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.center = new Vector3(0, 0.5f, 0);
            trigger.radius = 1.5f;
            return go;
        }
    }
}
