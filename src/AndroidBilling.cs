/*
 * Connects Google Play in-app billing, through the Prime31 GoogleIAB plugin, to the game server's
 * bank. Init starts the plugin and listens for the server's product list and purchase completions,
 * and SubscribeEvents attaches the plugin callbacks. A product list rebuilds the SKU array and the
 * ProductId-to-ProductKey map. An inventory query then runs once billing is also reported
 * supported; it copies store prices onto the user's bank products and replays owned purchases. A
 * successful purchase goes to the server for confirmation, and the server's completion message
 * makes the product get consumed.
 */
using Prime31;
using System;
using System.Collections.Generic; 
using System.Security.Cryptography;
using System.Text;
using Data;
using UnityEngine;

public class AndroidBilling : IBilling
{
	/// <summary>
	/// When false, Log returns at once and nothing is written.
	/// </summary>
	public bool EnableLog = false;
    /// <summary>
    /// License key handed to GoogleIAB.init; the constructor overwrites it with its argument before
    /// Init can run.
    /// </summary>
    private string DEV_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    

    /// <summary>
    /// SKUs sent to queryInventory. Slot 0 holds a fixed test SKU and the rest are server
    /// ProductKeys in list order. It stays null until the first product list arrives, which keeps
    /// QueryInventory from running.
    /// </summary>
    private string[] androidSkus;
    /// <summary>
    /// Maps a server ProductId to its store ProductKey. Buy indexes it directly, so an id missing
    /// from the last product list throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, string> productsDictionary = new Dictionary<string, string>();

    private List<string> consumeList;
    /// <summary>
    /// Set by billingSupportedEvent; nothing here sets it back to false.
    /// </summary>
    private bool isSupported;

    /// <summary>
    /// OnPriceLoad is raised after store prices are copied onto the user's bank products.
    /// </summary>
    public event EmptyHandler OnPriceLoad;
    public event EmptyHandler OnBuyResponse;

    public AndroidBilling(string key)
    {
        DEV_KEY = key;
    }
 

    public void Init()
    {
        consumeList = new List<string>();

        GoogleIAB.init(DEV_KEY);
        
        CoreBase.Server.Bank.PurchaseCompleted += BankOnPurchaseCompleted;
        CoreBase.Server.Bank.ProductList += BankOnProductList;
    }

    /// <summary>
    /// Store ProductKey of the latest Buy. It is consumed when a purchase fails with response 7 and
    /// cleared once the server reports completion.
    /// </summary>
    private string lastProductId;
    /// <summary>
    /// Sends the developer payload as transactionId;sessionId;proposalId;currency;price, e.g.
    /// "t1;s9;12;USD;0.99". purchaseSucceededEvent later reads back only the first two fields.
    /// </summary>
    public void Buy(string productId, int proposalId, string internalTransactionId, string price, string currency)
    {
        lastProductId = productsDictionary[productId];
	    string sessionId = CoreBase.Game.SessionId;
        
        GoogleIAB.purchaseProduct(lastProductId, internalTransactionId + ";" + sessionId + ";" + proposalId + ";" + currency + ";" + price);
    }

    public void SubscribeEvents()
    {
        // These are the Android only events
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;         
    }

    public void UnsubscribeEvents()
    {
        // Remove all the event handlers
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;          
    }

    /// <summary>
    /// Skips Google Play and asks the server bank to run a test purchase directly.
    /// </summary>
    public void TestBuy(int proposalId, string internalTransactionId)
    {
        CoreBase.Server.Bank.TestPurchase(proposalId, internalTransactionId);
    }

    /// <summary>
    /// Detaches only the server bank handlers; plugin callbacks are removed by UnsubscribeEvents.
    /// </summary>
    public void Dispose()
    {
        CoreBase.Server.Bank.PurchaseCompleted -= BankOnPurchaseCompleted;
        CoreBase.Server.Bank.ProductList -= BankOnProductList;
    }

    public void FireOnBuyResponse()
    {
        if (OnBuyResponse != null) OnBuyResponse();
    }

    /// <summary>
    /// Rebuilds both lookups from scratch. With 3 server products the SKU array has length 4, with
    /// index 0 being the test SKU. Dictionary.Add throws if two products share a ProductId.
    /// </summary>
    private void BankOnProductList(BankProductEventData socketEventData)
    {
        productsDictionary.Clear();
        int count = socketEventData.Products.Count;
        androidSkus = new string[count + 1];
        androidSkus[0] = "com.braredex.vikings.product_test";
        for (int i = 0; i < count; i++)
        {
            androidSkus[i + 1] = socketEventData.Products[i].ProductKey;
            productsDictionary.Add(socketEventData.Products[i].ProductId, socketEventData.Products[i].ProductKey);
        }
        // Does nothing if billing support has not been reported yet; in that case
        // billingSupportedEvent runs the query later.
        QueryInventory();
    }

    private void BankOnPurchaseCompleted(Server.SocketEventData socketEventData)
    {
        // Only the first entry of the "pmn" array is read, and its "pid" value is the id handed to
        // consumeProduct.
        var array = socketEventData.GetArray("pmn");
        // it must prepare for new buys:)
	    string productId = array[0]["pid"].Value;
        GoogleIAB.consumeProduct(productId);
        lastProductId = string.Empty;
    }
    private void QueryInventory()
    {
        // Runs only when both billing support and a product list are in place, so whichever of the
        // two arrives last triggers the query.
        if (!isSupported || androidSkus == null || androidSkus.Length == 0) return;
        // grab all the inventory for the skus specified
        GoogleIAB.queryInventory(androidSkus);
    }
    private void billingSupportedEvent()
    {
        Log("\n\nbillingSupportedEvent");
        isSupported = true;
        QueryInventory();
    }

    private void billingNotSupportedEvent(string error)
    {
        Log("\n\nbillingNotSupportedEvent: " + error);
    }

    /// <summary>
    /// Owned purchases are passed through purchaseSucceededEvent, so each is confirmed with the
    /// server again, and that also hides the waiting overlay. Price copying is skipped, and
    /// OnPriceLoad is not raised, when no game or user exists.
    /// </summary>
    private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Log("\n\n" + string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));

        foreach (var purchase in purchases)
        {
            purchaseSucceededEvent(purchase);
        }

        if (CoreBase.Game == null || CoreBase.Game.User == null) return;

        foreach (GoogleSkuInfo skuInfo in skus)
        {
            foreach (var productData in CoreBase.Game.User.BankProduct)
            {
                if (productData.ProductKey == skuInfo.productId)
                {
                    // priceAmountMicros is millionths of the price unit, so 990000 becomes 0.99.
                    // Every bank product whose ProductKey matches the SKU gets the values.
                    float amount = skuInfo.priceAmountMicros / 1000000f;
                    productData.ProductPrice = skuInfo.price;
                    productData.ProductUserPrice = amount.ToString();
                    productData.ProductUserCurrency = skuInfo.priceCurrencyCode;
                }
            }
        }

        if (OnPriceLoad != null) OnPriceLoad();
    }



    private void queryInventoryFailedEvent(string error)
    {
        Log("\n\nqueryInventoryFailedEvent: " + error);
    }

    private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Log("\n\npurchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
    }

    /// <summary>
    /// Expects at least two ';'-separated fields in developerPayload, as built by Buy. The receipt
    /// JSON is ASCII-encoded and Base64-wrapped before it goes to ConfirmPurchase with the raw
    /// signature. The processing flag and waiting overlay are then released.
    /// </summary>
    private void purchaseSucceededEvent(GooglePurchase purchase)
    {
        Log("\n\npurchaseSucceededEvent: " + purchase);
        string rawOriginData = purchase.originalJson;
        string rawSignature = purchase.signature;

        string devPayload = purchase.developerPayload;

        String[] devPayloadParts = devPayload.Split(';');
        string transID = devPayloadParts[0];
        string sessionID = devPayloadParts[1];

        // convert string to stream
        var strAsBytes = System.Text.Encoding.ASCII.GetBytes(rawOriginData);
        rawOriginData = System.Convert.ToBase64String(strAsBytes);

        CoreBase.Server.Bank.ConfirmPurchase(rawSignature, rawOriginData, transID, sessionID, 0);
        BillingStatistics.TransactionResultEvent(TransactionResult.Success);
		InAppBilling.instance.IsProcessing = false;
		Ngui.gui.Waiting.IsVisibleLocked = false;
		Ngui.gui.Waiting.Visible = false;
		Ngui.gui.Waiting.SignVisible = false;
    }

    private void purchaseFailedEvent(string error, int response)
    {
        // Response -1005 is recorded as canceled and any other code as failed. Response 7
        // additionally consumes lastProductId before the UI is released.
        Log("\n\npurchaseFailedEvent: " + error + ", response: " + response);
        if (response == -1005)
			BillingStatistics.TransactionResultEvent(TransactionResult.Canceled);
        else BillingStatistics.TransactionResultEvent(TransactionResult.Failed);
        if (response == 7)
        {
			GoogleIAB.consumeProduct(lastProductId);
        }
        InAppBilling.instance.IsProcessing = false;
		Ngui.gui.Waiting.IsVisibleLocked = false;
		Ngui.gui.Waiting.Visible = false;
		Ngui.gui.Waiting.SignVisible = false;
    }

    /// <summary>
    /// Both consume outcomes only log and then release the processing flag and the waiting overlay.
    /// </summary>
    private void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Log("\n\nconsumePurchaseSucceededEvent: " + purchase);
        InAppBilling.instance.IsProcessing = false;
		Ngui.gui.Waiting.IsVisibleLocked = false;
		Ngui.gui.Waiting.Visible = false;
		Ngui.gui.Waiting.SignVisible = false;
    }

    private void consumePurchaseFailedEvent(string error)
    {
        Log("\n\nconsumePurchaseFailedEvent: " + error);
        InAppBilling.instance.IsProcessing = false;
		Ngui.gui.Waiting.IsVisibleLocked = false;
		Ngui.gui.Waiting.Visible = false;
		Ngui.gui.Waiting.SignVisible = false;
    }

    /// <summary>
    /// Hashes the user id, the seconds since startup and a random integer in [0, 100000000) with
    /// MD5; for id 42, time 12.5 and random 777 the input is "4212.5777". The 16 hash bytes are
    /// rendered as 32 lowercase hex characters. Returns null when no game or user exists.
    /// </summary>
    public static string GenerateTransactionId()
    {
        if (CoreBase.Game == null || CoreBase.Game.User == null) return null;
        int uid = CoreBase.Game.User.Id;
        MD5 md5Hasher = MD5.Create();
        string input = uid.ToString() + Time.realtimeSinceStartup + UnityEngine.Random.Range(0, 100000000);

        byte[] hashed = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(input));

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hashed.Length; i++)
        {
            sb.Append(hashed[i].ToString("x2"));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Writes each message both to the Unity console and as a CoreBase warning prefixed with
    /// "&gt;&gt;&gt;&gt;&gt; ".
    /// </summary>
    private void Log(string message)
    {
		if(!EnableLog)
			return;
        Debug.Log(message);
        CoreBase.LogWarning(">>>>> " + message);
    }
}
