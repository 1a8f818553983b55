// Stand-in for the in-app billing package (Unity IAP's public API shape, the members the game calls).
// The stand-in store answers unpaid: a purchase fails with PaymentDeclined and a restore finds nothing,
// unless a product id is in StandInStore.Owned, which only tests fill (the game never writes it).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule instance;
        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
                instance = new StandardPurchasingModule();
            return instance;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        internal Product(ProductDefinition definition) { this.definition = definition; }
        // The stand-in store's record decides whether the product is owned.
        public bool hasReceipt => StandInStore.Owned.Contains(definition.id);
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();
        internal ProductCollection(IEnumerable<ProductDefinition> defs)
        {
            foreach (ProductDefinition d in defs)
                byId[d.id] = new Product(d);
        }
        internal IEnumerable<Product> All => byId.Values;
        public Product WithID(string id)
        {
            Product p;
            return byId.TryGetValue(id, out p) ? p : null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Initialization always succeeds here; the listener hears at once.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, new ProductCollection(builder.products));
            listener.OnInitialized(store, store);
        }
    }

    // The platform store: no payment can go through; only the record of owned products counts.
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // Product ids the store's account owns. Only tests fill this; the game never writes it.
        public static readonly HashSet<string> Owned = new HashSet<string>();

        private readonly IStoreListener listener;
        public ProductCollection products { get; private set; }

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(string productId)
        {
            Product p = products.WithID(productId);
            if (p != null && p.hasReceipt)
                listener.ProcessPurchase(new PurchaseEventArgs(p));
            else
                listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T t ? t : default(T);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product p in new List<Product>(products.All))
                if (p.hasReceipt)
                    listener.ProcessPurchase(new PurchaseEventArgs(p));
            callback(true);
        }
    }
}
