// Stand-in for Unity IAP (UnityEngine.Purchasing): initialises at once with the products the
// builder names; every purchase answers unpaid (OnPurchaseFailed) unless a test has made the
// store pay. Apple extensions restore with a callback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>Store-specific ids of a product: pairs of { storeId, storeName }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, string store) { byStore[store] = id; }
        internal string ForStore(string store) => byStore.TryGetValue(store, out string id) ? id : null;
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The phone is an Android one, so the Google Play id is the store-specific one.
            products.Add(new Product(new ProductDefinition(id, storeIDs.ForStore(GooglePlay.Name) ?? id)));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        internal ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Every product shows this fixed price in this stub, while in Unity IAP the localised
        /// price comes from the store.
        /// </summary>
        public string localizedPriceString { get; } = "$0.99";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true here, while Unity IAP reports whether the store offers the product.
        /// </summary>
        public bool availableToPurchase => true;
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(IEnumerable<Product> products) { all = products.ToArray(); }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        static bool storePays;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products);
            listener.OnInitialized(store, store);
        }

        /// <summary>Only a test's own call makes the store pay: purchases then reach ProcessPurchase.</summary>
        public static void SetStorePaysForTests(bool pays) { storePays = pays; }

        /// <summary>Host hook: purchases answer unpaid again.</summary>
        public static void ResetStandIn() { storePays = false; }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }
            public Store(IStoreListener listener, List<Product> products) { this.listener = listener; this.products = new ProductCollection(products); }

            public void InitiatePurchase(Product product)
            {
                // The value ProcessPurchase returns is ignored, so Pending leaves nothing to
                // confirm later, and either answer comes before InitiatePurchase returns, while
                // Unity IAP answers after the store replies.
                if (storePays) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

            /// <summary>
            /// This reports success at once and replays no purchases, while Unity IAP's Apple
            /// restore hands restored purchases to ProcessPurchase.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}
