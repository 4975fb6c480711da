/*
 * Stand-in for the Google Play billing plugin's event relay (Prime31 GoogleIABManager): raises the
 * store's answers that GoogleIAB queued, one frame after the call, from a hidden object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GoogleIABManager : MonoBehaviour
    {
        /// <summary>
        /// Of these events, this stub only ever raises billingSupportedEvent,
        /// queryInventorySucceededEvent, purchaseFailedEvent and consumePurchaseFailedEvent, while
        /// the plugin also raises the others when the store reports such answers.
        /// </summary>
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        private static GoogleIABManager _instance;
        private readonly Queue<Action> _answers = new Queue<Action>();

        internal static void Raise(Action answer)
        {
            if (_instance == null)
            {
                GameObject manager = new GameObject("GoogleIABManager");
                DontDestroyOnLoad(manager);
                _instance = manager.AddComponent<GoogleIABManager>();
            }
            _instance._answers.Enqueue(answer);
        }

        private void Update()
        {
            int count = _answers.Count;
            for (int i = 0; i < count; i++)
            {
                _answers.Dequeue()();
            }
        }

        internal static void RaiseBillingSupported()
        {
            if (billingSupportedEvent != null) billingSupportedEvent();
        }

        internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
        }

        internal static void RaisePurchaseFailed(string error, int response)
        {
            if (purchaseFailedEvent != null) purchaseFailedEvent(error, response);
        }

        internal static void RaiseConsumePurchaseFailed(string error)
        {
            if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error);
        }
    }
}
