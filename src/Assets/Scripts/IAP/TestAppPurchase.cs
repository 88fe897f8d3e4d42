/*
 * Implements IAppPurchase without contacting any store. Initialize fills Items with one fixed
 * product, marks the object as initialized and raises OnInitializationComplete with that array.
 * Buy and RestorePurchases always throw NotSupportedException, and no other event is ever raised.
 */
using System;

namespace Assets.Scripts.IAP
{
    public class TestAppPurchase : IAppPurchase
    {
        public event Action<ItemInformation[]> OnInitializationComplete;

        public event Action<string> OnInitializationError;

        public event Action<PurchaseInformation> OnItemPurchased;

        public event Action OnItemPurchasingCancel;

        public event Action<string> OnItemPurchasingError;

        public bool IsInitialized { get; set; }

        /// <summary>
        /// The ids argument is never read, and Items always ends up holding exactly one entry.
        /// </summary>
        public void Initialize(string[] ids)
        {
            Items = new[]
                {
                    new ItemInformation
                        {
                            Price = "33 руб",
                            Description = "Даёт вам 100 монет!",
                            Title = "Монеты 100 штук",
                            Id = "com.pririrex.warrior.coins0"
                        }
                };

            IsInitialized = true;

            // The null check is needed because raising an event with no subscribers would throw a
            // NullReferenceException.
            if (OnInitializationComplete != null)
            {
                OnInitializationComplete(Items);
            }
        }

        public void RestorePurchases()
        {
            throw new NotSupportedException();
        }

        public void Buy(string id)
        {
            throw new NotSupportedException();
        }

        public ItemInformation[] Items { get; set; }
    }
}
