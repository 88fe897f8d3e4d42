/*
 * Fires an instant player shot. It counts the shot, raycasts up to 100 units against layerMask and
 * sends a cached tracer toward the hit point. Then it either damages an enemy or only shows an
 * impact effect.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay.Weapon
{
    public class PlayerBulletTransporter : BaseWeaponTransporter
    {
        public GameObject Traser;

        public override void Shoot(Vector3 startPosition, Vector3 direction, BaseWeaponDamager damager, LayerMask layerMask, float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            TemporaryInformation.SharedInformation.ShootsCount += 1;

            RaycastHit hit;
            // The raycast's return value is ignored. On a miss, hit stays at its default, so a
            // null hit.transform marks a miss below.
            Physics.Raycast(startPosition, direction, out hit, 100f, layerMask);

            // The tracer goes to the hit point, or 100 units along the shot on a miss.
            if (Traser != null)
            {
                Vector3 aim = hit.transform != null ? hit.point : startPosition + direction.normalized * 100f;
                Transform traser = GetCachedObject(Traser.name, Traser, startPosition).transform;
                traser.LookAt(aim);
                traser.GetComponent<BulletMover>().StartMove(aim);
                ObjectsCache.SharedObjectsCache.DisableObject(traser.gameObject, 2f);
            }

            if (hit.transform == null)
                return;

            // Only Enemy-tagged targets take damage and raise HitCount. If the receiver's
            // HitEffect is null, Hit falls back to the damager's own effect.
            if (hit.transform.tag == "Enemy")
            {
                TemporaryInformation.SharedInformation.HitCount += 1;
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
