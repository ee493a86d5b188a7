// Plain stand-in for Unity IAP (UnityEngine.Purchasing). The store answers unpaid: nothing is ever
// bought through it. Only a test's own call (StandIn.Store.SetPendingPurchase) leaves a paid purchase
// that the game has not finished; the store hands it to the game at initialisation, as Unity IAP
// does, and keeps it until the game confirms it.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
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
        /// <summary>Finishes a purchase the game answered Pending for</summary>
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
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
                var controller = new Controller(builder.products.Select(d => new Product(d)).ToList());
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
            public Controller(List<Product> products) { this.products = new ProductCollection(products); }
            public ProductCollection products { get; }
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

        static Store() { World.Resetting += () => pending.Clear(); }

        /// <summary>A paid purchase of that store product that the game has not finished (for tests only)</summary>
        public static void SetPendingPurchase(string productId, string receipt, string transactionId)
        {
            pending.Add(new PendingPurchase { ProductId = productId, Receipt = receipt, TransactionId = transactionId });
        }

        /// <summary>The purchases still waiting for the game to confirm them</summary>
        public static IReadOnlyList<PendingPurchase> Pending { get { return pending; } }
    }
}
