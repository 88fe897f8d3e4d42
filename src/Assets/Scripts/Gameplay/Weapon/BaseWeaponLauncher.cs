/*
 * Shared state for weapons: reserve and clip counts, the transporter and damager a shot is handed
 * to, and trigger flags that PlayerController reads and writes. Subclasses implement both Shoot
 * overloads; Reload and AddAmmo do nothing unless overridden.
 */
using UnityEngine;


namespace Assets.Scripts.Gameplay.Weapon
{
    public abstract class BaseWeaponLauncher : BaseGameObject
    {
        public int AmmoCount;
        public int AmmoClipSize;
        public int AmmoClipCount;

        public BaseWeaponTransporter Transporter;
        public BaseWeaponDamager Damager;

        public Transform StartPoint;

        public float ReloadTime;
        public float ShootLatency;

        public float Accuracy = 1.0f;

        public bool IsReloading;
        public bool CanShoot;
        public bool ShootPressing = false;
        public bool AimPressing = false;

        public string LayerName;
        /// <summary>
        /// Subclasses set this in Awake to every layer except LayerName, so shots skip the
        /// shooter's own layer.
        /// </summary>
        protected int _layer;

        public abstract void Shoot(float baseDamage, float criticalHitChance, float criticalHitMultipler);

        public abstract void Shoot(Vector3 startPoint, Vector3 direction, float baseDamage, float criticalHitChance, float criticalHitMultipler);

        public virtual void Reload()
        {
        }

        public virtual void AddAmmo(int count)
        {
        }
    }
}
