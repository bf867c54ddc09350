// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that initializes with the products the
// ConfigurationBuilder lists and answers every purchase as unpaid (OnPurchaseFailed), unless a test
// sets StubStore.PurchasesPaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    /// <summary>Test-only switch: nothing in the program sets it.</summary>
    public static class StubStore
    {
        /// <summary>When true, InitiatePurchase completes through ProcessPurchase instead of failing as unpaid.</summary>
        public static bool PurchasesPaid;
    }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        /// <summary>
        /// Always true here; the real value comes from the store's product data.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> m_Products = new List<Product>();
        public Product WithID(string id) { return m_Products.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored; the real builder uses them to pick the store to talk to.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers at once with OnInitialized and a controller holding the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (var def in builder.m_Products) store.products.m_Products.Add(new Product(def));
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener m_Listener;
            private int m_Transactions;

            public Store(IStoreListener listener) { m_Listener = listener; }

            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                if (!StubStore.PurchasesPaid)
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "stub-" + (++m_Transactions);
                // The returned Pending or Complete is ignored, so a pending purchase never waits
                // for confirmation; in the real store Pending keeps the transaction open until
                // ConfirmPendingPurchase.
                m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

            /// <summary>Nothing was ever bought here, so nothing is restored.</summary>
            public void RestoreTransactions(Action<bool> callback) { callback?.Invoke(true); }
        }
    }
}
