// Stand-in for Unity IAP's product types (namespace UnityEngine.Purchasing): ProductType,
// ProductDefinition, ProductMetadata, Product and ProductCollection.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public class ProductDefinition
    {
        /// <summary>
        /// Keeps only the id, unlike Unity IAP, which also keeps type and store-specific id.
        /// </summary>
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Keeps only the price string; Unity IAP also keeps price, title, description and
        /// currency.
        /// </summary>
        public ProductMetadata(string priceString)
        {
            localizedPriceString = priceString;
        }

        public string localizedPriceString { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; private set; }

        public string transactionID { get; internal set; }

        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> m_products;

        internal ProductCollection(List<Product> products)
        {
            m_products = products;
        }

        public Product[] all
        {
            get { return m_products.ToArray(); }
        }

        public Product WithID(string id)
        {
            return m_products.FirstOrDefault(product => product.definition.id == id);
        }
    }
}
