/*
 * Wraps Unity IAP for the game's five products. A single instance registers the products and
 * initializes the store. The controller and extension provider are static, so they outlive the
 * component. Buy methods start a purchase, and the store later answers through ProcessPurchase or
 * OnPurchaseFailed. Both paths, and requests that cannot start, report to onPurchaseResult with
 * the product id, a success flag, and the coins and rage granted. success maps a product id to its
 * reward and updates PersistentDataManager.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using PritaLor;

public class IAP : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Listeners receive coin and rage counts of 0 on any failure and for the no-ads product.
    /// </summary>
    public delegate void OnPurchaseResult(string productId, bool success, int coinCount, int rageCount);
    public static IAP Instance;

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public static string kProductGold500 = "gold500";
    public static string kProductGold2000 = "gold2000";
    public static string kProductGold5000 = "gold5000";
    public static string kProductNoADS = "noads";
    public static string kProductStarterPack = "starterpack";

    public OnPurchaseResult onPurchaseResult;

    void Awake()
    {
        // A duplicate is destroyed; the warning is skipped when the duplicate sits on an object
        // that carries a GameManager.
        if (Instance != null)
        {
            if (GetComponent<GameManager>() == null)
                Debug.LogWarning("More than one IAP in the scene");

            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    void Start()
    {
        // Skipped when an earlier instance already initialized the static store controller.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // Both the controller and the extension provider must be set, and they are set only in
        // OnInitialized.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(kProductStarterPack, ProductType.Consumable);

        builder.AddProduct(kProductGold500, ProductType.Consumable);
        builder.AddProduct(kProductGold2000, ProductType.Consumable);
        builder.AddProduct(kProductGold5000, ProductType.Consumable);

        // No-ads is non-consumable, so the store keeps track of its ownership; the other four
        // products can be bought repeatedly.
        builder.AddProduct(kProductNoADS, ProductType.NonConsumable);

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyStarterPack()
    {
        BuyProductID(kProductStarterPack);
    }

    public void Buy500Gold()
    {
        BuyProductID(kProductGold500);
    }

    public void Buy2000Gold()
    {
        BuyProductID(kProductGold2000);
    }

    public void Buy5000Gold()
    {
        BuyProductID(kProductGold5000);
    }

    public void BuyNoADS()
    {
        BuyProductID(kProductNoADS);
    }

    public string GetProductLocalizedPriceString(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null)
            {
                // Returns the price followed by the ISO currency code, such as "4.99 USD". Before
                // initialization, or for an unknown id, it returns an empty string.
                return string.Format("{0} {1}", product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
            }
        }

        return string.Empty;
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            // If the store is not ready or the product is unavailable, failure is reported at once
            // instead of through the store.
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
                return;
            }
        }

        if (onPurchaseResult != null)
            onPurchaseResult(productId, false, 0, 0);
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Rewards are granted before returning Complete, which tells the store the transaction is
        // finished and needs no redelivery.
        success(args.purchasedProduct.definition.id);

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));

        if (onPurchaseResult != null)
            onPurchaseResult(product.definition.id, false, 0, 0);
    }

    public void success(string args)
    {
        bool success = false;
        int goldCount = 0;
        int rageCount = 0;

        // Rewards by product: starterpack gives 500 coins and 5 rage and marks the pack as bought.
        // gold500 gives 1000 coins, gold2000 gives 4000 and gold5000 gives 10000. noads removes
        // ads and grants nothing.
        if (String.Equals(args, kProductStarterPack, StringComparison.Ordinal))
        {
            success = true;
            goldCount = 500;
            rageCount = 5;
            PersistentDataManager.Instance.starterPackPurchased = true;
            Debug.Log("Starter Pack purchased");
        }

        if (String.Equals(args, kProductGold500, StringComparison.Ordinal))
        {
            success = true;
            goldCount = 1000;
        }
        else if (String.Equals(args, kProductGold2000, StringComparison.Ordinal))
        {
            success = true;
            goldCount = 4000;
        }
        else if (String.Equals(args, kProductGold5000, StringComparison.Ordinal))
        {
            success = true;
            goldCount = 10000;
        }
        else if (String.Equals(args, kProductNoADS, StringComparison.Ordinal))
        {
            Debug.Log("You've just bought No Ads!");
            success = true;
            AdManager.Instance.RemoveAds();
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args));
        }

        // Data is saved here only when coins were granted, so no-ads writes nothing in this step.
        if (success && goldCount != 0)
        {
            Debug.Log(string.Format("You've just bought {0} Gold!", goldCount));
            PersistentDataManager.Instance.coinCount += goldCount;
            PersistentDataManager.Instance.rageCount += rageCount;
            PersistentDataManager.Instance.Save();
        }

        if (onPurchaseResult != null)
            onPurchaseResult(args, success, goldCount, rageCount);
    }
}
