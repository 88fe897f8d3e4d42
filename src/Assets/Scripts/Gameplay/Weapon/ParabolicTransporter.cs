/*
 * Pooled projectile that flies a fixed-angle arc to a point set from the shot direction and deals
 * area damage on its first collision. Shoot stores the damage values and damager for that
 * collision, places the object and starts SimulateProjectile, which moves the transform itself
 * each frame. OnCollisionEnter spawns the impact effect, damages every receiver within HitRadius
 * on the target layer and returns the object to the pool.
 */
using UnityEngine;
using System.Collections;
namespace Assets.Scripts.Gameplay.Weapon
{
    public class ParabolicTransporter : BaseWeaponTransporter
    {
        public float gravity = 9.8f;
        public float firingAngle = 45.0f;
        public float HitRadius;
        public string TargetLayerName;

        public Vector3 Target;

        private int _layer;

        float baseDamage, criticalHitChance, criticalHitMultipler;
        BaseWeaponDamager damager;

        public override void Shoot(Vector3 startPosition, Vector3 direction, BaseWeaponDamager damager, LayerMask layerMask,
            float baseDamage, float criticalHitChance, float criticalHitMultipler)
        {
            this.baseDamage = baseDamage;
            this.criticalHitChance = criticalHitChance;
            this.criticalHitMultipler = criticalHitMultipler;
            this.damager = damager;

            CachedTransform.position = startPosition;

            // The target is the start plus the direction, dropped 0.2 units, so the direction's
            // length sets the range.
            Target = CachedTransform.position + direction + new Vector3(0, -0.2f,0);
            
            rigidbody.AddForce(new Vector3(0, -0.5f, 0), ForceMode.Impulse);
            StartCoroutine(SimulateProjectile());
        }

        public void Start()
        {
            // Mask of TargetLayerName alone, used by the area-damage search.
            _layer = 1 << LayerMask.NameToLayer(TargetLayerName);
        }

        private IEnumerator SimulateProjectile()
        {
            float target_Distance = Vector3.Distance(CachedTransform.position, Target);

            // The range formula d = v²·sin(2θ)/g is solved for v², and its square root is the
            // launch speed. Example: d 10, angle 45 and gravity 9.8 give v² 98, v about 9.9, Vx
            // and Vy about 7.0, and a flight of about 1.43 s.
            float projectile_Velocity = target_Distance/(Mathf.Sin(2*firingAngle*Mathf.Deg2Rad)/gravity);

            float Vx = Mathf.Sqrt(projectile_Velocity)*Mathf.Cos(firingAngle*Mathf.Deg2Rad);
            float Vy = Mathf.Sqrt(projectile_Velocity)*Mathf.Sin(firingAngle*Mathf.Deg2Rad);

            float flightDuration = target_Distance/Vx;

            CachedTransform.rotation = Quaternion.LookRotation(Target - CachedTransform.position);

            float elapse_time = 0;

            while(elapse_time < flightDuration)
            {
                // Translate works in local space after the look rotation, so z is travel toward
                // the target and y is the arc height. The motion stops after flightDuration even
                // if nothing was hit.
                CachedTransform.Translate(0, (Vy - (gravity*elapse_time))*Time.deltaTime, Vx*Time.deltaTime);

                elapse_time += Time.deltaTime;

                yield return null;
            }

        }

        public void OnCollisionEnter(Collision collision)
        {
            damager.Hit(CachedTransform.position);
            // The impact effect plays first, then every receiver within HitRadius on the target
            // layer takes damage.
            Collider[] colliders = Physics.OverlapSphere(CachedTransform.position, HitRadius, _layer);
            foreach (Collider coll in colliders)
            {
                BaseDamageReciever reciever = coll.GetComponent<BaseDamageReciever>();
                if (reciever != null)
                {
                    damager.Damage(reciever, baseDamage, criticalHitChance, criticalHitMultipler);
                }
            }
            ObjectsCache.SharedObjectsCache.DisableObject(gameObject);
        }
    }
}
