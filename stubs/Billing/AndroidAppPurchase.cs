// Stand-in for the Android billing plug-in (AndroidAppPurchase): no store is here, so every Buy answers unpaid.
using System;
using UnityEngine;

namespace Assets.Scripts.IAP
{
    public class AndroidAppPurchase : IAppPurchase
    {
        public event Action<ItemInformation[]> OnInitializationComplete;
        public event Action<string> OnInitializationError;
        public event Action<PurchaseInformation> OnItemPurchased;
#pragma warning disable 67 // no store dialog here, so nothing is ever cancelled
        public event Action OnItemPurchasingCancel;
#pragma warning restore 67
        public event Action<string> OnItemPurchasingError;

        public ItemInformation[] Items { get; set; }

        public bool IsInitialized { get; set; }

        public void Initialize(string[] ids)
        {
            if (ids == null)
            {
                if (OnInitializationError != null) OnInitializationError("No product ids");
                return;
            }
            Items = new ItemInformation[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                Items[i] = new ItemInformation { Id = ids[i], Title = ids[i], Description = string.Empty, Price = string.Empty };
            }
            IsInitialized = true;
            Debug.Log("Billing: initialized with " + ids.Length + " items");
            if (OnInitializationComplete != null) OnInitializationComplete(Items);
        }

        public void RestorePurchases()
        {
            Debug.Log("Billing: restore purchases (no store here, nothing to restore)");
        }

        /// <summary>
        /// In this stub, Buy never opens a store and never charges; it always raises
        /// OnItemPurchasingError. A purchase only succeeds through CompletePaidPurchaseForTest.
        /// </summary>
        public void Buy(string id)
        {
            string message = "Purchase of " + id + " was not paid";
            Debug.Log("Billing: " + message);
            if (OnItemPurchasingError != null) OnItemPurchasingError(message);
        }

        // For tests only (internal, seen by the test project alone): the one way to make a purchase pay.
        internal void CompletePaidPurchaseForTest(string id)
        {
            Debug.Log("Billing: test purchase of " + id + " paid");
            if (OnItemPurchased != null)
            {
                OnItemPurchased(new PurchaseInformation { ItemId = id, PurchaseKey = "test-" + Guid.NewGuid().ToString("N") });
            }
        }
    }
}
