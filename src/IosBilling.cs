/*
 * Implements the billing interface for iOS with no-op operations. Only FireOnBuyResponse acts: it
 * raises OnBuyResponse so that InAppBilling's buy-response handler still runs.
 */
using System.Collections.Generic;

public class IosBilling : IBilling
{
    private readonly Dictionary<string, string> _productsDictionary = new Dictionary<string, string>();

    #region Events

    public event EmptyHandler OnPriceLoad;
    public event EmptyHandler OnBuyResponse;

    #endregion

    private bool _billingAvailable = false;
    private bool _gameConnected = false;

    public bool EnableLog = true;

    #region Init

    public void Init()
    {
    }

    #endregion Init

    public void Buy(string productId, int proposalId, string transactionId, string price, string currency)
    {
    }

    public void SubscribeEvents()
    {
    }

    public void UnsubscribeEvents()
    {
    }

    public void TestBuy(int proposalId, string internalTransactionId)
    {
    }

    public void Dispose()
    {
    }

    public void FireOnBuyResponse()
    {
        // The null check skips raising the event when no handler is subscribed, since invoking a
        // null delegate throws.
        if(OnBuyResponse != null)
            OnBuyResponse();
    }
}
