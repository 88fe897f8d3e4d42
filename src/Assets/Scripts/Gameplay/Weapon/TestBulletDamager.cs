/*
 * Hit spawns the given or default effect from the shared cache. Damage uses the player crit roll
 * but spawns no crit effect.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay.Weapon
{
    public class TestBulletDamager : BaseWeaponDamager
    {
        public GameObject HitEffect;

        public override void Hit(Vector3 position, GameObject effect)
        {
            var effectToShow = (effect == null) ? HitEffect : effect;

            ObjectsCache.SharedObjectsCache.GetGameObject(effectToShow, position, effectToShow.name);
        }

        public override void Damage(BaseDamageReciever reciever, float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            var damage = baseDamage;
            // A roll that rounds to 0.08 or less crits. A higher criticalHitChance shrinks the
            // range and raises the odds.
            var critChance = System.Math.Round(Random.Range(0f, 1f - criticalHitChance), 2);

            if (critChance <= 0.08)
            {
                damage *= criticalHitMultipler;
            }

            reciever.RecieveDamage(damage);
        }
    }
}
