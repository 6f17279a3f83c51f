// Stand-in for Unity IAP's setup and listener API (namespace UnityEngine.Purchasing): IStoreListener,
// IStoreController, IExtensionProvider, IAppleExtensions, ConfigurationBuilder, StandardPurchasingModule,
// UnityPurchasing.Initialize, PurchaseEventArgs and the result and failure enums. The store behind it
// is the billing stand-in (StandInBilling.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        ExistingPurchasePending,
        ProductUnavailable,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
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

        void InitiatePurchase(string productId);

        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_instance;
        }
    }

    public class ConfigurationBuilder
    {
        private ConfigurationBuilder()
        {
        }

        // The products in the order they were added.
        internal List<ProductDefinition> ordered { get; } = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored; Unity IAP builds its configuration from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The type argument is ignored; Unity IAP keeps it with the definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            ordered.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInBilling.Initialize(listener, builder);
        }
    }
}
