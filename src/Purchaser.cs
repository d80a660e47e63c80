using UnityEngine;
using UnityEngine.Purchasing;
using System;

/// <summary>
/// Handles Unity IAP. The controller references are static, so they are shared by every instance
/// and survive scene loads; Start only initializes while they are unset.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener {
	public StoreDirector storedirector;
	private static string kProductIDTcprem = "tcprem";
	private static string kProductIDUnlimitedRes = "unlockeverything";
	private static string kProductNameAppleTcprem = "tcprem";
	private static string kProductNameAppleUnlimitedRes = "unlockeverything";
	private static string kProductNameGooglePlayTcprem = "tcprem";
	private static string kProductNameGooglePlayUnlimitedRes = "unlockeverything";
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
	
	// Use this for initialization
	void Start () {
		if (m_StoreController == null) {
			InitializePurchasing();
		}
	}

	public void InitializePurchasing() 
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}
		
		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		builder.AddProduct("trcontract5", ProductType.Consumable, new IDs(){
			{"5trcontract", AppleAppStore.Name},
			{"trcontract5", GooglePlay.Name }
		});
		// The Apple ID puts the number first while the Google ID matches the general ID.
		// ProcessPurchase matches on the general ID.
		builder.AddProduct("trcontract27", ProductType.Consumable, new IDs(){
			{"27trcontract", AppleAppStore.Name},
			{"trcontract27", GooglePlay.Name }
		});
		builder.AddProduct("trcontract60", ProductType.Consumable, new IDs(){
			{"60trcontract", AppleAppStore.Name},
			{"trcontract60", GooglePlay.Name }
		});
		builder.AddProduct(kProductIDTcprem, ProductType.NonConsumable, new IDs(){
			{kProductNameAppleTcprem, AppleAppStore.Name},
			{kProductNameGooglePlayTcprem, GooglePlay.Name }
		});
		builder.AddProduct(kProductIDUnlimitedRes, ProductType.NonConsumable, new IDs(){
			{kProductNameAppleUnlimitedRes, AppleAppStore.Name},
			{kProductNameGooglePlayUnlimitedRes, GooglePlay.Name }
		});
		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or
		// OnInitializeFailed.
		UnityPurchasing.Initialize (this, builder);
	}
	
	
	/// <summary>
	/// Both references are assigned together in OnInitialized, so a failed initialization leaves
	/// this false.
	/// </summary>
	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	
	public void BuyTcprem() {
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDTcprem);
	}
	public void Buytrcontract5() {
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID("trcontract5");
	}
	public void Buytrcontract27() {
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID("trcontract27");
	}
	public void Buytrcontract60() {
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID("trcontract60");
	}
	public void BuyUnlimitedRes() {
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDUnlimitedRes);
	}
	
	
	void BuyProductID(string productId)
	{
		// Failures are only logged; the caller gets no result, and success arrives through
		// ProcessPurchase.
		try {
			// If Purchasing has been initialized ...
			if (IsInitialized())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = m_StoreController.products.WithID(productId);				
				
				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.
					m_StoreController.InitiatePurchase(product);
				}
				// Otherwise ...
				else
				{
					// ... report the product look-up failure situation  
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			// Otherwise ...
			else
			{
				// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
				// retrying initiailization.
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
		}
		// Complete the unexpected exception handling ...
		catch (Exception e)
		{
			// ... by reporting any unexpected exception for later diagnosis.
			Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
		}
	}
	
	
	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}
		
		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
		    Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");
			
			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			// Off Apple platforms, purchases are granted right away from the receipts the
			// controller already holds. On Apple, grants arrive later through ProcessPurchase.
			ActuallyRestoreTransactions();
			// We are not running on an Apple device; restore from the receipts held by the store controller.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	/// <summary>
	/// Called only after IsInitialized passed. Both IDs are registered in InitializePurchasing, so
	/// WithID finds them.
	/// </summary>
	void ActuallyRestoreTransactions () {
		Product product = m_StoreController.products.WithID(kProductIDTcprem);
		if (product.receipt != null) {
			Debug.Log ("RECEIPT: "+(product.hasReceipt));
			storedirector.ActuallyBuyPremium();
		}
		product = m_StoreController.products.WithID(kProductIDUnlimitedRes);
		if (product.receipt != null) {
			Debug.Log ("RECEIPT: "+(product.hasReceipt));
			storedirector.ActuallyUnlimitedTokens();
		}
	}
	
	
	//  
	// --- IStoreListener
	//
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) 
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");
		
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}
	
	public void OnInitializeFailed(InitializationFailureReason error) 
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}
	
	
	/// <summary>
	/// Every branch returns Complete, including unrecognized products. The store is therefore not
	/// asked to redeliver, and the grant must happen in this call.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{
		// The premium product has been purchased by this user.
		if (String.Equals(args.purchasedProduct.definition.id, kProductIDTcprem, StringComparison.Ordinal))
		{
			storedirector.ActuallyBuyPremium();
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}
		// Or ... a non-consumable product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDUnlimitedRes, StringComparison.Ordinal))
		{
			storedirector.ActuallyUnlimitedTokens();
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}else if (String.Equals(args.purchasedProduct.definition.id, "trcontract5", StringComparison.Ordinal))
		{
			// The contract count granted equals the number in the general product ID.
			storedirector.ActuallyBuyContracts (5);
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}else if (String.Equals(args.purchasedProduct.definition.id, "trcontract27", StringComparison.Ordinal))
		{
			storedirector.ActuallyBuyContracts (27);
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}else if (String.Equals(args.purchasedProduct.definition.id, "trcontract60", StringComparison.Ordinal))
		{
			storedirector.ActuallyBuyContracts (60);
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}
		else
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}
		
		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}
	
	/// <summary>
	/// Logs the store-specific ID, which for the contracts differs from the general ID on Apple.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log (string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", 
		                          product.definition.storeSpecificId, failureReason));
	}
}
