// Stand-in for Unity IAP (UnityEngine.Purchasing): configuration, store controller and product types; the store answers unpaid.
// A purchase fails (PaymentDeclined) unless a test sets TestStore.Pays (not Unity's API); a paid purchase stays pending
// until ConfirmPendingPurchase, and is delivered again to the next Initialize, as the store does.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Only Consumable exists in this stub; Unity IAP also has NonConsumable and Subscription.
	/// </summary>
	public enum ProductType { Consumable }

	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseProcessingResult { Complete, Pending }

	// The switch only tests set: when true, the store takes the payment.
	public static class TestStore
	{
		public static bool Pays;
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product, string payload);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public interface IStoreConfiguration { }

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public class ConfigurationBuilder : IGooglePlayConfiguration
	{
		internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();
		internal string _publicKey;

		/// <summary>
		/// The modules are ignored here, whereas Unity's builder takes its stores from them.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public T Configure<T>() where T : IStoreConfiguration { return (T)(IStoreConfiguration)this; }

		void IGooglePlayConfiguration.SetPublicKey(string key) { _publicKey = key; }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// Takes the first store id whatever store it names, or the bare id when none is given;
			// Unity uses the id for the store in use.
			string storeId = storeIDs.Select(s => s.Value).FirstOrDefault() ?? id;
			_products.Add(new ProductDefinition(id, storeId));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// Paid purchases the game has not confirmed yet.
		static readonly List<Product> _pending = new List<Product>();
		static int _lastTransaction;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// Every product is priced 0 and OnInitialized runs before Initialize returns; Unity
			// reports store prices and initializes asynchronously.
			var controller = new StoreController(listener, builder._products.Select(d => new Product(d, new ProductMetadata(0m), null)).ToArray());
			listener.OnInitialized(controller, controller);
			foreach (var product in _pending.ToArray())
			{
				if (controller.products.WithID(product.definition.id) != null) controller.Process(product);
			}
		}

		class StoreController : IStoreController, IExtensionProvider
		{
			readonly IStoreListener _listener;

			public StoreController(IStoreListener listener, Product[] products) { _listener = listener; this.products = new ProductCollection(products); }

			public ProductCollection products { get; }

			public void InitiatePurchase(Product product, string payload)
			{
				if (!TestStore.Pays)
				{
					_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				var bought = new Product(product.definition, product.metadata, null);
				bought.transactionID = "GPA.test-" + ++_lastTransaction;
				bought.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + bought.transactionID + "\",\"Payload\":\"" + payload + "\"}";
				_pending.Add(bought);
				// ProcessPurchase runs before InitiatePurchase returns here; in Unity it arrives
				// later from the store.
				Process(bought);
			}

			public void Process(Product product)
			{
				if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete) _pending.Remove(product);
			}

			public void ConfirmPendingPurchase(Product product)
			{
				_pending.RemoveAll(p => p.definition.id == product.definition.id);
			}
		}
	}

	// Store-specific product ids: store name -> id.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> _ids = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (var store in stores) _ids[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return _ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
		public string id { get; }
		public string storeSpecificId { get; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(decimal localizedPrice) { this.localizedPrice = localizedPrice; }
		public decimal localizedPrice { get; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata, string receipt) { this.definition = definition; this.metadata = metadata; this.receipt = receipt; }
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		readonly Product[] _products;
		public ProductCollection(Product[] products) { _products = products; }
		public Product WithID(string id) { return _products.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; }
	}
}
