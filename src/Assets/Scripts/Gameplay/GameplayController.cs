/*
 * Sets up a gameplay scene and handles purchases made during play. On Start it zeroes the per-run
 * profit counters, starts the music and publishes itself through a static field. It also wires the
 * lose window's buttons, adds the mode controller for the chosen game type, applies saved player
 * stats, weapon and active buffs, and then fades the curtain out. Purchases come back through
 * OnIAP, which revives the player or adds medicine or ammo and then saves. SharedModeController
 * and SharedGameManager are static, so other scripts reach the running mode and this controller
 * through them, and the values stay set after this object is gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Modes;
using Assets.Scripts.IAP;
using UnityEngine;
using System.Linq;

namespace Assets.Scripts.Gameplay
{
    public class GameplayController : MonoBehaviour
    {
        /// <summary>
        /// Спрайт кертины.
        /// </summary>
        public tk2dSprite Curtain;

        public InGameShopManager ShopManager;

        public LoseWindowManager LoseManager;

        /// <summary>
        /// Тип игры.
        /// </summary>
        public GameType GameType;

        /// <summary>
        /// The enemy die effect.
        /// </summary>
        public GameObject EnemyDieEffect;

        /// <summary>
        /// Shared mode controller.
        /// </summary>
        public static BaseModeController SharedModeController;

        /// <summary>
        /// Контроллер игры.
        /// </summary>
        public static GameplayController SharedGameManager;

        /// <summary>
        /// Мульпликатор входящих монет из лута.
        /// </summary>
        public float PickUpMultipler = 1.0f;

        /// <summary>
        /// Мульпликатор входящих монет по завершению уровня.
        /// </summary>
        public float ProfitMultipler = 1.0f;

        /// <summary>
        /// Префаб оружия.
        /// </summary>
        public GameObject[] WeaponsPrefab;

        /// <summary>
        /// Сколько применено баффов на игре. Только для конкретной игры
        /// </summary>
        int _currentBuff = 0;

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            // Profit counters start from zero at every level start, so this run's totals count
            // only what is earned from here on.
            TemporaryInformation.SharedInformation.MoneyProfit = 0;
            TemporaryInformation.SharedInformation.ExperienceProfit = 0;

            if (SoundManager.SharedManager != null)
            {
                SoundManager.SharedManager.PlayBackgroundSequence("game");
            }

            // This is set before AddComponent below, which runs the new component's Awake at once,
            // so that code can already read SharedGameManager.
            SharedGameManager = this;

            if (IAPManager.PurchaseManager != null)
            {
                // The handler is attached only when a purchase manager exists; OnDestroy detaches
                // it again so purchases after this scene ends don't reach a destroyed controller.
                IAPManager.PurchaseManager.OnItemPurchased += OnIAP;
            }

            // The lose button ends the level through the mode controller's LevelFailed.
            LoseManager.LoseButton.OnClick += () =>
            {
                SharedModeController.LevelFailed();
            };

            // The revive button only starts the purchase; the effect is applied later in OnIAP
            // when the purchase callback arrives with the revive item id.
            LoseManager.ReviveButton.OnClick += () =>
            {
                IAPManager.PurchaseManager.Buy("com.pririrex.toyspatrol.revive");
            };

            // The event name joins scene name, game type and difficulty with colons, e.g. a scene
            // Level1 on Survive at difficulty 2 gives "Gameplay:StartLevel:Level1:Survive:2".
            GA.API.Design.NewEvent("Gameplay:StartLevel:" + Application.loadedLevelName + ":" + TemporaryInformation.SharedInformation.GameType + ":" + TemporaryInformation.SharedInformation.DificultLevel);

            var analyticsParamaters = new Dictionary<string, string>();
            analyticsParamaters.Add("Level", Application.loadedLevelName);
            analyticsParamaters.Add("GameType", TemporaryInformation.SharedInformation.GameType.ToString());
            analyticsParamaters.Add("Dificult", TemporaryInformation.SharedInformation.DificultLevel.ToString());

            // One mode controller is added to this GameObject for each of the four listed types;
            // the switch has no default, so any other value adds none and SharedModeController
            // keeps its earlier value.
            switch (TemporaryInformation.SharedInformation.GameType)
            {
                case GameType.Survive:
                    {
                        SharedModeController = gameObject.AddComponent<SurviveController>();
                        break;
                    }
                case GameType.KillAll:
                    {
                        SharedModeController = gameObject.AddComponent<KillAllController>();
                        break;
                    }
                case GameType.KillAllTime:
                    {
                        SharedModeController = gameObject.AddComponent<KillAllTimeController>();
                        break;
                    }
                case GameType.CollectItemsTime:
                    {
                        SharedModeController = gameObject.AddComponent<CollectItemsTimeController>();
                        break;
                    }
            }
            GameType = TemporaryInformation.SharedInformation.GameType;
            // A component added at runtime has no inspector values, so the die effect is handed
            // over from this controller's own field.
            SharedModeController.EnemyDieEffect = this.EnemyDieEffect;
            SetPlayerParametres();
            StartCoroutine(ShowGame());
        }

        /// <summary>
        /// Each known item id is checked in turn and unknown ids change nothing, but the save at
        /// the end runs for every callback.
        /// </summary>
        void OnIAP(PurchaseInformation obj)
        {
            var analyticsParamaters = new Dictionary<string, string>();
            if (obj.ItemId == "com.pririrex.toyspatrol.revive")
            {
                SharedModeController.AddTime();
                // Time.deltaTime and WaitForSeconds both use scaled time, so the time scale must
                // be back at 1 before ShowGame starts, or the curtain fade would never advance.
                Time.timeScale = 1;
                StartCoroutine(ShowGame());
                Debug.Log("Revive Purchase");
                if (LoseManager == null)
                {
                    Debug.Log("LoseManager is null");
                    // If the inspector reference is missing, the first LoseWindowManager in the
                    // scene is used instead.
                    LoseManager = (LoseWindowManager)FindObjectOfType(typeof(LoseWindowManager));
                }
                LoseManager.Close();

                var playerController = (PlayerController)FindObjectOfType(typeof(PlayerController));
                playerController.Reset();

                GA.API.Business.NewEvent("BuyInGame:Revive", "USD", 99);
                analyticsParamaters.Add("Type", "Revive");
                analyticsParamaters.Add("Count", "1");
                analyticsParamaters.Add("Dificult", PlayerInformation.SharedInformation.CompletedLevelsCount + "");
            }

            if (obj.ItemId == "com.pririrex.toyspatrol.firstaid0")
            {
                PlayerInformation.SharedInformation.MedecineCount += 1;//Нужно что бы после перезаписи оно не сбросилось

                GA.API.Business.NewEvent("BuyInGame:FirstAid0", "USD", 99);

                analyticsParamaters.Add("Type", "FirstAid");
                analyticsParamaters.Add("Count", "1");
                analyticsParamaters.Add("Dificult", PlayerInformation.SharedInformation.CompletedLevelsCount + "");
            }

            if (obj.ItemId == "com.pririrex.toyspatrol.firstaid1")
            {
                PlayerInformation.SharedInformation.MedecineCount += 3;
                GA.API.Business.NewEvent("BuyInGame:FirstAid1", "USD", 99);

                analyticsParamaters.Add("Type", "FirstAid");
                analyticsParamaters.Add("Count", "3");
                analyticsParamaters.Add("Dificult", PlayerInformation.SharedInformation.CompletedLevelsCount + "");
            }

            if (obj.ItemId == "com.pririrex.toyspatrol.ammo0")
            {
                // Ammo goes to both the saved count and the live weapon, because
                // SetInfoParamseters later overwrites BulletCount from the weapon's AmmoCount, so
                // updating only the saved value would be lost.
                PlayerInformation.SharedInformation.BulletCount += 2000;

                var playerController = (PlayerController)FindObjectOfType(typeof(PlayerController));

                playerController.Weapon.AddAmmo(2000);

                GA.API.Business.NewEvent("BuyInGame:Ammo0", "USD", 99);

                analyticsParamaters.Add("Type", "Ammo");
                analyticsParamaters.Add("Count", "1");
                analyticsParamaters.Add("Dificult", PlayerInformation.SharedInformation.CompletedLevelsCount + "");
            }

            PlayerInformation.SharedInformation.Save(true);
        }

        /// <summary>
        /// Тестовая генерация уровней: выводит, с какого уровня появляется каждый враг
        /// </summary>
        public void EnemiesLevelTest()
        {
            // This walks Survive levels 0 to 299 and logs each enemy prefab name with the first
            // level index where it appears in a generated queue; a name that shows up again later
            // is not logged again.
            var enemies = new List<string>();
            for (int j = 0; j < 300; j++)
            {
                var levelGenerator = new LevelGenerator(GameType.Survive, j);
                var level = levelGenerator.GenerateLevel();
                foreach (var item in level.Queue)
                {
                    if (!enemies.Contains(item.PrefabName))
                    {
                        enemies.Add(item.PrefabName);
                        Debug.Log(item.PrefabName + " : " + j);
                    }
                }
            }
        }

        public void ShowGameShop()
        {
            ShopManager.Show();
        }

        public void ShowReviveWindow()
        {
            LoseManager.Show();
        }

        /// <summary>
        /// Сохранение информации об игре (патроны).
        /// </summary>
        public void SetInfoParamseters()
        {
            // This copies the ammo left on the live weapon into the saved player information and
            // saves it, so shots fired in this run carry over.
            var playerController = (PlayerController)FindObjectOfType(typeof(PlayerController));
            PlayerInformation.SharedInformation.BulletCount = playerController.Weapon.AmmoCount;
            PlayerInformation.SharedInformation.Save(true);
        }

        /// <summary>
        /// Применение параметров игрока, оружия и баффов
        /// </summary>
        public void SetPlayerParametres()
        {
            // Base stats are copied first, because SetBuff then raises some of them by a
            // percentage of these values.
            var playerController = (PlayerController)FindObjectOfType(typeof(PlayerController));
            playerController.MoveSpeed = PlayerInformation.SharedInformation.MoveSpeed;
            playerController.Health = PlayerInformation.SharedInformation.Health;
            playerController.Weapon.AmmoCount = PlayerInformation.SharedInformation.BulletCount;
            playerController.Weapon.ReloadTime = PlayerInformation.SharedInformation.ReloadTime;
            playerController.Damage = PlayerInformation.SharedInformation.CurrentWeapon.Damage;
            playerController.Weapon.Accuracy = PlayerInformation.SharedInformation.CurrentWeapon.Accuracy;
            playerController.Weapon.ShootLatency = PlayerInformation.SharedInformation.CurrentWeapon.Speed;
            playerController.CriticalHitMultipler = PlayerInformation.SharedInformation.CurrentWeapon.CriticalHitDamage;
            playerController.CriticalHitChance = PlayerInformation.SharedInformation.CriticalHitChance;

            // The prefab's GameObject name must equal CurrentWeapon.Name; with no match
            // FirstOrDefault returns null.
            var prefab = WeaponsPrefab.FirstOrDefault(w => w.name == PlayerInformation.SharedInformation.CurrentWeapon.Name);
            // The weapon instance comes from the object cache keyed by the prefab name.
            var weapon = ObjectsCache.SharedObjectsCache.GetGameObject(prefab, prefab.name);
            // The weapon is parented under WeaponPosition with local position zero and scale one,
            // so it sits at that mount whatever transform the cached object had before.
            weapon.transform.parent = playerController.WeaponPosition;
            weapon.transform.localPosition = new Vector3(0, 0, 0);
            weapon.transform.localRotation = new Quaternion();
            weapon.transform.localScale = new Vector3(1, 1, 1);

            foreach (var state in PlayerInformation.SharedInformation.BuffStates)
            {
                Debug.Log("Check buff");
                Debug.Log(state.TimesUp);
                Debug.Log(state.TimesUp.CompareTo(TimeSpan.Zero));

                // Buffs whose time is up are skipped; each remaining one gets its own icon and
                // effect through SetBuff.
                if (state.IsTimesUp)continue;

                SetBuff(playerController, state.Information.Type, state.Information.Bonus);
            }

        }

        /// <summary>
        /// This finds a scene object named UnbuffSprite and renames it, so the next call's Find
        /// returns a different, still unused icon. Each icon sits 4 units left of the one before
        /// it: the first at x = -3, the second at -7, the third at -11. _currentBuff counts only
        /// the buffs applied by this controller.
        /// </summary>
        public void SetBuff(PlayerController player, int buffType, float bonus)
        {
            var buffSprite = GameObject.Find("UnbuffSprite");
            buffSprite.name = "BuffSprite";
            buffSprite.SetActive(true);
            buffSprite.transform.localPosition = new Vector3((-3 - (4 * _currentBuff)), 0, 0);
            _currentBuff++;
            var sprite = buffSprite.GetComponent<tk2dSprite>();

            Debug.Log("Set buff");
            Debug.Log(buffType);


            // Types are checked one by one. Type 0 sets the profit multiplier to 1.5 and type 5
            // sets the pickup multiplier to 2, neither using bonus. Types 1 to 4 raise a stat by
            // bonus percent.
            if (buffType == 0)
            {
                sprite.SetSprite("buff_0");
                ProfitMultipler = 1.5f;
            }

            if (buffType == 1)
            {
                sprite.SetSprite("buff_1");
                // Example: accuracy 0.8 with bonus 10 becomes 0.8 + 0.008 × 10 = 0.88; results
                // above 1 are clamped to 1.
                player.Weapon.Accuracy += (player.Weapon.Accuracy / 100) * bonus;
                Debug.Log("Accuracy buff: " + player.Weapon.Accuracy);
                if (player.Weapon.Accuracy > 1)
                {
                    player.Weapon.Accuracy = 1;
                }
            }

            if (buffType == 2)
            {
                sprite.SetSprite("buff_2");
                // Example: damage 50 with bonus 20 becomes 50 + 0.5 × 20 = 60; damage and move
                // speed have no upper limit here.
                player.Damage += (player.Damage / 100) * bonus;
                Debug.Log("Damage buff: " + player.Damage);
            }

            if (buffType == 3)
            {
                sprite.SetSprite("buff_3");
                // Critical chance is raised by the same percentage rule and then clamped to 1,
                // like accuracy.
                player.CriticalHitChance += (player.CriticalHitChance / 100) * bonus;
                Debug.Log("CriticalHitChance buff: " + player.CriticalHitChance);

                if (player.CriticalHitChance > 1)
                {
                    player.CriticalHitChance = 1;
                }
            }

            if (buffType == 4)
            {
                sprite.SetSprite("buff_4");
                player.MoveSpeed += (player.MoveSpeed / 100) * bonus;
                Debug.Log("Move speed buff: " + player.MoveSpeed);
            }

            if (buffType == 5)
            {
                sprite.SetSprite("buff_5");
                PickUpMultipler = 2f;
            }


        }

        /// <summary>
        /// Fades out the curtain to show the game.
        /// </summary>
        /// <returns>The curtain fade coroutine.</returns>
        public IEnumerator ShowGame()
        {
            // The curtain is shown fully opaque for one second, then its alpha falls linearly over
            // two seconds of frame time, reaching 0.5 at one second in. After that the curtain is
            // deactivated.
            var time = 2;
            Curtain.gameObject.SetActive(true);
            Curtain.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForSeconds(1f);
            for (float i = 0; i < time; i += Time.deltaTime)
            {
                Curtain.color = new Color(1f, 1f, 1f, 1f - (i / time));
                // Yielding a value here waits one frame before the next alpha step.
                yield return 0;
            }
            Curtain.gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            if (IAPManager.PurchaseManager != null)
            {
                IAPManager.PurchaseManager.OnItemPurchased -= OnIAP;
            }
        }
    }
}
