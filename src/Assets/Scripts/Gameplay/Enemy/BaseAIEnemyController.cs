using System;
using System.Collections;
using Assets.Scripts.Gameplay.Weapon;
using UnityEngine;

namespace Assets.Scripts.Gameplay.Enemy
{
    /// <summary>
    /// Enemy that walks to the player, faces it and attacks when the subclass allows. Spawn
    /// multipliers are applied to the prefab's own values, so pooled reuse never compounds them.
    /// </summary>
    public abstract class BaseAIEnemyController : BaseDamageReciever
    {
        public Animator Animator;
        public BaseWeaponLauncher Weapon;
        public float Damage;
        public float CriticalHitChance;
        public float CriticalHitMultipler = 2.0f;
        public float ReloadTime = 2.0f;
        public float Speed = 1.0f;
        /// <summary>
        /// The enemy stops walking within this distance of the player.
        /// </summary>
        public float AttackDistance = 2.0f;
        public GameObject DieEffect;

        protected bool _canAttack = true;
        protected bool canMove = true;
        protected Transform target;

        private float _baseHealth;
        private float _baseDamage;
        private float _baseSpeed;

        public override void Awake()
        {
            base.Awake();
            RecordBase();
        }

        private void RecordBase()
        {
            _baseHealth = Health;
            _baseDamage = Damage;
            _baseSpeed = Speed;
        }

        public virtual void Update()
        {
            if (IsDead)
            {
                return;
            }
            if (target == null)
            {
                var player = (PlayerController)FindObjectOfType(typeof(PlayerController));
                if (player == null)
                {
                    return;
                }
                target = player.transform;
            }

            // Height is flattened, so the enemy turns and walks on the ground plane only.
            var lookPosition = target.position;
            lookPosition.y = CachedTransform.position.y;
            CachedTransform.LookAt(lookPosition);

            bool isMove = canMove && (lookPosition - CachedTransform.position).magnitude > AttackDistance;
            if (isMove)
            {
                CachedTransform.position = Vector3.MoveTowards(CachedTransform.position, lookPosition, Speed * Time.deltaTime);
            }
            Animator.SetBool("IsMove", isMove);

            if (CanAttack())
            {
                Attack();
            }
        }

        public abstract bool CanAttack();

        public abstract void Attack();

        /// <summary>
        /// Warms the pool with this enemy's effects.
        /// </summary>
        public void Precache()
        {
            if (DieEffect != null)
            {
                ObjectsCache.SharedObjectsCache.InitObjects(DieEffect, DieEffect.name, 1);
            }
            if (HitEffect != null)
            {
                ObjectsCache.SharedObjectsCache.InitObjects(HitEffect, HitEffect.name, 2);
            }
        }

        /// <summary>
        /// Makes a pooled enemy live again with the spawn multipliers applied to the prefab's
        /// values. For example, base health 10 with HealthMultipler 2 gives 20 every time.
        /// </summary>
        public void Reset(EnemySpawnInformation info)
        {
            Health = _baseHealth * info.HealthMultipler;
            Damage = _baseDamage * info.DamageMultipler;
            Speed = _baseSpeed * info.SpeedMultipler;
            _startHealth = Health;
            IsDead = false;
            canMove = true;
            _canAttack = true;
            Animator.SetBool("IsDead", false);
        }

        /// <summary>
        /// Runs action after pause seconds of scaled time.
        /// </summary>
        public IEnumerator ActionPause(Action action, float pause)
        {
            yield return new WaitForSeconds(pause);
            action();
        }

        /// <summary>
        /// Holds the bool for one frame so it acts like a trigger.
        /// </summary>
        public IEnumerator PlayOnce(string parameter)
        {
            Animator.SetBool(parameter, true);

            yield return null;

            Animator.SetBool(parameter, false);
        }
    }
}
