// Plain stand-in for Unity IAP (UnityEngine.Purchasing). The store answers unpaid: a purchase the
// game starts fails as declined. Only a test's own call leaves a paid purchase: StandIn.Store.PayNext
// pays for the next one the game starts (the store then hands it over with a signed Google Play
// receipt), SetPendingPurchase leaves one the game has not finished; the store hands those to the
// game at initialisation, as Unity IAP does, and keeps them until the game confirms them. The store
// sells the products it has a price for (Store.Prices); others are unavailable.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using StandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public bool availableToPurchase { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        /// <summary>The store's receipt of the last purchase, or null</summary>
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(List<Product> products) { all = products.ToArray(); }
        public Product[] all { get; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        /// <summary>Finishes a purchase the game answered Pending for</summary>
        void ConfirmPendingPurchase(Product product);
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
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>At the end of the frame: OnInitialized (OnInitializeFailed without products), then
        /// ProcessPurchase for each unfinished purchase of a configured product.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            World.AtEndOfFrame(() =>
            {
                if (builder.products.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                var controller = new Controller(listener, builder.products.Select(d => new Product(d)
                {
                    availableToPurchase = Store.Prices.ContainsKey(d.storeSpecificId),
                    metadata = new ProductMetadata { localizedPrice = Store.Prices.TryGetValue(d.storeSpecificId, out var price) ? price : 0m, isoCurrencyCode = "JPY" },
                }).ToList());
                listener.OnInitialized(controller, controller);
                foreach (var pending in Store.pending.ToList())
                {
                    var product = controller.products.all.FirstOrDefault(p => p.definition.storeSpecificId == pending.ProductId);
                    if (product == null) continue;
                    product.receipt = pending.Receipt;
                    product.transactionID = pending.TransactionId;
                    if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete) Store.pending.Remove(pending);
                }
            });
        }

        class Controller : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            public Controller(IStoreListener listener, List<Product> products) { this.listener = listener; this.products = new ProductCollection(products); }
            public ProductCollection products { get; }

            /// <summary>At the end of the frame: declined, unless a paid purchase was ordered; that one is handed over as pending.</summary>
            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                World.AtEndOfFrame(() =>
                {
                    if (product == null || !product.availableToPurchase) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
                    if (Store.pending.Any(p => p.ProductId == product.definition.storeSpecificId)) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending); return; }
                    if (Store.paid == 0) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                    Store.paid--;
                    var purchase = Store.Receipt(product.definition.storeSpecificId);
                    product.receipt = purchase.Receipt;
                    product.transactionID = purchase.TransactionId;
                    if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete) Store.pending.Remove(purchase);
                });
            }

            public void ConfirmPendingPurchase(Product product)
            {
                Store.pending.RemoveAll(p => p.ProductId == product.definition.storeSpecificId && p.TransactionId == product.transactionID);
            }
        }
    }
}

namespace StandIn
{
    /// <summary>The store's side of the IAP stand-in: purchases paid for but not finished by the game.</summary>
    public static class Store
    {
        public class PendingPurchase
        {
            public string ProductId, Receipt, TransactionId;
        }

        internal static readonly List<PendingPurchase> pending = new List<PendingPurchase>();
        /// <summary>The price of each product the store sells, by store product id.</summary>
        public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();
        internal static int paid;
        static readonly RSA key = RSA.Create(2048);

        static Store() { World.Resetting += () => { pending.Clear(); Prices.Clear(); paid = 0; }; }

        /// <summary>The next purchase the game starts is paid for (for tests only)</summary>
        public static void PayNext() { paid++; }

        /// <summary>A paid purchase with its Google Play receipt: the order json and the store's signature of it.</summary>
        internal static PendingPurchase Receipt(string productId)
        {
            var token = Guid.NewGuid().ToString("N");
            var json = JsonMapper.ToJson(new Dictionary<string, object>
            {
                { "orderId", "GPA." + token.Substring(0, 16) }, { "packageName", UnityEngine.Application.bundleIdentifier }, { "productId", productId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }, { "purchaseState", 0 }, { "purchaseToken", token },
            });
            var signature = Convert.ToBase64String(key.SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
            var payload = JsonMapper.ToJson(new Dictionary<string, string> { { "json", json }, { "signature", signature } });
            var purchase = new PendingPurchase
            {
                ProductId = productId, TransactionId = token,
                Receipt = JsonMapper.ToJson(new Dictionary<string, string> { { "Store", "GooglePlay" }, { "TransactionID", token }, { "Payload", payload } }),
            };
            pending.Add(purchase);
            return purchase;
        }

        /// <summary>A paid purchase of that store product that the game has not finished (for tests only)</summary>
        public static void SetPendingPurchase(string productId, string receipt, string transactionId)
        {
            pending.Add(new PendingPurchase { ProductId = productId, Receipt = receipt, TransactionId = transactionId });
        }

        /// <summary>The purchases still waiting for the game to confirm them</summary>
        public static IReadOnlyList<PendingPurchase> Pending { get { return pending; } }
    }
}
