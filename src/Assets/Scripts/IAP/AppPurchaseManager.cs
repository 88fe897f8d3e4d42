/*
 * Relays purchase and initialization messages to whoever subscribes to the two events, and keeps
 * an initialization flag that only outside callers set.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.IAP
{
    public class AppPurchaseManager : IAppPurchaseManager
    {
        private bool _isInitialized;

        public event Action<string> OnPurchaseComplete;
        public event Action<string> OnInitializationComplete;

        /// <summary>
        /// With no subscribers the event is null, so the check makes the call do nothing instead of
        /// throwing a NullReferenceException.
        /// </summary>
        public void PurchaseComplete(string message)
        {
            if (OnPurchaseComplete != null)
            {
                OnPurchaseComplete(message);
            }
        }

        public void InitializationComplete(string message)
        {
            if (OnInitializationComplete != null)
            {
                OnInitializationComplete(message);
            }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
            set { _isInitialized = value; }
        }
    }
}
