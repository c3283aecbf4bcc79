/*
 * Sends purchase requests to the store's billing service and handles the answer. Only a paid
 * purchase of the "admob" item acts on it, by calling AdmobManager's DisableAllAds; any other item
 * or an unpaid result is ignored.
 */
using Billing;

public class BillingManager
{
    public static BillingManager Instance = new BillingManager();

    // The app store's billing service.
    public BillingStore store = new BillingStore();

    //******************************************************************************************
    // INTERFACE
    //******************************************************************************************

    public void Purchase(string sku)
    {
        store.Purchase(sku, OnPurchase);
    }

    //******************************************************************************************
    // PRIVATE
    //******************************************************************************************

    // A paid "admob" removes the ads.
    private void OnPurchase(string sku, bool paid)
    {
        if (paid && sku == "admob")
            AdmobManager.Instance.DisableAllAds();
    }
}
