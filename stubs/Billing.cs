// Stand-in for the in-app billing store: purchases go unpaid unless a test has called SetPaying(true).
using System;
using UnityEngine;

namespace Billing
{
    public static class BillingStore
    {
        static bool paying;

        public static void Purchase(string productId, Action<string, bool> onResult)
        {
            bool paid = paying;
            EngineHost.Log("[store] purchase " + productId + (paid ? ": paid" : ": unpaid"));
            onResult?.Invoke(productId, paid);
        }

        // For tests only: whether purchases are paid from now on.
        public static void SetPaying(bool paying) => BillingStore.paying = paying;

        public static void Reset() => paying = false;
    }
}
