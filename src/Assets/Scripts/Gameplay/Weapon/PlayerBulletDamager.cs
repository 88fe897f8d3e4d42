/*
 * Shows hit effects and applies damage for player shots: Hit spawns a cached effect, while Damage
 * may roll a crit, multiply the damage and show CritEffect one unit above the receiver.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay.Weapon
{
    public class PlayerBulletDamager : BaseWeaponDamager
    {
        public GameObject HitEffect;
        public GameObject CritEffect;

        public override void Hit(Vector3 position, GameObject effect)
        {
            var effectToShow = (effect == null) ? HitEffect : effect;

            ObjectsCache.SharedObjectsCache.GetGameObject(effectToShow, position, effectToShow.name);
        }

        public override void Damage(BaseDamageReciever reciever, float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            var damage = baseDamage;
            // A crit happens if the roll rounds to 0.08 or less. That is about 8.5% at chance 0
            // and 17% at 0.5, and it is certain from 0.92 up.
            var critChance = System.Math.Round(Random.Range(0f, 1f - criticalHitChance), 2);

            if (critChance <= 0.08)
            {
                damage *= criticalHitMultipler;
                ObjectsCache.SharedObjectsCache.GetGameObject(CritEffect, reciever.transform.position + Vector3.up, CritEffect.name);
            }

            reciever.RecieveDamage(damage);
        }

    }
}
