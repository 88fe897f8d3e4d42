using UnityEngine;
namespace Assets.Scripts.Gameplay.Weapon
{
    /// <summary>
    /// Carries a shot to where it lands. layerMask holds the layers the hit test can hit.
    /// </summary>
    public abstract class BaseWeaponTransporter : BaseGameObject
    {
        public abstract void Shoot(Vector3 startPosition, Vector3 direction, BaseWeaponDamager damager, LayerMask layerMask, float baseDamage, float criticalHitChance, float criticalHitMultipler);
    }
}
