// Stand-in for Unity IAP (com.unity.purchasing): UnityPurchasing.Initialize, ConfigurationBuilder, the store
// controller and its extensions. A billing stand-in (as the Google Play store): initialisation succeeds with
// every configured product available; a purchase answers on the next frame, cancelled by the user unless a
// test has called UnityPurchasing.SetPaid for that product, in which case it is paid and delivered through
// ProcessPurchase. Restoring transactions finds nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Has no members in this stub, so no failure reason can be named; Unity IAP's enum has reasons
    /// such as PurchasingUnavailable and NoProductsAvailable.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        UserCancelled
    }

    /// <summary>
    /// Lacks Complete, which Unity IAP also has, so a product delivered through ProcessPurchase
    /// normally stays in the store's pending list until ConfirmPendingPurchase removes it, and a
    /// repeat purchase of it fails with ExistingPurchasePending meanwhile.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Pending
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class ConfigurationBuilder
    {
        public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

        /// <summary>
        /// The modules passed in are ignored in this stub; Unity IAP builds the store configuration
        /// from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static readonly HashSet<string> paidProducts = new HashSet<string>();

        static UnityPurchasing()
        {
            EngineHost.Booted += paidProducts.Clear;
        }

        // Test hook: from now on a purchase of this product (id or store-specific id) is paid (or, with
        // paid = false, cancelled again).
        public static void SetPaid(string productId, bool paid = true)
        {
            if (paid)
                paidProducts.Add(productId);
            else
                paidProducts.Remove(productId);
        }

        internal static bool IsPaid(Product product)
        {
            return paidProducts.Contains(product.definition.id) || paidProducts.Contains(product.definition.storeSpecificId);
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                products.Add(new Product(definition, new ProductMetadata("", "", "", 0m)) { availableToPurchase = true });
            }
            Store store = new Store(listener, new ProductCollection(products));
            EngineHost.Post(() => listener.OnInitialized(store, store));
        }
    }

    class Store : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions
    {
        readonly IStoreListener listener;
        readonly List<Product> pending = new List<Product>();
        bool purchasing;

        public ProductCollection products { get; private set; }

        public Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !product.availableToPurchase)
            {
                EngineHost.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            if (purchasing || pending.Contains(product))
            {
                EngineHost.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                return;
            }

            purchasing = true;
            EngineHost.Post(() =>
            {
                purchasing = false;
                if (!UnityPurchasing.IsPaid(product))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }

                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                    pending.Add(product);
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            pending.Remove(product);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(IStoreExtension)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null)
                EngineHost.Post(() => callback(true));
        }
    }
}
