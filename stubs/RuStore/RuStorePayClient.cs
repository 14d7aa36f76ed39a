// Stand-in of the RuStore payments SDK (billing is not rebuilt): the store is not installed and answers unpaid;
// only a test's own call may set it installed or paid, or give it purchases.
using System;
using System.Collections.Generic;
using RuStore.PayClient;

namespace RuStore
{
    public class RuStoreError { public string name; public string description; }
}

namespace RuStore.Assert { }

namespace RuStore.PayClient.RuStorePaymentException
{
    public class RuStorePaymentNetworkException : RuStoreError { public string code; public string id; }
    public class ProductPurchaseException : RuStoreError { public bool? sandbox; }
}

namespace RuStore.PayClient
{
    public enum ProductType { CONSUMABLE_PRODUCT }
    public enum ProductPurchaseStatus { PAID }
    public enum PreferredPurchaseType { ONE_STEP }

    public interface IPurchase { }
    public class Product { }
    public class ProductPurchaseResult { }

    public class ProductId
    {
        public string value;
        public ProductId(string value) { this.value = value; }
    }

    public class ProductPurchase : IPurchase { public ProductId productId; }

    public class ProductPurchaseParams
    {
        public ProductId productId;
        public ProductPurchaseParams(ProductId productId, string appUserEmail, string appUserId, string developerPayload, string orderId, int? quantity)
        {
            this.productId = productId;
        }
    }

    public class RuStorePayClient
    {
        public static RuStorePayClient Instance { get; } = new RuStorePayClient();

        internal bool installed;
        internal bool paid;
        internal List<IPurchase> purchases = new List<IPurchase>();

        public bool IsRuStoreInstalled() => installed;

        /// <summary>
        /// Ignores both filters and returns a copy of every recorded purchase at once; the SDK
        /// filters by product type and status.
        /// </summary>
        public void GetPurchases(ProductType productType, ProductPurchaseStatus purchaseStatus, Action<RuStoreError> onFailure, Action<List<IPurchase>> onSuccess) =>
            onSuccess(new List<IPurchase>(purchases));

        /// <summary>
        /// Answers an empty list for any ids; the SDK returns the store's products for them.
        /// </summary>
        public void GetProducts(ProductId[] productIds, Action<RuStoreError> onFailure, Action<List<Product>> onSuccess) =>
            onSuccess(new List<Product>());

        public void Purchase(ProductPurchaseParams parameters, PreferredPurchaseType preferredPurchaseType, Action<RuStoreError> onFailure, Action<ProductPurchaseResult> onSuccess)
        {
            if (!paid)
            {
                onFailure(new RuStoreError { name = "ProductPurchaseCancelled", description = "not paid" });
                return;
            }
            purchases.Add(new ProductPurchase { productId = parameters.productId });
            onSuccess(new ProductPurchaseResult());
        }
    }
}
