/*
 * Runs the survive mode. Start builds a level from the saved difficulty, spawns wave 0 after 3
 * seconds and the first ammo box after 5, and sets the countdown from the level time. FixedUpdate
 * ticks the clock down and calls LevelComplete at zero, so lasting until time runs out is a win.
 * EnemyDead pays a per-kill reward, frees a slot in the spawner and pulls the next non-empty wave
 * once the current one is cleared. LevelComplete and LevelFailed share the _isCompleted flag, so
 * whichever runs first is the only one that records results.
 */
using Assets.Scripts.IAP;
using Assets.Scripts.Social;
using UnityEngine;
using System.Collections;
using System;

namespace Assets.Scripts.Gameplay.Modes
{
    public class SurviveController : BaseModeController
    {
        private tk2dTextMesh _timeText;
        /// <summary>
        /// Seconds component last written to the label, so the text is rewritten at most once per
        /// second.
        /// </summary>
        private int _prevTime;
        /// <summary>
        /// Enemies of the current wave still alive. EnemyDead counts it down, and it is reset to
        /// the size of each newly spawned wave.
        /// </summary>
        private int _enemyCount;
        private int _enemyWave;
        private Level _level;
        private DateTime startTime;
        /// <summary>
        /// Set once by LevelComplete or LevelFailed. It stops the clock and blocks the other ending
        /// from running.
        /// </summary>
        private bool _isCompleted;
        private int _killedEnemy;
        /// <summary>
        /// Makes the ten-second clock sound play a single time instead of on every later step.
        /// </summary>
        private bool _timeSound;

        void Awake()
        {
            // Looked up by type in Awake so it is already set when Start schedules the delayed
            // wave spawn.
            Spawner = (SpawnerScript)FindObjectOfType(typeof(SpawnerScript));
        }

        public override void AddTime()
        {
        }

        private void Start()
        {
            startTime = System.DateTime.Now;
            GameObject.Find("LeftTextMesh").SetActive(false);
            _timeText = GameObject.Find("TimeTextMesh").GetComponent<tk2dTextMesh>();
            // The difficulty comes from TemporaryInformation. With GameType.Survive the generator
            // returns a timed level whose queue lists enemy groups by wave number.
            _level = new LevelGenerator(GameType.Survive, TemporaryInformation.SharedInformation.DificultLevel).GenerateLevel();
            // Wave 0 is spawned after a 3 second wait, and _enemyCount stays 0 until then.
            StartCoroutine(ActionPause(() => 
            {
                _enemyCount = Spawner.SpawnWave(_level, 0);
            }, 3f));
            // Time is the countdown in seconds. For difficulty 0 the generator gives 121 seconds.
            Time = (float) _level.LevelTime.TotalSeconds;

            StartCoroutine(ActionPause(SpawnAmmoBox, 5f));

            // If a purchase fails, the game runs at normal speed again and the shop closes. The
            // handler is also kept in _purchasingError.
            IAPManager.PurchaseManager.OnItemPurchasingError += _purchasingError = obj =>
            {
                UnityEngine.Time.timeScale = 1;
                GameplayController.SharedGameManager.ShopManager.Close();
            };

            // A bought revive resets the player and restores normal time scale. Any other item ID
            // is ignored here.
            IAPManager.PurchaseManager.OnItemPurchased += _purchased = obj =>
            {
                if (obj.ItemId == "com.pririrex.toyspatrol.revive")
                {
                    Debug.Log("Revive Purchase");
                    var player = (PlayerController) FindObjectOfType(typeof(PlayerController));
                    player.Reset();
                    UnityEngine.Time.timeScale = 1;
                }
            };
        }

        /// <summary>
        /// Time counts down per fixed step. The label is rewritten only when the seconds change,
        /// and never for negative time. LevelComplete is called once time runs out, and the clock
        /// stops with the level.
        /// </summary>
        public void FixedUpdate()
        {
            // The clock stops once the level is won or failed.
            if (_isCompleted)
            {
                return;
            }
            Time -= UnityEngine.Time.fixedDeltaTime;
            var span = TimeSpan.FromSeconds(Time);
            if (_prevTime != span.Seconds && Time >= 0)
            {
                _prevTime = span.Seconds;
                // Example: a Time of 65.5 seconds is shown as 01:05.
                _timeText.text = String.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
            }
            if (Time <= 0)
            {
                LevelComplete();
            }

            if (Time <= 10 && !_timeSound)
            {
                _timeSound = true;
                SoundManager.SharedManager.PlayEffect2D("clock");
            }


        }

        public override void EnemyDead(GameObject enemyObject)
        {
            // The per-kill reward is the level's per-kill multiplier times the game's profit
            // multiplier, cut to an int. At difficulty 4 MoneyMultipler is 50, so with a
            // ProfitMultipler of 1.5 each kill adds 75.
            TemporaryInformation.SharedInformation.MoneyProfit += (int)(_level.MoneyMultipler * GameplayController.SharedGameManager.ProfitMultipler);
            TemporaryInformation.SharedInformation.ExperienceProfit += (int)(_level.ExperienceMultipler * GameplayController.SharedGameManager.ProfitMultipler);

            _killedEnemy++;
            int i = 0;
            // Frees one slot under the spawner's on-level cap so that a waiting SpawnEnemy
            // coroutine can proceed.
            Spawner.EnemyDie();

            _enemyCount--;
            // First blood gets 100 steps per kill, and the others one, the kill that ends the
            // level too.
            SocialHelper.IncrementAchievementProgress("com.pririrex.toyspatrol.achievement.firstblood", 100, false);
            SocialHelper.IncrementAchievementProgress("com.pririrex.toyspatrol.achievement.10kills", 1, false);
            SocialHelper.IncrementAchievementProgress("com.pririrex.toyspatrol.achievement.100kills", 1, false);
            SocialHelper.IncrementAchievementProgress("com.pririrex.toyspatrol.achievement.1000kills", 1, false);
            // SpawnWave returns 0 for a wave number with no queue entries, so this loop skips
            // ahead through empty numbers. After 101 tries with nothing found, the level counts as
            // won.
            while (_enemyCount <= 0)
            {
                _enemyWave++;
                _enemyCount = Spawner.SpawnWave(_level, _enemyWave);

                i++;
                if (i > 100)
                {
                    LevelComplete();
                    return;
                }
            }
        }

        public IEnumerator ActionPause(Action action, float pause)
        {
            // WaitForSeconds uses scaled time, so the delay stretches while timeScale is lowered.
            yield return new WaitForSeconds(pause);
            action.Invoke();
        }

        private void SpawnAmmoBox()
        {
            // An ammo box gives 50 ammo and holds its spawn point busy with a BusyTime of 80.
            StartCoroutine(Spawner.SpawnBonus(new BonusSpawnInformation { PrefabName = "AmmoBox", Bonus = 50, BusyTime = 80 }));
        }

        public override void PlayerDead()
        {
            Debug.Log("Player dead");

            // Death does not end the run here. The revive window follows, and a revive purchase is
            // handled by the handler set up in Start.
            GameplayController.SharedGameManager.ShowReviveWindow();
        }


        public override void ObjectTriggered(GameObject gameObject)
        {
        }

        public override void BonusTriggered(GameObject gameObject)
        {
            // Each collected bonus queues a replacement ammo box, so a single box keeps cycling
            // through the bonus points.
            StartCoroutine(Spawner.SpawnBonus(new BonusSpawnInformation { PrefabName = "AmmoBox", Bonus = 50, BusyTime = 80 }));
        }

        public override void LevelComplete()
        {
            if (_isCompleted)
            {
                return;
            }

            var player = (PlayerController)FindObjectOfType(typeof(PlayerController));
            player.Complete();

            _isCompleted = true;
            GameplayController.SharedGameManager.SetInfoParamseters();
            // Percent of shots that hit. With no shots it is 0.
            TemporaryInformation.SharedInformation.Accuracy = (float)TemporaryInformation.SharedInformation.HitCount / (float)Math.Max(1, TemporaryInformation.SharedInformation.ShootsCount) * 100f;
            // Wall-clock time since Start, so it is not affected by timeScale.
            TemporaryInformation.SharedInformation.TimeToLevel = System.DateTime.Now - startTime;
            TemporaryInformation.SharedInformation.EnemyKilled = _killedEnemy;

            if (SoundManager.SharedManager != null)
            {
                SoundManager.SharedManager.PlayEffect2D("victory");
            }

            // The flat level reward is added on top of the per-kill profit collected in EnemyDead.
            // At difficulty 0 it is 258 money and 366 experience before the multiplier.
            TemporaryInformation.SharedInformation.ExperienceProfit += (int)(_level.ExperienceProfit * GameplayController.SharedGameManager.ProfitMultipler);
            TemporaryInformation.SharedInformation.MoneyProfit += (int)(_level.MoneyProfit * GameplayController.SharedGameManager.ProfitMultipler);

            StartCoroutine(ShowCurtainComplete());
            TemporaryInformation.SharedInformation.CompleteWindowShow = true;
            TemporaryInformation.SharedInformation.Victory = true;
        }

        public override void LevelFailed()
        {
            if (_isCompleted)
            {
                return;
            }

            _isCompleted = true;
            GameplayController.SharedGameManager.SetInfoParamseters();
            TemporaryInformation.SharedInformation.Accuracy = (float)TemporaryInformation.SharedInformation.HitCount / (float)Math.Max(1, TemporaryInformation.SharedInformation.ShootsCount) * 100f;
            TemporaryInformation.SharedInformation.TimeToLevel = System.DateTime.Now - startTime;
            TemporaryInformation.SharedInformation.EnemyKilled = _killedEnemy;

            Debug.Log("Level Failed");
            // Slows the game nearly to a stop instead of pausing it, then returns to the menu. No
            // flat level reward is added on failure.
            UnityEngine.Time.timeScale = 0.01f;
            TemporaryInformation.SharedInformation.CompleteWindowShow = true;
            TemporaryInformation.SharedInformation.Victory = false;
            LevelLoader.LoadLevel("menu");
        }
    }
}
