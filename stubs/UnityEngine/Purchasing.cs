// Plain stand-in of Unity IAP: a billing service that answers unpaid; every product is unpurchased and every purchase is declined, unless a test marks a product bought.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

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
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IPurchasingModule { }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public sealed class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public sealed class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
    }

    public sealed class Product
    {
        internal Product(ProductDefinition definition, bool available)
        {
            this.definition = definition;
            availableToPurchase = available;
            string price;
            metadata = new ProductMetadata
            {
                localizedPriceString = StandInStore.Prices.TryGetValue(definition.id, out price) ? price : "$1.99",
                localizedTitle = definition.id,
                localizedDescription = ""
            };
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }

        /// <summary>Only a product a test marked bought has a receipt.</summary>
        public bool hasReceipt { get { return StandInStore.IsBought(definition.id); } }
        public string receipt { get { return hasReceipt ? "{\"Store\":\"StandInStore\",\"Payload\":\"" + definition.id + "\"}" : null; } }
    }

    public sealed class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }

        public Product[] all { get; private set; }

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public sealed class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers the listener on the next frame: failed if a test asks so or there are no products, else initialised.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore.NextFrame(() =>
            {
                if (StandInStore.FailInitializationForTest) listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                else if (builder.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(new Controller(listener, builder.products.Select(d => new Product(d, true)).ToArray()), new Extensions());
            });
        }

        sealed class Extensions : IExtensionProvider { }

        sealed class Controller : IStoreController
        {
            readonly IStoreListener listener;

            public Controller(IStoreListener listener, Product[] all)
            {
                this.listener = listener;
                products = new ProductCollection(all);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                InitiatePurchase(products.WithID(productId) ?? new Product(new ProductDefinition(productId, ProductType.Consumable), false));
            }

            /// <summary>On the next frame: a marked product goes to ProcessPurchase, any other is declined.</summary>
            public void InitiatePurchase(Product product)
            {
                StandInStore.NextFrame(() =>
                {
                    if (!product.availableToPurchase) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    else if (product.hasReceipt) listener.ProcessPurchase(new PurchaseEventArgs(product));
                    else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }

            public void ConfirmPendingPurchase(Product product) { }
        }
    }

    /// <summary>Stand-in only: the store's made-up prices and a test's control over it.</summary>
    public static class StandInStore
    {
        static readonly HashSet<string> bought = new HashSet<string>();

        /// <summary>Price strings by product id; a product not listed costs "$1.99".</summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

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
