// Stand-in for Unity IAP (UnityEngine.Purchasing) over the phone's store. The store lists the products it
// is configured with, answers a purchase a second later, unpaid (payment declined), and restores nothing.
// Only a test's own call (StandInStore.PaymentAccepted = true) makes it take payment.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }

    public enum PurchaseFailureReason
    {
        UserCancelled, PaymentDeclined
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        /// <summary>
        /// Always true in this stub; in Unity IAP it reflects what the store reports for the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> mAll = new List<Product>();
        public Product WithID(string id) { return mAll.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> mProducts = new List<ProductDefinition>();
        /// <summary>
        /// The module argument is ignored here, whereas Unity IAP builds its configuration for the
        /// module it is given.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            mProducts.Add(new ProductDefinition { id = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener);
            // Every product gets the same fixed price metadata here; Unity IAP fills it from the
            // store's answer.
            foreach (var d in builder.mProducts)
                store.products.mAll.Add(new Product
                {
                    definition = d,
                    metadata = new ProductMetadata { localizedPriceString = "$1.99", localizedPrice = 1.99m, isoCurrencyCode = "USD" }
                });
            Engine.Log("[store] ready with " + string.Join(", ", builder.mProducts.Select(p => p.id)));
            // OnInitialized is called before Initialize returns, whereas Unity IAP answers later,
            // once the store has sent its products.
            listener.OnInitialized(store, store);
        }
    }

    public sealed class StandInStore : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions
    {
        // Set only by a test: the store then takes payment.
        public static bool PaymentAccepted { get; set; }

        readonly IStoreListener mListener;
        internal StandInStore(IStoreListener listener) { mListener = listener; }

        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(Product product)
        {
            Engine.Log("[store] purchase " + product.definition.id);
            Engine.After(1f, () =>
            {
                if (!PaymentAccepted)
                {
                    Engine.Log("[store] payment declined");
                    mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                Engine.Log("[store] paid");
                product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + Guid.NewGuid() + "\",\"Payload\":{\"json\":\"{}\",\"signature\":\"\"}}";
                mListener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            });
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        public void RestoreTransactions(Action<bool> callback)
        {
            Engine.Log("[store] restore: nothing to restore");
            Engine.After(1f, () => callback(false));
        }
    }
}
