/*
 * Sells one non-consumable remove-ads product through Unity IAP, registered under separate product
 * names for the Apple App Store and Google Play. The store controller and extension provider are
 * static, so initialization happens once and later instances reuse them. BuyRemoveAds shows the
 * purchase-in-progress UI. Every outcome hides it again: early failures in BuyProductID, or the
 * store's later call to ProcessPurchase or OnPurchaseFailed. A completed purchase removes ads and
 * stores removeAds = 1 in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener {

    private static string kProductIDRemoveAds = "ninjaRemoveAds";
    private static string kProductNameAppleRemoveAds = "GNRemoveAds";
    private static string kProductNameGooglePlayRemoveAds = "ninja_remove_ads";
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    private static System.Action<bool> sa = null;

    /// <summary>
    /// Skips initialization when an earlier instance already received the controller.
    /// </summary>
    private void Start() {
        if (m_StoreController == null) {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() {
        // If we have already connected to Purchasing ...
        if (IsInitialized()) {
            return;
        }

        // The catalogue holds a single product; the IDs table maps the shared ID to each store's
        // own product name.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(kProductIDRemoveAds, ProductType.NonConsumable, new IDs
        {
                        { kProductNameAppleRemoveAds, UnityEngine.Purchasing.AppleAppStore.Name },
                        { kProductNameGooglePlayRemoveAds, UnityEngine.Purchasing.GooglePlay.Name },
        });
        
        // Initialization is asynchronous: OnInitialized or OnInitializeFailed is called later, and
        // any purchase attempted before then fails in BuyProductID.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// OnInitialized is the only place either reference is set, and it sets both together.
    /// </summary>
    private bool IsInitialized() {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyRemoveAds() {
        UIManager.Instance.TogglePurchaseInProgress(true);
        BuyProductID(kProductIDRemoveAds);
    }

    /// <summary>
    /// Every path that does not hand the purchase to the store clears the in-progress UI itself,
    /// exceptions included. A purchase that has started is cleared later by the store callbacks.
    /// </summary>
    private void BuyProductID(string productId) {
        try {
            if (IsInitialized()) {
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase) {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                }
                else {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    UIManager.Instance.TogglePurchaseInProgress(false);
                }
            }
            else {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                UIManager.Instance.TogglePurchaseInProgress(false);
            }
        }
        catch (System.Exception e) {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            UIManager.Instance.TogglePurchaseInProgress(false);
        }
    }

    public void RestorePurchases() {
        if (!IsInitialized()) {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is attempted only on iOS and macOS players; elsewhere it only logs. Restored
        // purchases arrive through ProcessPurchase, which removes ads again.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            
            apple.RestoreTransactions((bool result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        Debug.Log("Available items:");
        // The price label is filled only if the remove-ads product can be bought; otherwise it
        // keeps whatever it showed.
        foreach (var item in controller.products.all) {
            if (item.availableToPurchase && item.definition.id == kProductIDRemoveAds) {
                UIManager.Instance.UpdateRemoveAdsPrice(item.metadata.localizedPriceString);
            }
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Also receives restored transactions. Product IDs are compared ordinally, and any other ID is
    /// acknowledged without granting anything.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        UIManager.Instance.TogglePurchaseInProgress(false);

        if (string.Equals(args.purchasedProduct.definition.id, kProductIDRemoveAds, System.StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            UIManager.Instance.RemoveAds();

            PlayerPrefs.SetInt("removeAds", 1);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch.  
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, UnityEngine.Purchasing.PurchaseFailureReason failureReason) {
        UIManager.Instance.TogglePurchaseInProgress(false);

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        // Besides logging, the player sees an error message; the in-progress UI was already
        // cleared above.
        ErrorMessage.Instance.ShowErrorMessage("purchase", "purchase failed. please try again.", 0f, ErrorMessage.ErrorType.PurchaseError);
    }
}
