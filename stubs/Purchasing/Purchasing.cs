// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that never takes money. Initialize
// hands the listener a store holding the configured products, each with a price from UnityPurchasing.prices
// (or defaultPrice); every purchase is answered unpaid through OnPurchaseFailed(product, PaymentDeclined).
// Nothing here grants a purchase: only a direct call of the listener's ProcessPurchase with
// new PurchaseEventArgs(new Product(id)) does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { PurchasingUnavailable }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason reason);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id { get; }
		internal ProductDefinition(string id) { this.id = id; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; }
		internal ProductMetadata(string price) { localizedPriceString = price; }
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		/// <summary>A product by id, priced from UnityPurchasing.prices.</summary>
		public Product(string id) { definition = new ProductDefinition(id); metadata = new ProductMetadata(UnityPurchasing.PriceOf(id)); }
	}

	public class ProductCollection
	{
		public Product[] all { get; }
		internal ProductCollection(Product[] all) { this.all = all; }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	/// <summary>Store-specific ids of one product (kept, unused: every store sells the same ids here).</summary>
	public class IDs : IEnumerable
	{
		readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();
		public void Add(string id, string store) { ids.Add(new KeyValuePair<string, string>(store, id)); }
		IEnumerator IEnumerable.GetEnumerator() { return ids.GetEnumerator(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> productIds = new List<string>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			if (!productIds.Contains(id)) productIds.Add(id);
			return this;
		}
	}

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	public static class UnityPurchasing
	{
		/// <summary>Test hooks: the price string of each product id (others get defaultPrice), and every id a purchase was asked for.</summary>
		public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
		public static string defaultPrice = "$0.99";
		public static readonly List<string> purchaseRequests = new List<string>();

		internal static string PriceOf(string id) { return id != null && prices.TryGetValue(id, out string p) ? p : defaultPrice; }

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener, new ProductCollection(builder.productIds.Select(id => new Product(id)).ToArray()));
			listener.OnInitialized(store, store);
		}

		sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; }
			public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

			public void InitiatePurchase(Product product)
			{
				purchaseRequests.Add(product?.definition.id);
				Debug.Log("[billing] purchase of " + product?.definition.id + " declined: no payment");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>() { return typeof(T) == typeof(IAppleExtensions) ? (T)(object)this : default; }

			// Nothing was ever bought, so there is nothing to restore.
			public void RestoreTransactions(Action<bool> callback) { callback?.Invoke(true); }
		}
	}
}
