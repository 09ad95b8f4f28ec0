// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in. It initialises with the products the game adds;
// every purchase answers unpaid (OnPurchaseFailed) unless a test's own call sets UnityPurchasing.TestPays.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	// Initialisation never fails here.
	public enum InitializationFailureReason
	{
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
	}

	public class StandardPurchasingModule
	{
		StandardPurchasingModule() { }

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		ConfigurationBuilder() { }

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new Product(id));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }

		internal ProductDefinition(string id)
		{
			this.id = id;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }

		internal ProductMetadata(string localizedPriceString)
		{
			this.localizedPriceString = localizedPriceString;
		}
	}

	public class Product
	{
		// The stand-in store quotes one plain price for every product.
		internal const string Price = "$0.99";

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get { return true; } }

		internal Product(string id)
		{
			definition = new ProductDefinition(id);
			metadata = new ProductMetadata(Price);
		}
	}

	public class ProductCollection
	{
		readonly List<Product> all;

		internal ProductCollection(List<Product> all)
		{
			this.all = all;
		}

		// null when the game never added that id.
		public Product WithID(string id)
		{
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public static class UnityPurchasing
	{
		// Host switch for tests: a purchase pays only while this is true. Nothing in the game or the stand-in sets it.
		public static bool TestPays;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StoreController controller = new StoreController(listener, new List<Product>(builder.products));
			listener.OnInitialized(controller, new ExtensionProvider());
		}

		sealed class StoreController : IStoreController
		{
			readonly IStoreListener listener;

			public ProductCollection products { get; private set; }

			public StoreController(IStoreListener listener, List<Product> all)
			{
				this.listener = listener;
				products = new ProductCollection(all);
			}

			public void InitiatePurchase(Product product)
			{
				if (TestPays)
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				else
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
		}

		sealed class ExtensionProvider : IExtensionProvider
		{
		}
	}
}

// Only named in a `using` by the scripts.
namespace UnityEngine.Purchasing.Security
{
	static class NamespacePlaceholder
	{
	}
}
