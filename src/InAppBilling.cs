/*
 * Wraps a platform billing backend in a Unity singleton that survives scene loads, and owns the
 * transaction id shared with the analytics code. Awake creates the backend and leaves the
 * component disabled. Init then enables it, so Unity calls OnEnable and subscribes the backend's
 * events, and hooks the price and buy-response handlers. Buy shows a locked waiting indicator,
 * which OnBuyResponseHandler hides. CancelProcessing arms a five-second timer that clears
 * IsProcessing and fires the buy response, so the indicator is dismissed even without a store
 * reply.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class InAppBilling : MonoBehaviour
{
    public static InAppBilling instance;
    public string AndroidKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    private IBilling billing;
    protected bool _isProcessing = false;
    /// <summary>
    /// Clearing the flag also stops a pending cancel timer, so a real completion is not followed by
    /// a second, timer-driven buy response.
    /// </summary>
    public bool IsProcessing
    {
        get { return _isProcessing; }
        set
        {
            if (!value && _cancelProcessingCoroutine != null)
            {
                StopCoroutine(_cancelProcessingCoroutine);
                _cancelProcessingCoroutine = null;
            }
            _isProcessing = value;
        }
    }
    public bool PriceLoaded { get; private set; }
    private void Awake()
    {
        // Starting disabled keeps OnEnable from subscribing backend events until Init turns the
        // component on.
        this.enabled = false;
        instance = this;
        DontDestroyOnLoad(instance.gameObject);

        if (billing != null)
        {
            billing.OnPriceLoad -= PriceLoadHandler;
            billing.UnsubscribeEvents();
            billing.Dispose();
            billing = null;
        }

        PriceLoaded = false;

        billing = new AndroidBilling(AndroidKey);
    }

    void PriceLoadHandler()
    {
        PriceLoaded = true;
    }

    void OnBuyResponseHandler()
    {
        Ngui.gui.Waiting.IsVisibleLocked = false;
        Ngui.gui.Waiting.Visible = false;
        Ngui.gui.Waiting.SignVisible = false;
    }

    public void Init()
    {
        // The enabled flag also marks the component as already initialised, so a second Init call
        // does nothing.
        if (billing == null || this.enabled)
            return;

        this.enabled = true;
        billing.Init();
        billing.OnPriceLoad += PriceLoadHandler;
        billing.OnBuyResponse += OnBuyResponseHandler;
    }

    public void Buy(string itemId, int proposalId, string currentPrice, string currentCurrency)
    {
        CoreBase.Log("InAppBilling.Buy: {0}", billing);
        if (billing == null)
            return;

        billing.Buy(itemId, proposalId, GetTransactionId(), currentPrice, currentCurrency);
        Ngui.gui.Waiting.IsVisibleLocked = true;
        Ngui.gui.Waiting.Visible = true;
        Ngui.gui.Waiting.SignVisible = true;
    }

    void OnEnable()
    {
        if (billing == null)
            return;
        billing.SubscribeEvents();
    }

    void OnDisable()
    {
        if (billing == null)
            return;
        billing.UnsubscribeEvents();
    }

    static string currentTransactionId = string.Empty;

    public static string GenerateNewTransactionId()
    {
        currentTransactionId = GenerateTransactionId();
        return currentTransactionId;
    }

    public static string GetTransactionId()
    {
        if (string.IsNullOrEmpty(currentTransactionId))
            GenerateNewTransactionId();

        return currentTransactionId;
    }

    public static void CancelProcessing()
    {
        if(instance != null)
            instance.CancelProcessingInternal();
    }

    protected Coroutine _cancelProcessingCoroutine;
    protected void CancelProcessingInternal()
    {
        if(!instance.IsProcessing)
            return;

        if (_cancelProcessingCoroutine != null)
            StopCoroutine(_cancelProcessingCoroutine);

        _cancelProcessingCoroutine = StartCoroutine(CancelProcessingCoroutine());
    }

    protected IEnumerator CancelProcessingCoroutine()
    {
        yield return new WaitForSeconds(5);
        // The handle is cleared before IsProcessing is set false, so the setter does not try to
        // stop this coroutine from inside itself.
        _cancelProcessingCoroutine = null;
        IsProcessing = false;
        if(billing != null)
            billing.FireOnBuyResponse();
    }

    /// <summary>
    /// Hashes the user id, the seconds since startup and a random number in 0..99,999,999 with MD5.
    /// Each of the 16 hash bytes is written as two lowercase hex digits, giving a 32-character id.
    /// </summary>
    private static string GenerateTransactionId()
    {
        int id = CoreBase.Game.User.Id;
        var md5 = MD5.Create();
        string str = Convert.ToString(id) + Time.realtimeSinceStartup + UnityEngine.Random.Range(0, 100000000);
        byte[] hashBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
        StringBuilder rez = new StringBuilder();
        for (int i = 0; i < hashBytes.Length; i++)
        {
            rez.Append(hashBytes[i].ToString("x2"));
        }
        return rez.ToString();
    }
}
