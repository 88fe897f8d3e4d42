/*
 * Runs the timed collect mode: the player picks up target boxes while enemy waves keep coming, and
 * wins when the pickups reach the number of target spawn points. Start generates a Survive-type
 * level, schedules the first wave, the bonuses and the first target, and hooks the purchase
 * events. FixedUpdate counts the clock down and opens the revive window at zero. EnemyDead pays
 * rewards and spawns further waves, and ObjectTriggered counts pickups and respawns a target.
 * LevelComplete and LevelFailed share _isCompleted, so only the first to run writes results into
 * TemporaryInformation.
 */
using System;
using System.Collections;
using System.Text;
using Assets.Scripts.IAP;
using Assets.Scripts.Social;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Gameplay.Modes
{
    public class CollectItemsTimeController : BaseModeController
    {
        private tk2dTextMesh _timeText;
        /// <summary>
        /// Whole-second part of the last time drawn, so the text is rewritten only when that part
        /// changes.
        /// </summary>
        private int _prevTime;
        /// <summary>
        /// Enemies alive in the current wave. It stays 0 until the first wave spawns 3 seconds
        /// after Start.
        /// </summary>
        private int _enemyCount;
        private int _enemyWave;
        private Level _level;
        private int _collectedItems;
        private tk2dTextMesh _leftText;
        private int _itemsCount;
        private DateTime startTime;
        /// <summary>
        /// Shared by LevelComplete and LevelFailed so that only the first of them runs. It also
        /// stops FixedUpdate.
        /// </summary>
        private bool _isCompleted;
        private int _killedEnemy;
        /// <summary>
        /// True once the clock sound has started, so it plays once per countdown until AddTime
        /// clears it.
        /// </summary>
        private bool _timeSound;

        private void Awake()
        {
            // Found in Awake so that Start, which runs after Awake, can read
            // Spawner.TargetSpawnPoint.
            Spawner = FindObjectOfType(typeof(SpawnerScript)) as SpawnerScript;
        }

        public override void AddTime()
        {
            // Sets the clock to 60 seconds rather than adding to it, and stops the clock sound so
            // the warning can play again at 10 seconds.
            Time = 60;
            _timeSound = false;
            SoundManager.SharedManager.StopEffect("clock");
        }

        private void Start()
        {
            startTime = DateTime.Now;
            _leftText = GameObject.Find("LeftTextMesh").GetComponent<tk2dTextMesh>();
            _timeText = GameObject.Find("TimeTextMesh").GetComponent<tk2dTextMesh>();
            _level =
                new LevelGenerator(GameType.Survive, TemporaryInformation.SharedInformation.DificultLevel).
                    GenerateLevel();
            // One pickup per target spawn point, e.g. five points mean the counter starts at 5.
            _itemsCount = Spawner.TargetSpawnPoint.Length;
            _leftText.text = _itemsCount.ToString();
            // Each delayed action runs through ActionPause. Wave 0 comes after 3 s, the ammo box
            // after 5 s, and the health box and first target after 3 s.
            StartCoroutine(ActionPause(() =>
            {
                _enemyCount = Spawner.SpawnWave(_level, 0);
            }, 3f));


            // The clock starts at the generated level's length, e.g. a 2-minute LevelTime gives
            // 120.
            Time = (float) _level.LevelTime.TotalSeconds;
            StartCoroutine(ActionPause(() => { StartCoroutine(Spawner.SpawnBonus(new BonusSpawnInformation() { PrefabName = "AmmoBox", Bonus = 50, BusyTime = 80 })); }, 5f));
            StartCoroutine(ActionPause(() => { StartCoroutine(Spawner.SpawnBonus(new BonusSpawnInformation() { PrefabName = "HealthBox", Bonus = 15, BusyTime = 80 })); }, 3f));
            StartCoroutine(ActionPause(() => { StartCoroutine(Spawner.SpawnTarget(new TargetSpawnInformation() { PrefabName = GeneratePrefabName()})); }, 3f));
            // Each handler is stored in a base field in the same expression that subscribes it, so
            // OnDestroy removes that same delegate. A failed purchase sets time scale back to 1
            // and closes the shop.
            IAPManager.PurchaseManager.OnItemPurchasingError += _purchasingError = (obj) => {
                UnityEngine.Time.timeScale = 1f;
                    GameplayController.SharedGameManager.ShopManager.Close(); };
            IAPManager.PurchaseManager.OnItemPurchased += _purchased = (obj) => {
                // Only the revive item resets the player and restores normal time scale; other
                // items are ignored here.
                if (obj.ItemId=="com.pririrex.toyspatrol.revive")
                {
                    Debug.Log("Revive Purchase");
                    var player = (PlayerController)FindObjectOfType(typeof(PlayerController));
                    player.Reset();
                    UnityEngine.Time.timeScale = 1f;
                }
            };
        }

        public void FixedUpdate()
        {
            // The clock stops once the level is won or failed.
            if (_isCompleted)
            {
                return;
            }
            // E.g. Time = 75.3 is 1 min 15 s, drawn as "01:15". Once Time is below zero, the text
            // keeps its last value.
            Time -= UnityEngine.Time.fixedDeltaTime;
            var span = TimeSpan.FromSeconds(Time);
            if (_prevTime != span.Seconds && Time >= 0)
            {
                _prevTime = span.Seconds;
                _timeText.text = string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
            }
            // Runs on every fixed step while Time is at or below zero and the level is unfinished.
            if (Time <= 0)
            {
                GameplayController.SharedGameManager.ShowReviveWindow();   
            }
            if (Time <= 10)
            {
                if (!_timeSound)
                {
                    _timeSound = true;
                    SoundManager.SharedManager.PlayEffect2D("clock", 1f);
                }
            }
        }

        public override void EnemyDead(GameObject enemyObject)
        {
            // Each kill adds the level's per-kill multiplier times the profit multiplier,
            // truncated to int: 2.5 × 1.5 = 3.75 adds 3.
            TemporaryInformation.SharedInformation.MoneyProfit += (int)(_level.MoneyMultipler * GameplayController.SharedGameManager.ProfitMultipler);
            TemporaryInformation.SharedInformation.ExperienceProfit += (int)(_level.ExperienceMultipler * GameplayController.SharedGameManager.ProfitMultipler);
            _killedEnemy++;
            var i = 0;
            Spawner.EnemyDie();
            _enemyCount--;
            // Counted before the waves below, so the kill that ends the level counts too.
            SocialHelper.IncrementAchievementProgress("com.pririrex.toyspatrol.achievement.firstblood", 100);
            SocialHelper.IncrementAchievementProgress("com.pririrex.toyspatrol.achievement.10kills", 1);
            SocialHelper.IncrementAchievementProgress("com.pririrex.toyspatrol.achievement.100kills", 1);
            SocialHelper.IncrementAchievementProgress("com.pririrex.toyspatrol.achievement.1000kills", 1);
            // While the current wave is empty, spawn the next one; a wave index that returns 0
            // enemies moves straight on to the next. After 101 tries without enemies, the level is
            // completed; in this class that is the only path from kills to LevelComplete.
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

        /// <summary>
        /// Waits pause seconds of scaled game time, then calls action.
        /// </summary>
        public IEnumerator ActionPause(Action action, float pause)
        {
            yield return new WaitForSeconds(pause);
            action();
        }

        public override void PlayerDead()
        {
            Debug.Log("Player dead");
            // A player death opens the revive window rather than failing the level here.
            GameplayController.SharedGameManager.ShowReviveWindow();
            
        }

        public override void ObjectTriggered(GameObject gameObject)
        {
            // E.g. with 5 items, the third pickup shows 2 and the fifth completes the level.
            _collectedItems++;
            _leftText.text = (_itemsCount - _collectedItems).ToString();
            if (_collectedItems == _itemsCount)
            {
                LevelComplete();
            }
            // A new target spawns after every pickup, including the one that completes the level.
            StartCoroutine(ActionPause(() => { StartCoroutine(Spawner.SpawnTarget(new TargetSpawnInformation() { PrefabName = GeneratePrefabName() })); }, 0f));
        }

        private string GeneratePrefabName()
        {
            // Picks one of three target prefabs. Random.Range with int bounds excludes 3, so the
            // name is TargetBoxChest, TargetBoxCrystal or TargetBoxDiamond.
            var stringBuilder=new StringBuilder("TargetBox");
            var typeName = Random.Range(0, 3);
            switch (typeName)
            {
                    case 0:
                    stringBuilder.Append("Chest");
                    break;
                    case 1:
                    stringBuilder.Append("Crystal");
                    break;
                    case 2:
                    stringBuilder.Append("Diamond");
                    break;

                    default:
                    break;
            }
            return stringBuilder.ToString();
        }

        public override void BonusTriggered(GameObject gameObject)
        {
            // Any bonus pickup spawns a fresh ammo box, whatever bonus was taken.
            StartCoroutine(Spawner.SpawnBonus(new BonusSpawnInformation() { PrefabName = "AmmoBox", Bonus = 50, BusyTime = 80 }));
        }

        public override void LevelComplete()
        {
            if (_isCompleted)
            {
                return;
            }
            var player = (PlayerController) FindObjectOfType(typeof (PlayerController));
            player.Complete();
            _isCompleted = true;
            GameplayController.SharedGameManager.SetInfoParamseters();
            // Accuracy in percent, with a divisor of at least 1: 30 hits from 40 shots give 75,
            // and no shots give 0.
            TemporaryInformation.SharedInformation.Accuracy = ((float) TemporaryInformation.SharedInformation.HitCount/
                                                               (float)Math.Max(1, TemporaryInformation.SharedInformation.ShootsCount))*
                                                              100;
            // Wall-clock time since Start, so slowed game time does not shorten it.
            TemporaryInformation.SharedInformation.TimeToLevel = DateTime.Now - startTime;
            TemporaryInformation.SharedInformation.EnemyKilled = _killedEnemy;
            SoundManager.SharedManager.PlayEffect2D("victory", 1.0f);
            // Completion profits times the profit multiplier, added on top of the per-kill totals.
            TemporaryInformation.SharedInformation.ExperienceProfit += (int)(_level.ExperienceProfit * GameplayController.SharedGameManager.ProfitMultipler);
            TemporaryInformation.SharedInformation.MoneyProfit += (int)(_level.MoneyProfit * GameplayController.SharedGameManager.ProfitMultipler);
            // The curtain coroutine loads the menu after its wait and fade; the flags below are
            // set at once.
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
            TemporaryInformation.SharedInformation.Accuracy = ((float) TemporaryInformation.SharedInformation.HitCount/
                                                               (float)Math.Max(1, TemporaryInformation.SharedInformation.ShootsCount))*
                                                              100;
            TemporaryInformation.SharedInformation.TimeToLevel = DateTime.Now - startTime;
            TemporaryInformation.SharedInformation.EnemyKilled = _killedEnemy;

            Debug.Log("Level Failed");
            // Game time is slowed to 1/100 before the menu scene loads.
            UnityEngine.Time.timeScale = 0.01f;
            TemporaryInformation.SharedInformation.CompleteWindowShow = true;
            TemporaryInformation.SharedInformation.Victory = false;
            LevelLoader.LoadLevel("menu");
        }
    }
}
