/*
 * Sets up in-app purchasing through Unity IAP and routes completed gem purchases to the shop
 * panel. Awake builds a store configuration with one product per InappItemConfig entry and starts
 * initialization; the store then calls back OnInitialized or OnInitializeFailed, and later
 * ProcessPurchase or OnPurchaseFailed for purchases started by BuyItem. Store product IDs are the
 * package name, a dot and the config id, and OnPurchaseGem strips that prefix again to find the
 * config entry. GetPrice and BuyItem act only once both the store controller and the Apple
 * extensions are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class IAPController : Singleton<IAPController>, IStoreListener
{
    public delegate void OnInitCompled();
    public OnInitCompled onInitCompleted;

    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;
    private bool m_IsGooglePlayStoreSelected;


    public List<InappItemConfig> listInappItem;
    bool m_PurchaseInProgress;
    string m_LastTransationID;
    string m_LastReceipt;

    public PanelShopController panelShopController;

    private void Awake()
    {
        InitIAP();
    }
    public void InitIAP()
    {
        var module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        var builder = ConfigurationBuilder.Instance(module);
        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;
        // Passes the Google Play license public key from the shared config to the store module.
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(Syvofen.Config.IAPKeyHash);

        m_IsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android && module.androidStore == AndroidStore.GooglePlay;


        // Each entry is registered under the same full ID for both the Apple and Google Play
        // stores, e.g. package name "p" and id "gem1" give "p.gem1"; the consumable flag picks the
        // product type.
        for (int i = 0; i < listInappItem.Count; i++)
        {
            Debug.Log("INAPP ID: " + Syvofen.Config.package_name + "." + listInappItem[i].id);
            ProductType type = listInappItem[i].isComsumable ? ProductType.Consumable : ProductType.NonConsumable;
            builder.AddProduct(Syvofen.Config.package_name + "." + listInappItem[i].id, type, new IDs {
            { Syvofen.Config.package_name + "." + listInappItem[i].id, AppleAppStore.Name} ,
            { Syvofen.Config.package_name + "." + listInappItem[i].id, GooglePlay.Name}});
        }

        // Returns at once; the result arrives later through OnInitialized or OnInitializeFailed on
        // this object.
        UnityPurchasing.Initialize(this, builder);
    }
    
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        // Deferred purchases are routed to OnDeferred, which takes no action.
        m_AppleExtensions.RegisterPurchaseDeferredListener(new Action<Product>(OnDeferred));

        if (onInitCompleted != null)
            onInitCompleted();
    }
    /// <summary>
    /// The Apple extension is only fetched in OnInitialized, so this reports false until that
    /// callback has run.
    /// </summary>
    public bool IsInitialized()
    {
        return (m_Controller != null && m_AppleExtensions != null);
    }
    private void OnDeferred(Product obj)
    {
    }
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);
        m_PurchaseInProgress = false;
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }
    /// <summary>
    /// Stores the transaction ID and receipt, then hands products whose ID contains "gem" to
    /// OnPurchaseGem; other products grant nothing here. Returning Complete tells the store the
    /// purchase is finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt received: " + (e.purchasedProduct.receipt != null));

        m_LastTransationID = e.purchasedProduct.transactionID;
        m_LastReceipt = e.purchasedProduct.receipt;
        m_PurchaseInProgress = false;

        string product = e.purchasedProduct.definition.id;
        if (product.Contains("gem"))
        {
            OnPurchaseGem(product);
        }
        return PurchaseProcessingResult.Complete;
    }
    /// <summary>
    /// Removes the package prefix to recover the config id, e.g. "p.gem1" becomes "gem1", then asks
    /// the shop panel to grant it; nothing happens if no config entry matches or no panel is
    /// assigned.
    /// </summary>
    public void OnPurchaseGem(string productID)
    {
        productID = productID.Replace(Syvofen.Config.package_name+ ".", string.Empty);
        var item = listInappItem.Where(it => it.id.Equals(productID)).FirstOrDefault();
        if(item != null && panelShopController != null)
        {
            panelShopController.OnBuyGem(item.id);
        }
    }
    /// <summary>
    /// Returns the store's localized price text, or "Load failed!" when the store is not ready or
    /// the ID is unknown; the ID must be the full store ID including the package prefix.
    /// </summary>
    public string GetPrice(string id)
    {
        string price = "Load failed!";
        if (IsInitialized() && m_Controller.products.WithID(id) != null)
        {
            price = m_Controller.products.WithID(id).metadata.localizedPriceString;

        }

        return price;
    }

    /// <summary>
    /// Starts a purchase only for a known product that is available; when the store is not ready or
    /// the ID is unknown it starts initialization again instead, so the purchase must be requested
    /// again once that completes.
    /// </summary>
    public void BuyItem(string id)
    {
        if (IsInitialized() && m_Controller.products.WithID(id) != null)
        {
            var product = m_Controller.products.WithID(id);
            if (product != null && product.availableToPurchase)
            {
                m_Controller.InitiatePurchase(product);
            }
        }
        else
        {
            InitIAP();
            Debug.LogError("CheckConnection");
        }
    }
}
