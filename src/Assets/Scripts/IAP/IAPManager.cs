/*
 * Keeps one purchase component alive across scene loads. The first instance to start stores a new
 * AndroidAppPurchase in the static PurchaseManager, registers the product IDs and subscribes the
 * success and error handlers, and any later copy removes itself. On a successful purchase the
 * handler matches the item ID, adds currency to PlayerInformation.SharedInformation, flashes the
 * matching on-screen counter, sends a business analytics event and then saves. Errors appear in
 * the status bar. InitComplete and PurchaseComplete pass their message strings to the static
 * _manager, and PlayerPrefs are flushed whenever the app quits or pauses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.IAP
{
    public class IAPManager : MonoBehaviour
    {
        /// <summary>
        /// This field is static, so it survives scene loads, and Start also uses it as the marker
        /// that an instance has already been set up.
        /// </summary>
        public static IAppPurchase PurchaseManager;
        private static IAppPurchaseManager _manager;

        public bool IsInitialized = false;

        void Start()
        {
            // A second IAPManager in a later scene finds PurchaseManager already set and removes
            // itself, which stops the handlers from being subscribed twice. Destroy(this) removes
            // only this component, not its GameObject.
            if (PurchaseManager != null)
            {
                Destroy(this);
                Debug.Log("Copy destroy");
                return;
            }

            // This keeps the manager's GameObject alive through Application.LoadLevel calls, so
            // the component still exists to run Highlite coroutines after a scene change.
            DontDestroyOnLoad(this);

            _manager = new AppPurchaseManager();
            PurchaseManager = new AndroidAppPurchase();
            // The handler below grants rewards only for IDs it matches by exact string. A
            // purchased ID that has no branch still shows the success bar and triggers a save, but
            // it changes no balance.
            PurchaseManager.Initialize(new[]
                {
                    "com.pririrex.toyspatrol.revive",
                    "com.pririrex.toyspatrol.firstaid0",
                    "com.pririrex.toyspatrol.firstaid1",
                    "com.pririrex.toyspatrol.ammo0",
                    "com.pririrex.toyspatrol.gem0",
                    "com.pririrex.toyspatrol.gem1",
                    "com.pririrex.toyspatrol.gem2",
                    "com.pririrex.toyspatrol.money0",
                    "com.pririrex.toyspatrol.money1",
                    "com.pririrex.toyspatrol.money2",
                    "com.pririrex.toyspatrol.pack0",
                });

            // A new parameter dictionary is created for each purchase. The ifs are independent
            // checks, but the IDs are distinct, so at most one branch runs.
            PurchaseManager.OnItemPurchased += (obj) =>
                {
                    var analyticsParamaters = new Dictionary<string, string>();

                    Debug.Log("Purchased: " + obj.ItemId);

                    StatusBar.SharedBar.ShowBar(
                                                BarStatus.Success,
                                                LanguageManager.GetText("_purchaseComplete"),
                                                3);

                    // gem0 adds 100 gems. The analytics event gets a type string, the currency
                    // code "USD" and an integer amount.
                    if (obj.ItemId == "com.pririrex.toyspatrol.gem0")
                    {
                        PlayerInformation.SharedInformation.Gem += 100;
                        Highlite("GemCount");

                        GA.API.Business.NewEvent(
                                                 "BuyCurrency:Gem0",
                                                 "USD",
                                                 99);
                        analyticsParamaters.Add("Type", "Gem");
                        analyticsParamaters.Add("Count", "100");
                        analyticsParamaters.Add("Dificult", PlayerInformation.SharedInformation.CompletedLevelsCount.ToString());
                    }
                    if (obj.ItemId == "com.pririrex.toyspatrol.gem1")
                    {
                        PlayerInformation.SharedInformation.Gem += 500;
                        Highlite("GemCount");
                        GA.API.Business.NewEvent(
                                                 "BuyCurrency:Gem1",
                                                 "USD",
                                                 399);
                        analyticsParamaters.Add("Type", "Gem");
                        analyticsParamaters.Add("Count", "500");
                        analyticsParamaters.Add("Dificult", PlayerInformation.SharedInformation.CompletedLevelsCount.ToString());
                    }
                    if (obj.ItemId == "com.pririrex.toyspatrol.gem2")
                    {
                        PlayerInformation.SharedInformation.Gem += 1500;
                        Highlite("GemCount");
                        GA.API.Business.NewEvent(
                                                 "BuyCurrency:Gem2",
                                                 "USD",
                                                 999);
                        analyticsParamaters.Add("Type", "Gem");
                        analyticsParamaters.Add("Count", "1500");
                        analyticsParamaters.Add("Dificult", PlayerInformation.SharedInformation.CompletedLevelsCount.ToString());
                    }
                    if (obj.ItemId == "com.pririrex.toyspatrol.money0")
                    {
                        PlayerInformation.SharedInformation.Money += 20000;
                        Highlite("MoneyCount");
                        GA.API.Business.NewEvent(
                                                 "BuyCurrency:Money0",
                                                 "USD",
                                                 99);
                        analyticsParamaters.Add("Type", "Money");
                        analyticsParamaters.Add("Count", "20000");
                        analyticsParamaters.Add("Dificult", PlayerInformation.SharedInformation.CompletedLevelsCount.ToString());
                    }
                    if (obj.ItemId == "com.pririrex.toyspatrol.money1")
                    {
                        PlayerInformation.SharedInformation.Money += 100000;
                        Highlite("MoneyCount");
                        GA.API.Business.NewEvent(
                                                 "BuyCurrency:Money1",
                                                 "USD",
                                                 399);
                        analyticsParamaters.Add("Type", "Money");
                        analyticsParamaters.Add("Count", "100000");
                    }
                    if (obj.ItemId == "com.pririrex.toyspatrol.money2")
                    {
                        PlayerInformation.SharedInformation.Money += 500000;
                        Highlite("MoneyCount");
                        GA.API.Business.NewEvent(
                                                 "BuyCurrency:Money2",
                                                 "USD",
                                                 999);
                        analyticsParamaters.Add("Type", "Money");
                        analyticsParamaters.Add("Count", "500000");
                        analyticsParamaters.Add("Dificult", PlayerInformation.SharedInformation.CompletedLevelsCount.ToString());
                    }
                    // pack0 is the only branch that grants both currencies, 1,000,000 money and
                    // 2000 gems, and it therefore highlights both counters.
                    if (obj.ItemId == "com.pririrex.toyspatrol.pack0")
                    {
                        PlayerInformation.SharedInformation.Money += 1000000;
                        PlayerInformation.SharedInformation.Gem += 2000;
                        Highlite("MoneyCount");
                        Highlite("GemCount");
                        GA.API.Business.NewEvent(
                                                 "BuyCurrency:Pack0",
                                                 "USD",
                                                 2499);
                        analyticsParamaters.Add("Type", "Pack");
                        analyticsParamaters.Add("Count", "1");
                        analyticsParamaters.Add("Dificult", PlayerInformation.SharedInformation.CompletedLevelsCount.ToString());
                    }

                    // Save runs with its default forceWrite of true, so the new balance is written
                    // and PlayerPrefs are flushed at once after every purchase callback.
                    PlayerInformation.SharedInformation.Save();
                };

            // The error handler receives a plain message string and shows it unchanged in the
            // error bar for 5 seconds.
            PurchaseManager.OnItemPurchasingError += (obj) =>
                {
                    Debug.Log("Unity Purchase error: " + obj);

                    StatusBar.SharedBar.ShowBar(
                                                BarStatus.Error,
                                                obj,
                                                5);
                };
        }

        /// <summary>
        /// Highlite finds the counter by GameObject name, for example "GemCount". If that object is
        /// not in the current scene or has no tk2dTextMesh, nothing happens. Otherwise it runs the
        /// Alarms.NoMoneyAnimation coroutine on this component with green, 0.2 and 3.
        /// </summary>
        private void Highlite(string name)
        {
            var go = GameObject.Find(name);

            if (go != null)
            {
                var text = go.GetComponent<tk2dTextMesh>();

                if (text != null)
                    StartCoroutine(Alarms.NoMoneyAnimation(text, Color.green, 0.2f, 3));
            }
        }

        /// <summary>
        /// PlayerPrefs.Save writes pending values to storage. Doing it on pause as well as on quit
        /// matters because a mobile app can be killed while paused without ever receiving a quit.
        /// </summary>
        void OnApplicationQuit()
        {
            PlayerPrefs.Save();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// IsInitialized becomes true only here, after _manager has received the initialization
        /// message.
        /// </summary>
        private void InitComplete(string message)
        {
            _manager.InitializationComplete(message);
            Debug.Log(message);
            IsInitialized = true;
        }

        private void PurchaseComplete(string message)
        {
            _manager.PurchaseComplete(message);
            Debug.Log(message);
        }
    }
}
