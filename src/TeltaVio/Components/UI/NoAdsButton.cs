/*
 * Shows the price of the no-ads product, starts its purchase on click and hides itself once the
 * player owns it. While enabled it listens to static StoreManager events: store initialization
 * fills or blanks the price, and a successful purchase re-checks ownership. Start also reads the
 * store's current Initialized flag, because initialization may have finished before this component
 * subscribed. Because DismissIfNeeded deactivates the object, the subscriptions are dropped in
 * OnDisable once the product is owned.
 */
using EvraVia.Appendix;
using TeltaVio.Monetization;
using TeltaVio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace TeltaVio.Components.UI
{
    public class NoAdsButton : MonoBehaviour
    {
        public TextMeshProUGUI priceText;

        public RectTransform titleRect;

        public RectTransform priceRect;
        private Button mButton;
        private RectTransform mRect;

        private void Awake()
        {
            mRect = GetComponent<RectTransform>();
        }

        private void Start()
        {
            mButton = GetComponent<Button>();
            mButton.onClick.AddListener(PurchaseNoAds);

            // On the iPhone X check, the button moves 5 units down and its title and price move 5
            // units left.
            if (Device.OniPhoneX)
            {
                mRect.anchoredPosition = new Vector2(mRect.anchoredPosition.x, mRect.anchoredPosition.y - 5);
                titleRect.anchoredPosition =
                    new Vector2(titleRect.anchoredPosition.x - 5, titleRect.anchoredPosition.y);

                priceRect.anchoredPosition =
                    new Vector2(priceRect.anchoredPosition.x - 5, priceRect.anchoredPosition.y);
            }

            Refresh(Singleton<StoreManager>.Instance.Initialized);
            DismissIfNeeded();
        }

        protected void OnEnable()
        {
            StoreManager.OnInitializationSucceed += OnStoreInitializationSucceed;
            StoreManager.OnInitializationFailed += OnStoreInitializationFailed;
            StoreManager.OnProductPurchaseSucceed += OnStoreDidPurchaseProduct;
            StoreManager.OnProductPurchaseFailed += OnStoreDidPurchaseFail;
        }

        protected void OnDisable()
        {
            StoreManager.OnInitializationSucceed -= OnStoreInitializationSucceed;
            StoreManager.OnInitializationFailed -= OnStoreInitializationFailed;
            StoreManager.OnProductPurchaseSucceed -= OnStoreDidPurchaseProduct;
            StoreManager.OnProductPurchaseFailed -= OnStoreDidPurchaseFail;
        }

        private void OnStoreInitializationSucceed()
        {
            Refresh(true);
        }

        private void OnStoreInitializationFailed(InitializationFailureReason reason)
        {
            Refresh(false);
        }

        private void OnStoreDidPurchaseProduct(Product product)
        {
            DismissIfNeeded();
        }

        private void OnStoreDidPurchaseFail(Product product, PurchaseFailureReason reason)
        {
        }

        public void SetPrice(string value)
        {
            priceText.SetText(value);
        }

        private void Refresh(bool success)
        {
            if (success)
            {
                // A null localized price leaves the text empty, so any earlier price is
                // overwritten either way.
                var localePrice = Singleton<StoreManager>.Instance.GetLocalizedPrice("io.teltavio.9tiles.products.noads");

                if (localePrice != null)
                    SetPrice(localePrice);
                else
                    SetPrice(string.Empty);
            }
            else
            {
                SetPrice(string.Empty);
            }
        }

        private void PurchaseNoAds()
        {
            // Purchase reports only whether the request was accepted. An accepted request shows
            // the processing loader, a refused one shows the failure notice with 2f, and the
            // result arrives later through the store events.
            var succeedToRequestPurchase = Singleton<StoreManager>.Instance.Purchase("io.teltavio.9tiles.products.noads");

            if (succeedToRequestPurchase)
                AppHelpers.DisplayLoader(Localizer.String("ntf.purchase.processing"), true);
            else
                AppHelpers.NotifyError(Localizer.String("ntf.purchase.failed"), true, 2f);
        }

        private void DismissIfNeeded()
        {
            // Deactivating the object triggers OnDisable, which unsubscribes from the store
            // events.
            var owned = Singleton<Player>.Instance.HasProductNoAds;
            gameObject.SetActive(!owned);
        }
    }
}
