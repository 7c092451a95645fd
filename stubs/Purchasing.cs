// Stand-in for the app store's billing (Unity IAP's API shape): no prices; every purchase is declined unless a test calls StoreStandIn.PayNextPurchase().
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IExtensionProvider { }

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
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition = new ProductDefinition();
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;

        public PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            var p = new Product();
            p.definition.id = id;
            p.definition.type = type;
            products.all.Add(p);
            return this;
        }
    }

    public class StoreStandIn : IStoreController, IExtensionProvider
    {
        static bool payNext;
        readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal StoreStandIn(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        // Test hook: the next purchase is paid (one shot).
        public static void PayNextPurchase()
        {
            payNext = true;
        }

        public void InitiatePurchase(Product product)
        {
            if (payNext)
            {
                payNext = false;
                // The returned PurchaseProcessingResult is ignored, so a Pending result is never
                // held or delivered again as Unity IAP does.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                // Any unpaid purchase reports UserCancelled, whatever the cause.
                listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            }
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialization succeeds at once and synchronously, so OnInitializeFailed is never
            // called in this stub, unlike Unity IAP, which initializes asynchronously and can
            // fail.
            var store = new StoreStandIn(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }
}
