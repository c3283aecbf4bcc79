/*
 * Stand-in for the app store's billing service: no store is reached. Every purchase is printed
 * and answered unpaid.
 */
using System;
using UnityEngine;

namespace Billing
{
    public class BillingStore
    {
        public virtual void Purchase(string sku, Action<string, bool> onAnswer)
        {
            Host.Log("[billing] purchase " + sku + ": not paid");
            onAnswer(sku, false);
        }
    }
}
