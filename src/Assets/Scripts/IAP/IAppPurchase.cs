/*
 * Declares an in-app purchase contract keyed by string product ids; its methods return void, so
 * initialization, purchase, cancellation and errors are reported through events.
 */
using System;

namespace Assets.Scripts.IAP
{
	public interface IAppPurchase
	{
		event Action<ItemInformation[]> OnInitializationComplete;

		event Action<string> OnInitializationError;

		event Action<PurchaseInformation> OnItemPurchased;

		event Action OnItemPurchasingCancel;

		event Action<string> OnItemPurchasingError;

		void Initialize(string[] ids);

		void RestorePurchases();

		void Buy(string id);

		ItemInformation[] Items { get; set; }

		bool IsInitialized { get; set; }
	}
}
