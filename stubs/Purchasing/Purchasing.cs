// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in. Initialisation succeeds with the configured products and a price; every purchase fails as unpaid, unless a test sets UnityPurchasing.TestApproveNextPurchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum FakeStoreUIMode { StandardUser }
    public enum AndroidStore { GooglePlay }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RegisterPurchaseDeferredListener(Action<Product> callback); }
    public interface IStoreConfiguration { }
    public interface IMicrosoftConfiguration : IStoreConfiguration { bool useMockBillingSystem { get; set; } }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }
    public interface IPurchasingModule { }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public AndroidStore androidStore => AndroidStore.GooglePlay;
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores)
        {
            foreach (string s in stores)
            {
                ids[s] = id;
            }
        }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        private class Config : IMicrosoftConfiguration, IGooglePlayConfiguration
        {
            public bool useMockBillingSystem { get; set; }
            public void SetPublicKey(string key) { }
        }

        private readonly Config config = new Config();
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public T Configure<T>() where T : IStoreConfiguration => (T)(object)config;

        /// <summary>
        /// Type and store IDs are dropped, so consumables and non-consumables behave alike and a
        /// product keeps its own id in every store; Unity IAP uses the store-specific id for the
        /// store it runs on.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public ProductMetadata(string price) { localizedPriceString = price; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true, whereas Unity IAP reports false for products the store did not return.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        internal Product(ProductDefinition definition, string price) { this.definition = definition; metadata = new ProductMetadata(price); }
    }

    public class ProductCollection
    {
        private readonly List<Product> list;
        internal ProductCollection(List<Product> list) { this.list = list; }
        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        /// <summary>The price every product shows.</summary>
        public const string Price = "$0.99";

        /// <summary>For tests only (never host or game code): when set, the next purchase succeeds, and the switch turns off.</summary>
        public static bool TestApproveNextPurchase;

        private static int transactions;

        static UnityPurchasing() { EngineLoop.Resetting += () => { TestApproveNextPurchase = false; transactions = 0; }; }

        /// <summary>Answers the listener on the next frame with every configured product.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialisation never fails here, not even with no products, where Unity IAP calls
            // OnInitializeFailed with NoProductsAvailable.
            var store = new Store(listener, builder.products.Select(d => new Product(d, Price)).ToList());
            NextFrame.Run(() => listener.OnInitialized(store, store));
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;
            public ProductCollection products { get; }

            public Store(IStoreListener listener, List<Product> list) { this.listener = listener; products = new ProductCollection(list); }

            /// <summary>
            /// Every extension asked for is this store, so asking for an interface it does not
            /// implement throws InvalidCastException; Unity IAP hands out the platform's own
            /// extension objects.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            /// <summary>
            /// The callback is never called here; Unity IAP calls it when an Apple Ask to Buy
            /// purchase waits for approval.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

            public void InitiatePurchase(Product product)
            {
                bool paid = TestApproveNextPurchase;
                TestApproveNextPurchase = false;
                Debug.Log("<IAP> purchase " + product.definition.id + (paid ? ": approved by the test" : ": not paid"));
                NextFrame.Run(() =>
                {
                    if (!paid)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    product.transactionID = "T" + (++transactions);
                    // The receipt carries only Store and TransactionID, with no Payload as Unity
                    // IAP receipts have; transaction ids run T1, T2 and on until EngineLoop resets
                    // the count.
                    product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\"}";
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
        }
    }
}
