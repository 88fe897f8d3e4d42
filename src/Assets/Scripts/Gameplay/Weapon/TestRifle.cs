/*
 * A launcher that forwards shots to its Transporter and Damager. By default it fires from its own
 * transform along its forward axis.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay.Weapon
{
    public class TestRifle : BaseWeaponLauncher
    {
        private void Awake()
        {
            // Inverts a single-layer bit, so raycasts hit every layer except the one named
            // LayerName.
            _layer = ~(1 << LayerMask.NameToLayer(LayerName));
        }

        public override void Shoot(float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            Shoot(CachedTransform.position, CachedTransform.forward, baseDamage, criticalHitChance, criticalHitMultipler);
        }

        public override void Shoot(Vector3 startPoint, Vector3 direction, float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            Transporter.Shoot(startPoint, direction, Damager, _layer, baseDamage, criticalHitChance, criticalHitMultipler);
        }
    }
}
