using UnityEngine;
using System.Collections;

namespace Assets.Scripts.Gameplay.Enemy
{
    /// <summary>
    /// Класс для управления врагом alien1 
    /// </summary>
    public class Alien1EnemyController : BaseAIEnemyController
    {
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
            if (!_canAttack)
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
            StartCoroutine(Attack(ReloadTime));
        }

        IEnumerator Attack(float pause)
        {
            // Clearing the flag first blocks a second Attack call from starting another cooldown
            // until the pause ends.
            _canAttack = false;

            Animator.SetBool("IsAttack", true);

            // ReloadTime sets the cooldown, counted from the start of the attack rather than from
            // the shot.
            yield return new WaitForSeconds(pause);

            _canAttack = true;
        }
        /// <summary>
        /// Событие в аниматоре для выполнения действия атаки
        /// </summary>
        public void OnAnimationAttack()
        {
            
            // Resetting the flag here, when the animation signals the hit, keeps the attack
            // animation from looping into a second shot.
            Animator.SetBool("IsAttack", false);
            Weapon.Shoot(Damage, CriticalHitChance, CriticalHitMultipler);
            Debug.Log("Alien1 attack");
        }
        /// <summary>
        /// Cмерть
        /// </summary>
        public override void Die() 
        {
            Animator.SetBool("IsDead", true);

            canMove = false;

            GameplayController.SharedModeController.EnemyDead(gameObject);

            // The effect spawn and return to the pool wait one second so the death animation can
            // play first.
            StartCoroutine(ActionPause(() =>
            {
                ObjectsCache.SharedObjectsCache.GetGameObject(DieEffect, CachedTransform.position);
                ObjectsCache.SharedObjectsCache.DisableObject(gameObject);
            }, 1.0f));

            // The base death logic runs right away, before the delayed removal.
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
