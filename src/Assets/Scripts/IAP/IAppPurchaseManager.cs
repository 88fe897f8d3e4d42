/*
 * Declares a manager contract with paired methods and events, each completion carrying a single
 * message string.
 */
using System;

namespace Assets.Scripts.IAP
{
	public interface IAppPurchaseManager
	{
		event Action<string> OnPurchaseComplete;

		event Action<string> OnInitializationComplete;

		void PurchaseComplete(string message);

		void InitializationComplete(string message);

		bool IsInitialized { get; set; }
	}
}
