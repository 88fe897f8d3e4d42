/*
 * Damager that heals instead of harming. Damage passes baseDamage, truncated to an int, to Heal
 * and ignores the critical values. Hit spawns the given effect, or HitEffect when none is given,
 * from the pool.
 */
using UnityEngine;
namespace Assets.Scripts.Gameplay.Weapon
{
    public class HealDamager : BaseWeaponDamager
    {

        public GameObject HitEffect;

        public override void Hit(Vector3 position, GameObject effect = null)
        {
            GameObject obj;
            if (effect == null)
            {
                obj = HitEffect;
            }
            else
            {
                obj = effect;
            }

            ObjectsCache.SharedObjectsCache.GetGameObject(obj, position, obj.name);
        }

        public override void Damage(BaseDamageReciever reciever, float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            reciever.Heal((int)baseDamage);
        }
    }
}
