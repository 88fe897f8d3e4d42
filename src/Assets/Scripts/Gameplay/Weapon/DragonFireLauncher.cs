/*
 * Launches a pooled projectile per shot. Each shot takes its own copy of the Transporter object
 * from ObjectsCache and has it fly with the shared Damager, so several can be in flight at once.
 */
using UnityEngine;
namespace Assets.Scripts.Gameplay.Weapon
{
    public class DragonFireLauncher : BaseWeaponLauncher
    {
        private void Awake()
        {
            _layer = ~(1 << LayerMask.NameToLayer(LayerName));
        }

        public void Start()
        {
            // Preloads three copies of the transporter object into the pool.
            ObjectsCache.SharedObjectsCache.InitObjects(Transporter.gameObject, Transporter.gameObject.name, 3);
        }

        public override void Shoot(float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            // Without a given point, the shot starts at this object and follows its forward axis.
            Shoot(CachedTransform.position, CachedTransform.forward, baseDamage, criticalHitChance, criticalHitMultipler);
        }

        public override void Shoot(Vector3 startPoint, Vector3 direction, float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            GameObject trans = ObjectsCache.SharedObjectsCache.GetGameObject(Transporter.gameObject, startPoint, Transporter.name);
            BaseWeaponTransporter transporter = trans.GetComponent<BaseWeaponTransporter>();
            transporter.Shoot(startPoint, direction, Damager, _layer, baseDamage, criticalHitChance, criticalHitMultipler);
        }
    }
}
