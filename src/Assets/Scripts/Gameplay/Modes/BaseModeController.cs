/*
 * Shared base for the game-mode scripts. Subclasses fill the public clock, enemy count and spawner
 * fields, receive gameplay events through the abstract methods, and store their purchase handlers
 * in the two protected fields so that OnDestroy can remove them. Two coroutines fade the curtain
 * sprite from transparent to opaque; the curtain comes from the GameplayController on the same
 * object. The completion fade then loads the menu scene.
 */
using System;
using System.Collections;
using Assets.Scripts.IAP;
using UnityEngine;

namespace Assets.Scripts.Gameplay.Modes
{
    public abstract class BaseModeController: MonoBehaviour
    {
        /// <summary>
        /// Seconds left on a mode's clock. Timed modes count it down, and their AddTime sets it to
        /// 60.
        /// </summary>
        public float Time;
        public int EnemyCount;
        public SpawnerScript Spawner;
        public GameObject EnemyDieEffect;
        public Transform Target;

        /// <summary>
        /// Set in ShowCurtainComplete after its 2-second wait, so later calls end at once. A call
        /// that started during that wait still runs.
        /// </summary>
        private bool _isShowCurtain;
        // The purchase handlers a mode adds in Start.
        protected Action<string> _purchasingError;
        protected Action<PurchaseInformation> _purchased;
        public abstract void EnemyDead(GameObject enemyObject);
        public abstract void PlayerDead();
        public abstract void ObjectTriggered(GameObject gameObject);
        public abstract void BonusTriggered(GameObject gameObject);
        public abstract void LevelFailed();
        public abstract void LevelComplete();
        public abstract void AddTime();

        /// <summary>
        /// Removes the purchase handlers added in Start, so a later purchase does not reach a
        /// level that is gone.
        /// </summary>
        private void OnDestroy()
        {
            IAPManager.PurchaseManager.OnItemPurchasingError -= _purchasingError;
            IAPManager.PurchaseManager.OnItemPurchased -= _purchased;
        }

        public IEnumerator ShowCurtainDead()
        {
            // Fade length in seconds. Alpha is i / time, so at i = 1.5 the curtain is half opaque.
            int time = 3;

            Debug.Log("ShowCurtainDead");
            yield return new WaitForSeconds(0.1f);
            var Curtain= gameObject.GetComponent<GameplayController>().Curtain;
            Curtain.gameObject.SetActive(true);
            // Read once before the loop, so each frame of the fade adds this same step.
            float delta = tk2dUITime.deltaTime;
            Curtain.color = new Color(1f, 1f, 1f, 0f);
            for (float i = 0; i < time; i += delta)
            {
                Curtain.color = new Color(1f, 1f, 1f, i / time);
                yield return 0;
            }
        }
        public IEnumerator ShowCurtainComplete()
        {
            if (_isShowCurtain)
                yield break;
            yield return new WaitForSeconds(2f);
            _isShowCurtain = true;
            int time = 3;

            Debug.Log("ShowCurtainComplete");
            var Curtain = gameObject.GetComponent<GameplayController>().Curtain;
            Curtain.gameObject.SetActive(true);
            float delta = tk2dUITime.deltaTime;
            Curtain.color = new Color(1f, 1f, 1f, 0f);
            for (float i = 0; i < time; i += delta)
            {
                Curtain.color = new Color(1f, 1f, 1f, i / time);
                yield return 0;
            }

            LevelLoader.LoadLevel("menu");
        }
    }
}
