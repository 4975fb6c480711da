/*
 * Reports each step of a purchase flow to the server's bank API, tagging every report with the
 * transaction id held by InAppBilling. A deposit trigger event starts a flow and generates a fresh
 * id. Bank-window, send-transaction and result events reuse whatever id is current. The result
 * event then rotates the id so the next flow starts with a new one. A trigger type can be stored
 * ahead with SetTriggerType; the parameterless DepositTriggerEvent reports it and then resets it.
 */
using Data;
using SimpleJson;

public class BillingStatistics
{
    /// <summary>
    /// Pending trigger set by SetTriggerType. Both DepositTriggerEvent overloads reset it to
    /// Undefined, so a stored trigger is reported at most once.
    /// </summary>
    private static DepositTriggerType lastTriggerType;
    private static string[] lastTriggerIds;

    public static void SetTriggerType(DepositTriggerType type, params string[] triggerTypeIds)
    {
        lastTriggerType = type;
        lastTriggerIds = triggerTypeIds;
    }

    public static void DepositTriggerEvent()
    {
        InAppBilling.GenerateNewTransactionId();
        CoreBase.Server.Bank.DepositTrigger(InAppBilling.GetTransactionId(), (int)lastTriggerType, lastTriggerIds);
        lastTriggerType = DepositTriggerType.Undefined;
        lastTriggerIds = null;
    }
    public static void DepositTriggerEvent(DepositTriggerType type, params string[] triggerTypeIds)
    {
        InAppBilling.GenerateNewTransactionId();
        CoreBase.Server.Bank.DepositTrigger(InAppBilling.GetTransactionId(), (int)type, triggerTypeIds);
        lastTriggerType = DepositTriggerType.Undefined;
        lastTriggerIds = null;
    }
    public static void BankWindowSelectEvent(string offerId, int offerPosition, int refreshClicksCount, JSONArray jsonOffers)
    {
        CoreBase.Server.Bank.BankWindow(InAppBilling.GetTransactionId(), offerId, offerPosition, CoreBase.GuiManager.CurrentLocation.ToString(), 2, refreshClicksCount, jsonOffers);
    }
    public static void BankWindowCloseEvent(int refreshClicksCount, JSONArray jsonOffers)
    {
        CoreBase.Server.Bank.BankWindowClose(InAppBilling.GetTransactionId(), CoreBase.GuiManager.CurrentLocation.ToString(), 1, refreshClicksCount, jsonOffers);
    }
    public static void SendTransactionEvent(string offerId, int offerPosition)
    {
        CoreBase.Server.Bank.SendTransaction(InAppBilling.GetTransactionId(), offerId, offerPosition);
    }
    public static void SendTransactionEvent_v2(string offerId, int offerPosition, string price, string currency, string oldPrice)
    {
        CoreBase.Server.Bank.SendTransaction(InAppBilling.GetTransactionId(), offerId, offerPosition, price, currency, oldPrice);
    }
    public static void TransactionResultEvent(int transactionStatus)
    {
        CoreBase.Server.Bank.TransactionResult(InAppBilling.GetTransactionId(), transactionStatus);
        // Rotating after reporting means any later event carries a new id rather than the finished
        // transaction's.
        InAppBilling.GenerateNewTransactionId();
    }

}
