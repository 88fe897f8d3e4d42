/*
 * Drives a melee alien enemy on top of the shared AI base. An attack is allowed only when the
 * target is within MeleeAttackRange and no cooldown is running; it then starts one of two attack
 * animations, and damage is dealt when the animator calls OnAnimationAttack. The cooldown
 * coroutine and the animation event run independently of each other. On death the enemy reports to
 * the mode controller, then one second later spawns the death effect and disables itself through
 * the object cache.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Gameplay.Weapon;

namespace Assets.Scripts.Gameplay.Enemy
{
    /// <summary>
    /// Класс для управления врагом alien2 
    /// </summary>
    public class Alien2EnemyController : BaseAIEnemyController
    {
        /// <summary>
        /// Дальность атаки
        /// </summary>
        public float MeleeAttackRange;

        /// <summary>
        /// Обновление состояни каждый кадр
        /// </summary>
        public override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Возможность атаки 
        /// </summary>
        /// <returns></returns>
        public override bool CanAttack() 
        {
            // Squared distances avoid a square root. For example, a range of 2 gives a limit of 4,
            // so a target 2.5 away (6.25) is refused.
            if ((CachedTransform.position - target.position).sqrMagnitude > (MeleeAttackRange * MeleeAttackRange) || !_canAttack)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Атака игрока
        /// </summary>
        public override void Attack()
        {
            StartCoroutine(Attack(3.0f));
        }

        IEnumerator Attack(float pause)
        {
            _canAttack = false;

            // Integer Random.Range excludes its upper bound, so AttackType is 0 or 1.
            Animator.SetInteger("AttackType", Random.Range(0, 2));
            Animator.SetBool("IsAttack", true);

            yield return new WaitForSeconds(pause);

            _canAttack = true;
        }
        /// <summary>
        /// Событие в аниматоре для выполнения действия атаки
        /// </summary>
        public void OnAnimationAttack()
        {
            Animator.SetBool("IsAttack", false);
            // The direction is not normalized; its length equals the distance to the target.
            Weapon.Shoot(CachedTransform.position, target.position - CachedTransform.position, Damage, CriticalHitChance, CriticalHitMultipler);
        }
        /// <summary>
        /// Cмерть
        /// </summary>
        public override void Die() 
        {
            Animator.SetBool("IsDead", true);

            canMove = false;

            GameplayController.SharedModeController.EnemyDead(gameObject);
            
            StartCoroutine(ActionPause(() =>
            {
                ObjectsCache.SharedObjectsCache.GetGameObject(DieEffect, CachedTransform.position);
                ObjectsCache.SharedObjectsCache.DisableObject(gameObject);
            },1.0f));

            base.Die();
        }

        /// <summary>
        /// Событие при получения выстрела
        /// </summary>
        /// <param name="damage"></param>
        public override void RecieveDamage(float damage) 
        {
            StartCoroutine(PlayOnce("IsHit"));
            base.RecieveDamage(damage);
        }
    }
}
