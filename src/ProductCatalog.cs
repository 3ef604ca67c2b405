/*
 * Lists the products that can be purchased and applies a completed purchase by its product id.
 * Only the non-consumable no-ads product is handled, and any other id does nothing.
 */
using EvraVia.Appendix;

using TeltaVio.Monetization;
using TeltaVio.Utilities;

using UnityEngine;
using UnityEngine.Purchasing;

public class ProductCatalog
{
  const string IAP_NO_ADS = "io.teltavio.9tiles.products.noads";

  // These are the products available for purchasing
  public ProductRef[] references = {
    new ProductRef(ProductType.NonConsumable, IAP_NO_ADS)
  };

  public void ActivateProduct(Product product)
  {
    switch (product.definition.id)
    {
      case IAP_NO_ADS:
        Player.Instance.ActivateProductNoAds();
				
				// No Ads Purchased
        Analytics.TrackPurchasedProduct(product, "product", "unknown");
        break;
    }
  }
}
