/*
 * Wraps Unity IAP: Warmup registers every product of a ProductCatalog and starts initialisation
 * with this object as the store listener. Purchase, price and restore calls work only after
 * OnInitialized has stored the controller and extensions; before that they return false or null,
 * or call back with false. Outcomes reach the rest of the game through static events, and a
 * successful purchase is passed to the catalog's ActivateProduct before its event is raised.
 */
using System;
using TeltaVio.Utilities;
using UnityEngine.Purchasing;

namespace TeltaVio.Monetization
{
    public class StoreManager : Singleton<StoreManager>, IStoreListener
    {
        public delegate void VoidEvent();
        public delegate void InitializationFailureEvent(InitializationFailureReason reason);
        public delegate void ProductEvent(Product product);
        public delegate void ProductFailureEvent(Product product, PurchaseFailureReason reason);

        public static event VoidEvent OnInitializationSucceed;
        public static event InitializationFailureEvent OnInitializationFailed;
        public static event ProductEvent OnProductPurchaseSucceed;
        public static event ProductFailureEvent OnProductPurchaseFailed;

        protected StoreManager() : base() {}

        private readonly ProductCatalog mCatalog = new ProductCatalog();
        private IStoreController mController;
        private IExtensionProvider mExtensions;

        /// <summary>
        /// Both are set together in OnInitialized and nothing here clears them, so once true this
        /// stays true.
        /// </summary>
        public bool Initialized { get { return mController != null && mExtensions != null; } }

        public void Warmup()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var reference in mCatalog.references)
            {
                builder.AddProduct(reference.id, reference.type);
            }

            UnityPurchasing.Initialize(this, builder);
        }

        // Returns whether the purchase could be asked of the store; its outcome comes through the events.
        public bool Purchase(string productId)
        {
            if (!Initialized) return false;

            var product = mController.products.WithID(productId);
            // A product the store won't sell right now is refused without calling the store, and
            // no failure event is raised.
            if (!product.availableToPurchase) return false;

            mController.InitiatePurchase(product);
            return true;
        }

        public string GetLocalizedPrice(string productId)
        {
            if (!Initialized) return null;

            return mController.products.WithID(productId).metadata.localizedPriceString;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            if (!Initialized)
            {
                callback(false);
                return;
            }

            // Restoring goes through the Google Play extension, which passes its own answer to the
            // callback.
            mExtensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(callback);
        }

        // IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            mController = controller;
            mExtensions = extensions;

            if (OnInitializationSucceed != null) OnInitializationSucceed();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            if (OnInitializationFailed != null) OnInitializationFailed(error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // The catalog records the product before listeners hear of it, so handlers run after
            // activation.
            mCatalog.ActivateProduct(e.purchasedProduct);

            if (OnProductPurchaseSucceed != null) OnProductPurchaseSucceed(e.purchasedProduct);
            // Complete tells the store that the purchase has been handled and need not be
            // delivered again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            if (OnProductPurchaseFailed != null) OnProductPurchaseFailed(product, reason);
        }
    }
}
