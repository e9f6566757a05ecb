// Stand-in for Unity IAP (com.unity.purchasing) products: Product, ProductDefinition, ProductMetadata,
// ProductType, ProductCollection. The stand-in store has no price data, so metadata is blank.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Lacks Subscription, which Unity IAP's ProductType also has.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }

        public ProductMetadata(string priceString, string title, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }

    /// <summary>
    /// Offers only lookups by id in this stub; Unity IAP's collection also exposes every product
    /// through its all and set members.
    /// </summary>
    public class ProductCollection
    {
        readonly List<Product> products;

        internal ProductCollection(List<Product> products)
        {
            this.products = products;
        }

        public Product WithID(string id)
        {
            return products.Find(p => p.definition.id == id);
        }

        public Product WithStoreSpecificID(string id)
        {
            return products.Find(p => p.definition.storeSpecificId == id);
        }
    }
}
