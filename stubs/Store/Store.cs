// Stands in for the store's billing service: it answers every purchase unpaid.
using System;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        // Only a test's own call may set this, to have the store answer paid; nothing else sets it.
        public static bool AnswerPaid;

        public static void Purchase(string productId, Action<bool> onResult)
        {
            Debug.Log($"Store: {productId} {(AnswerPaid ? "paid" : "not paid")}");
            onResult(AnswerPaid);
        }
    }
}
