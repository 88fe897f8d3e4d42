using UnityEngine;

namespace Assets.Scripts.Gameplay.Weapon
{
    public class SelfDestructTransporter : BaseWeaponTransporter
    {
        public float HitRadius = 3f;

        /// <summary>
        /// The blast ignores direction and centres on the start point. Only colliders on layers in
        /// layerMask are searched.
        /// </summary>
        public override void Shoot(Vector3 startPosition, Vector3 direction, BaseWeaponDamager damager, LayerMask layerMask, float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            damager.Hit(startPosition, null);

            var colliders = Physics.OverlapSphere(startPosition, HitRadius, layerMask);

            // Each collider is handled on its own, so an object with two colliders in range is
            // damaged twice. Every receiver rolls its own crit.
            foreach (var item in colliders)
            {
                var reciever = item.GetComponent<BaseDamageReciever>();

                if (reciever == null)
                    continue;

                damager.Damage(reciever, baseDamage, criticalHitChance, criticalHitMultipler);
            }
        }
    }
}
