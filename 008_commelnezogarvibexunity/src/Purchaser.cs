using System;
using System.Collections.Generic;
using System.Threading;

using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.command;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.common.signal;
using Extensions = com.melnezo.garvibex.core.share.extensions.Extensions;

using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.core.client;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.unity.shop.command;
using DraviNex.ClientUnity.CmLib;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Bridges Unity IAP to the game: registers the four gold packs, starts purchases, and turns the
/// store callbacks into BuyItemGoldEventSignalArgs dispatches for the shop.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These are static, so an initialized store outlives this component, and Start and
    /// InitializePurchasing skip setup once both are set.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    // Product identifiers for all products capable of being purchased: 
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

    // General product identifiers for the consumable, non-consumable, and subscription products.
    // Use these handles in the code to reference which product to purchase. Also use these values 
    // when defining the Product Identifiers on the store.
    public static string kGold_1_Consumable = "iap.usd.1";
    public static string kGold_2_Consumable = "iap.usd.2";
    public static string kGold_5_Consumable = "iap.usd.5";
    public static string kGold_10_Consumable = "iap.usd.10";

    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";

    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription = "com.tortator.polyline.war.poly.line.connect.card.game";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription = "com.CompanyTest01.ProductNameTest01";

    /// <summary>
    /// This is the whitelist for BuyItem and for the consumable branch of ProcessPurchase. It must
    /// list the same ids that InitializePurchasing adds to the builder. An id missing here is never
    /// bought through BuyItem, and its purchase takes the unrecognized branch.
    /// </summary>
    public static List<string> listItem = new List<string> { kGold_1_Consumable, kGold_2_Consumable, kGold_5_Consumable, kGold_10_Consumable };

    public static Purchaser Instance { get; set; }

    void Awake()
    {
        // The last Purchaser to wake wins. ShopView reaches the store through this reference, so
        // it stays null until some Purchaser has run Awake.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // This only skips setup once both references are set. A call made while an earlier
        // Initialize is still pending goes through to Initialize again.
        if (IsInitialized())
            return;

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier.
        builder.AddProduct(kGold_1_Consumable, ProductType.Consumable);
        builder.AddProduct(kGold_2_Consumable, ProductType.Consumable);
        builder.AddProduct(kGold_5_Consumable, ProductType.Consumable);
        // Only these four consumables are registered with the store. WithID in BuyProductID looks
        // products up among them.
        builder.AddProduct(kGold_10_Consumable, ProductType.Consumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyConsumable()
    {
    }

    /// <summary>
    /// Rejects null, empty and unlisted ids before any store work is done.
    /// </summary>
    public void BuyItem(string ItemID)
    {
        if (string.IsNullOrEmpty(ItemID) || !listItem.Contains(ItemID))
            return;

        // Trim runs after the Contains check, so an id with surrounding spaces is rejected rather
        // than trimmed.
        BuyProductID(ItemID.Trim());
    }

    public void BuyNonConsumable()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDNonConsumable);
    }

    public void BuySubscription()
    {
        // Buy the subscription product using its the general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDSubscription);
    }


    /// <summary>
    /// Polls for initialization up to three times, then attempts the purchase once. Results arrive
    /// later in ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {
        // Set to true as soon as the store is initialized. That ends the loop and suppresses the
        // "initializing" message below.
        bool blnDisconnectNetwork = false;
        // There are three checks, with a 1000 ms sleep after each one that finds the store not
        // ready. So the calling thread waits about 3 s before giving up.
        for (int count = 3, index = 0; !blnDisconnectNetwork && index < count; index++)
        {
            // Kiem tra xem du lieu da duoc lay ve chua ? , neu nhu chua lay dc thi timeout 1 giay
            if (IsInitialized())
            {
                blnDisconnectNetwork = true;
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
                else {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    // The look-up failure is shown to the player as well as logged.
                    AppView.MyShowTextBox(false, null, "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else {
                System.Threading.Thread.Sleep(1000);
            }
        }

        if (!blnDisconnectNetwork)
        {
            // Reached only when all three checks found the store uninitialized.
            AppView.MyShowTextBox(true, "BuyProductId", "AppStore is initializing.\r\nPlease try again.");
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
            apple.RestoreTransactions(
                (bool result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
        }
        // Otherwise ...
        else {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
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


    /// <summary>
    /// Only logs. The references stay null, so BuyProductID shows the "initializing" message until
    /// InitializePurchasing is called again and succeeds.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

     
    /// <summary>
    /// Listed consumables are forwarded as a success signal that carries the store transaction id.
    /// Every branch returns Complete, so the store does not deliver this purchase again on the next
    /// launch.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (listItem.Contains(args.purchasedProduct.definition.id))
        {
            // A consumable product has been purchased by this user.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // ShopPresenter.OnBuyItemGoldSuccess receives this and sends a BuyGoldCommand to the
            // server.
            SignalManager.GetSignal<BuyItemGoldEventSignalArgs>().Dispatch(new BuyItemGoldEventSignalArgs()
            {
                ItemId = args.purchasedProduct.definition.id,
                IAP_TransactionInfo = args.purchasedProduct.transactionID,
                IsSuccess = true
            });

            
        }

        // Or ... a non-consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Or ... a subscription product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Or ... an unknown product has been purchased by this user.
        else {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Sends the same signal type with IsSuccess false and the failure reason but no transaction
    /// id, so the presenter only shows the failure.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));

        SignalManager.GetSignal<BuyItemGoldEventSignalArgs>().Dispatch(new BuyItemGoldEventSignalArgs()
        {
            ItemId = product.definition.id,
            IsSuccess = false,
            FailReason = failureReason
        });
    }
}
