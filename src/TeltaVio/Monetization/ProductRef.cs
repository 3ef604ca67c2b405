using UnityEngine.Purchasing;

namespace TeltaVio.Monetization
{
    public class ProductRef
    {
        public ProductType type;
        public string id;

        public ProductRef(ProductType type, string id)
        {
            this.type = type;
            this.id = id;
        }
    }
}
