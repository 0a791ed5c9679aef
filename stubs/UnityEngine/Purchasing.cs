// Plain stand-in of Unity IAP: a billing service that answers unpaid; every product is unpurchased and every purchase is declined, unless a test marks a product bought.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction
    }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IPurchasingModule { }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public sealed class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }

        public string id { get; private set; }
    }

    public sealed class ProductMetadata
    {
        /// <summary>Every product costs the same made-up price.</summary>
        public string localizedPriceString { get { return "$1.99"; } }
    }

    public sealed class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>Every product the store was given can be bought.</summary>
        public bool availableToPurchase { get { return true; } }

        /// <summary>Only a product a test marked bought has a receipt.</summary>
        public bool hasReceipt { get { return StandInStore.IsBought(definition.id); } }
    }

    public sealed class ProductCollection
    {
        readonly Product[] all;

        internal ProductCollection(Product[] all) { this.all = all; }

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public sealed class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers the listener on the next frame: failed if a test asks so, else initialised.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore.NextFrame(() =>
            {
                if (StandInStore.FailInitializationForTest) listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                else listener.OnInitialized(new Controller(listener, builder.products.Select(d => new Product(d)).ToArray()), null);
            });
        }

        sealed class Controller : IStoreController
        {
            readonly IStoreListener listener;

            public Controller(IStoreListener listener, Product[] all)
            {
                this.listener = listener;
                products = new ProductCollection(all);
            }

            public ProductCollection products { get; private set; }

            /// <summary>On the next frame: a marked product goes to ProcessPurchase, any other is declined.</summary>
            public void InitiatePurchase(Product product)
            {
                StandInStore.NextFrame(() =>
                {
                    if (product.hasReceipt) listener.ProcessPurchase(new PurchaseEventArgs(product));
                    else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }
        }
    }

    /// <summary>Stand-in only: a test's control over the store.</summary>
    public static class StandInStore
    {
        static readonly HashSet<string> bought = new HashSet<string>();

        /// <summary>While set, initialisation fails with PurchasingUnavailable.</summary>
        public static bool FailInitializationForTest;

        /// <summary>The product gets a receipt, and its next purchase goes to ProcessPurchase.</summary>
        public static void MarkBoughtForTest(string productId) { bought.Add(productId); }

        internal static bool IsBought(string productId) { return bought.Contains(productId); }

        /// <summary>Clears the marks and the failure flag; called when the engine state is reset.</summary>
        internal static void ResetState()
        {
            bought.Clear();
            FailInitializationForTest = false;
        }

        internal static void NextFrame(Action action)
        {
            GameObject o = new GameObject("StandInStore");
            Object.DontDestroyOnLoad(o);
            o.AddComponent<Answer>().action = action;
        }

        sealed class Answer : MonoBehaviour
        {
            internal Action action;

            void Update()
            {
                Destroy(gameObject);
                action();
            }
        }
    }
}
