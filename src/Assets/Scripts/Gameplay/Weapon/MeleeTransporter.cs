/*
 * Resolves a shot at once with one raycast of up to 100 units. A Player- or Enemy-tagged hit takes
 * damage and shows the receiver's own hit effect. Other surfaces show the damager's default
 * effect, and a miss does nothing.
 */
using UnityEngine;
namespace Assets.Scripts.Gameplay.Weapon
{
    public class MeleeTransporter : BaseWeaponTransporter
    {
        public override void Shoot(Vector3 startPosition, Vector3 direction, BaseWeaponDamager damager, LayerMask layerMask,
            float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            RaycastHit hit;
            Physics.Raycast(startPosition,
                                direction,
                                out hit, 100.0f,
                                layerMask.value);
            if (hit.transform == null)
            {
                return;
            }
            if (hit.transform.tag == "Player" || hit.transform.tag == "Enemy")
            {
                // Objects tagged Player or Enemy must carry a BaseDamageReciever here.
                BaseDamageReciever reciever = hit.transform.GetComponent<BaseDamageReciever>();
                damager.Damage(reciever, baseDamage, criticalHitChance, criticalHitMultipler);
                damager.Hit(hit.point, reciever.HitEffect);
            }
            else
            {
                damager.Hit(hit.point);
            }
        }
    }
}
