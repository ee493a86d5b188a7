// Plain stand-in for Unity IAP (UnityEngine.Purchasing) and the store behind it. The store lists
// only the products its catalogue prices (StandIn.Store.Prices, as a store console does) and
// answers every purchase unpaid, unless a caller has paid for it with Store.PayNext. A paid
// purchase carries a Google Play style receipt whose json is signed with the store's key; it stays
// pending (and comes back at the next initialisation) until the app confirms it.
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
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public static class UnityPurchasing
    {
        /// <summary>The store answers on a later frame: initialised (then any unconfirmed purchase again), or failed.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store.Later(() =>
            {
                if (!Store.Reachable) { listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable); return; }
                var controller = new Store.Controller(listener);
                foreach (var d in builder.products)
                {
                    var listed = Store.Prices.TryGetValue(d.storeSpecificId, out var price);
                    controller.products.list.Add(new Product
                    {
                        definition = d, availableToPurchase = listed,
                        metadata = new ProductMetadata { localizedPrice = price, localizedPriceString = "¥" + price.ToString("#,0"), isoCurrencyCode = "JPY" },
                    });
                }
                listener.OnInitialized(controller, null);
                foreach (var p in Store.Unconfirmed.ToList())
                {
                    var product = controller.products.WithID(p.Key);
                    if (product == null) continue;
                    product.receipt = p.Value.receipt;
                    product.transactionID = p.Value.transactionID;
                    controller.Process(product);
                }
            });
        }
    }
}

namespace StandIn
{
    using UnityEngine.Purchasing;

    /// <summary>The store the IAP stand-in talks to.</summary>
    public static class Store
    {
        /// <summary>Price of each product the store sells, by store-specific id; others are unavailable.</summary>
        public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();
        public static bool Reachable = true;
        static int paidPurchases;
        static readonly RSA key = RSA.Create(2048);
        internal static readonly Dictionary<string, (string receipt, string transactionID)> Unconfirmed = new Dictionary<string, (string, string)>();

        static Store() { World.Resetting += () => { Prices.Clear(); Reachable = true; paidPurchases = 0; Unconfirmed.Clear(); }; }

        /// <summary>The public half of the key that signs receipts (base64 SubjectPublicKeyInfo), as the store console shows it.</summary>
        public static string PublicKey { get { return Convert.ToBase64String(key.ExportSubjectPublicKeyInfo()); } }

        /// <summary>The next purchase is paid by the player.</summary>
        public static void PayNext() { paidPurchases++; }

        internal static void Later(Action action)
        {
            Action once = null;
            once = () =>
            {
                World.FrameEnd -= once;
                try { action(); } catch (Exception e) { World.LogException(e); }
            };
            World.FrameEnd += once;
        }

        internal class Controller : IStoreController
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();
            public Controller(IStoreListener listener) { this.listener = listener; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                Later(() =>
                {
                    if (product == null || !product.availableToPurchase) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
                    if (Unconfirmed.ContainsKey(productId)) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending); return; }
                    if (paidPurchases == 0) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                    paidPurchases--;
                    var token = Guid.NewGuid().ToString("N");
                    var json = JsonMapper.ToJson(new Dictionary<string, object>
                    {
                        { "orderId", "GPA." + token.Substring(0, 16) }, { "packageName", UnityEngine.Application.bundleIdentifier }, { "productId", product.definition.storeSpecificId },
                        { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }, { "purchaseState", 0 }, { "purchaseToken", token },
                    });
                    var signature = Convert.ToBase64String(key.SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
                    var payload = JsonMapper.ToJson(new Dictionary<string, string> { { "json", json }, { "signature", signature } });
                    product.transactionID = token;
                    product.receipt = JsonMapper.ToJson(new Dictionary<string, string> { { "Store", "GooglePlay" }, { "TransactionID", token }, { "Payload", payload } });
                    Unconfirmed[productId] = (product.receipt, token);
                    Process(product);
                });
            }

            internal void Process(Product product)
            {
                if (listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }) == PurchaseProcessingResult.Complete)
                    ConfirmPendingPurchase(product);
            }

            public void ConfirmPendingPurchase(Product product)
            {
                Unconfirmed.Remove(product.definition.id);
                product.receipt = null;
            }
        }
    }
}
