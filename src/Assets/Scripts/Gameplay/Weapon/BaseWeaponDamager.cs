/*
 * Final stage of a shot: transporters call Hit with the impact point and Damage with the receiver
 * they reached.
 */
using UnityEngine;
namespace Assets.Scripts.Gameplay.Weapon
{
    public abstract class BaseWeaponDamager : BaseGameObject
    {
        public abstract void Hit(Vector3 position, GameObject effect = null);

        public abstract void Damage(BaseDamageReciever reciever, float baseDamage, float criticalHitChance, float criticalHitMultipler);
    }
}
