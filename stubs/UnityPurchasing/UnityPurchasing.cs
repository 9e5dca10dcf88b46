// Stand-in for Unity IAP (not the real billing library): no store. Products get the prices a host sets on
// StandardPurchasingModule; a purchase is declined unless a test sets StandardPurchasingModule.paying.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        // The stand-in store's configuration, set by a host or test.
        public static Dictionary<string, decimal> prices = new Dictionary<string, decimal>();
        public static string currency = "USD";
        public static bool paying;

        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();

        public static void Reset()
        {
            paying = false;
            prices.Clear();
            currency = "USD";
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = storeSpecificId = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(List<Product> all) => this.all = all;

        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        public PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var list = new List<Product>();
            foreach (var definition in builder.products)
            {
                // A product id with no price set gets 0, and every product is marked available,
                // since there is no store to ask.
                StandardPurchasingModule.prices.TryGetValue(definition.id, out decimal price);
                var metadata = new ProductMetadata { localizedPrice = price, isoCurrencyCode = StandardPurchasingModule.currency };
                list.Add(new Product { definition = definition, metadata = metadata, availableToPurchase = true });
            }
            Debug.Log("UnityPurchasing: initialized with " + list.Count + " products");
            var store = new Store(listener, new ProductCollection(list));
            // Called before Initialize returns, whereas real Unity IAP reports initialization
            // later, asynchronously.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public ProductCollection products { get; }

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                Debug.Log("UnityPurchasing: purchase " + product.definition.id + (StandardPurchasingModule.paying ? " paid" : " declined"));
                // The listener hears back at once and the PurchaseProcessingResult it returns is
                // ignored, where the real library keeps a Pending purchase open until it is
                // confirmed.
                if (StandardPurchasingModule.paying)
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() => this is T extension ? extension : default;

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("UnityPurchasing: RestoreTransactions");
                // Reports success at once without replaying earlier purchases through
                // ProcessPurchase, as a real Apple restore does.
                callback(true);
            }
        }
    }
}
