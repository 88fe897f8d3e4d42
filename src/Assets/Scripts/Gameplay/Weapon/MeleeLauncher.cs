/*
 * Hands each shot straight to the shared Transporter, with a mask of every layer but LayerName.
 * The overload without a target fires from this object's position along its forward axis.
 */
using UnityEngine;
namespace Assets.Scripts.Gameplay.Weapon
{
    public class MeleeLauncher : BaseWeaponLauncher
    {
        private void Awake()
        {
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
