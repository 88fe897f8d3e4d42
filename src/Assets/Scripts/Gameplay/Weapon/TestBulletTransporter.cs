/*
 * Raycasts up to 100 units and damages both Player- and Enemy-tagged targets, with no tracer and
 * no shot statistics, unlike the player version.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay.Weapon
{
    public class TestBulletTransporter : BaseWeaponTransporter
    {
        public override void Shoot(Vector3 startPosition, Vector3 direction, BaseWeaponDamager damager, LayerMask layerMask, float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            RaycastHit hit;
            Physics.Raycast(startPosition, direction, out hit, 100f, layerMask);

            // A missed raycast leaves hit at its default, so a null transform ends the shot with
            // no effect.
            if (hit.transform == null)
                return;

            if (hit.transform.tag == "Player" || hit.transform.tag == "Enemy")
            {
                var reciever = hit.transform.GetComponent<BaseDamageReciever>();
                damager.Damage(reciever, baseDamage, criticalHitChance, criticalHitMultipler);
                damager.Hit(hit.point, reciever.HitEffect);
            }
            else
            {
                damager.Hit(hit.point, null);
            }
        }
    }
}
