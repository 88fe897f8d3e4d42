using UnityEngine;
namespace Assets.Scripts.Gameplay.Weapon
{
    /// <summary>
    /// Carries a shot to where it lands. sender is the layer mask used for the hit test.
    /// </summary>
    public abstract class BaseWeaponTransporter : BaseGameObject
    {
        public abstract void Shoot(Vector3 startPosition, Vector3 direction, BaseWeaponDamager damager, LayerMask sender, float baseDamage, float criticalHitChance, float criticalHitMultipler);
    }
}
