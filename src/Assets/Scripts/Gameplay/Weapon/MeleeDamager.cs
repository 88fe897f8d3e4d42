using System;
using UnityEngine;
namespace Assets.Scripts.Gameplay.Weapon
{
    public class MeleeDamager : BaseWeaponDamager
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
            float damage = baseDamage;
            // critChance is random in [0, 1-criticalHitChance], rounded to 2 places, and a hit is
            // critical when it is at most 0.08. Chance 0 gives about 8%, and chance 0.9 gives
            // about 80%.
            double critChance = System.Math.Round(UnityEngine.Random.Range(0, 1.0f - criticalHitChance), 2);
            if (critChance <= 0.08)
            {
                damage *= criticalHitMultipler;
            }
            reciever.RecieveDamage(damage);
            
        }
    }
}
