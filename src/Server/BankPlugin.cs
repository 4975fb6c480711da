using System;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;
using UnityEngine;

namespace Server
{
    public class BankPlugin :BasePlugin
    {
        public event ParameterHandler <Data.BankEventData> Added;
        public event ParameterHandler <Data.BankEventData> Changed;
        public event ParameterHandler<int> ShowProposal;
        public event ParameterHandler<SocketEventData> PurchaseCompleted;
        public event ParameterHandler<Data.BankProductEventData> ProductList;

        #region Server Events
        public const string BANK_ADD = "bnk.add";
        public const string BANK_UPDATE = "bnk.upd";
        public const string SHOW_PROPOSAL = "bnk.shw";
        public const string PURCHASE = "act.gpp";
        public const string PURCHASE_AMAZON_V2 = "act.azp";
        public const string PURCHASE_V2 = "act.gpp2";
        public const string PURCHASE_IOS = "act.asp";
        public const string PURCHASE_IOS_V2 = "act.asp2";
        public const string PURCHASE_IOS_UNKNOWN = "act.unk";
        public const string PURCHASE_COMPLETE = "pmn.suc";
        public const string PRODUCT_LIST = "prd.add";
        public const string DEPOSIT_TRIGGER = "bit.ddt";
        public const string BANK_WINDOW = "bit.dbw";
        public const string SEND_TRANSACTION = "bit.dst";
        public const string SEND_TRANSACTION_V2 = "bit.dst2";
        public const string TRANSACTION_RESULT = "bit.dtr";
        public const string TRANSACTION_RESULT_V2 = "bit.dtr2";
        public const string REFRESH_OFFERS = "act.rfp";
        public const string AMAZON_TEST_PURCHASE = "adm.ztp";
        public const string ANDROID_TEST_PURCHASE = "adm.gtp";
        public const string IOS_TEST_PURCHASE = "adm.atp";

        public const string GP_FREE_OFFER = "act.fpp";
        #endregion

        #region Local

        /// <summary>
        /// Initializes a new instance of the <see cref="Server.BankPlugin"/> class.
        /// </summary>
        /// <param name="server">Server.</param>
        public BankPlugin(ServerController server)
        {
            server.AddServerEventListener(BANK_ADD, BankAddHandler);
            server.AddServerEventListener(BANK_UPDATE, BankUpdateHandler);
            server.AddServerEventListener(SHOW_PROPOSAL, ShowProposalHandler);
            server.AddServerEventListener(PURCHASE_COMPLETE, PurchaseHandler);
            server.AddServerEventListener(PRODUCT_LIST, ProductListHandler);
        }

        /// <summary>
        /// Refreshes the offers.
        /// </summary>
        public void RefreshOffers()
        {
            SendAndWait(RequestBuilder.Build(REFRESH_OFFERS));
        }

        public void ConfirmPurchaseAmazon(
            string receiptId,
            string userId,
            string internalTransactId,
            string sessionId,
            int proposalId,
            string localPrice,
            string marketPlace,
            bool isFail = false)
        {
            var request = RequestBuilder.Build(PURCHASE_AMAZON_V2)
                .AddParam("r", receiptId)
                .AddParam("aui", userId)
                .AddParam("iti", internalTransactId)
                .AddParam("sid", sessionId)
                .AddParam("pl", localPrice)
                .AddParam("cl", marketPlace)
                .AddParam("fp", isFail)
                .AddParam("cts", Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString())
                ;
            if (proposalId > 0)
            {
                request.AddParam("pid", proposalId);
            }

            SendAndWait(request);
        }

        public void ConfirmPurchase (
            string sig, 
            string receipt, 
            string internalTransactId, 
            string sessionId, 
            int proposalId = 0)
        {
            var versionOfPurchase = string.Empty;

            versionOfPurchase = PURCHASE_V2;
            var request = RequestBuilder.Build(versionOfPurchase)
                .AddParam("r", receipt)
                .AddParam("iti", internalTransactId)
                .AddParam("sid", sessionId)
                .AddParam("cts", Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString());
                ;
            request.AddParam("sig", sig);
            request.AddParam("pid", proposalId);
            SendAndWait(request);
        }

        /// <summary>
        /// Test purchase without SDK purchase module.
        /// </summary>
        /// <param name="proposalId">Proposal identifier.</param>
        public void TestPurchase(int proposalId, string internalTransactionId)
        {
            CoreBase.Log("TestPurchase");

            const string sig = "tpk";
            const string receipt = "tpk";
            string method = PURCHASE;

            #if UNITY_ANDROID
            method = PURCHASE;
            #endif
            #if UNITY_IPHONE
            method = PURCHASE_IOS;
            #endif

            var request = RequestBuilder.Build(method)
                .AddParam("sig", sig)
                .AddParam("r", receipt)
                .AddParam("iti", internalTransactionId)
                .AddParam("cts", Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString())
                ;
            #if !UNITY_IPHONE
            request.AddParam("pid", proposalId);
            #endif
            
            SendAndWait(request);
        }

        /// <summary>
        /// !!!ACKNOWLEDGEMENTS REQUIRED!!! 
        /// Sends requests about shown sapphire offers. 
        /// Has to be triggered whenever the sapphire purchases window is shown.
        /// </summary>
        /// <param name="internalTransactionId">Internal transaction id.</param>
        /// <param name="triggerType">Trigger type.</param>
        /// <param name="triggerIds">Trigger ids.</param>
        public void DepositTrigger(string internalTransactionId, int triggerType, string[] triggerIds)
        {
            SendAndWait(RequestBuilder.Build(DEPOSIT_TRIGGER)
                .AddParam("trt", triggerType)
                .AddParam("tti", string.Join(",", triggerIds == null ? new string[0] : triggerIds))
                .AddParam("iti", internalTransactionId)
                .AddParam("cts", Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString())
                );
        }
        
        /// <summary>
        /// !!!ACKNOWLEDGEMENTS REQUIRED!!! Sends a request about a sapphire offer purchase attempt failure.
        /// </summary>
        /// <param name="internalTransactionId">Internal transaction id.</param>
        /// <param name="offerId">Offer id.</param>
        /// <param name="offerPosition">Offer position.</param>
        /// <param name="actionId">Action id.</param>
        /// <param name="refreshClicksCount">Refresh clicks count.</param>
        /// <param name="jsonOffers">Json offers.</param>
        public void BankWindow(string internalTransactionId, string offerId, int offerPosition, string playerLocation, int actionId, int refreshClicksCount, JSONArray jsonOffers)
        {
            SendAndWait(RequestBuilder.Build(BANK_WINDOW)
                .AddParam("soi", offerId)
                .AddParam("sop", offerPosition)
                .AddParam("iti", internalTransactionId)
                .AddParam("aid", actionId)
                .AddParam("pln", playerLocation)   
                .AddParam("ucnt", refreshClicksCount)   
                .AddParam("ofs", jsonOffers)
                .AddParam("cts", Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString())
                );
        }

        public void BankWindowClose(string internalTransactionId, string playerLocation, int actionId, int refreshClicksCount, JSONArray jsonOffers)
        {
            SendAndWait(RequestBuilder.Build(BANK_WINDOW)
                .AddParam("iti", internalTransactionId)
                .AddParam("aid", actionId)
                .AddParam("pln", playerLocation)   
                .AddParam("ucnt", refreshClicksCount)   
                .AddParam("ofs", jsonOffers)
                .AddParam("cts", Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString())
                );            
        }
        
        /// <summary>
        /// Sends a request about a sapphire offer purchase confirmation.
        /// </summary>
        /// <param name="offerId">Offer id.</param>
        /// <param name="offerPosition">Offer position.</param>
        public void SendTransaction(string internalTransactionId, string offerId, int offerPosition)
        {
            SendAndWait(RequestBuilder.Build(SEND_TRANSACTION)
                .AddParam("iti", internalTransactionId)
                .AddParam("oid", offerId)
                .AddParam("opn", offerPosition)
                ); 
        }

        /// <summary>
        /// Sends the transaction.
        /// </summary>
        /// <param name="offerId">Offer identifier.</param>
        /// <param name="offerPosition">Offer position.</param>
        public void SendTransaction(string internalTransactionId, string offerId, int offerPosition, 
                                    string price, string currency, string oldPrice)
        {
            SendAndWait(RequestBuilder.Build(SEND_TRANSACTION_V2)
                .AddParam("iti", internalTransactionId)
                .AddParam("oid", offerId)
                .AddParam("opn", offerPosition)
                .AddParam("c", currency)
                .AddParam("p", price)
                .AddParam("po", oldPrice)
                .AddParam("cts", Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString())
            ); 
        }
        
        /// <summary>
        /// Sends the transaction result.
        /// </summary>
        /// <param name="internalTransactionId">Internal transaction id.</param>
        /// <param name="transactionStatus">Transaction status.</param>
        public void TransactionResult(string internalTransactionId, int transactionStatus)
        {
            SendAndWait(RequestBuilder.Build(TRANSACTION_RESULT_V2)
                .AddParam("iti", internalTransactionId)
                .AddParam("sts", transactionStatus)
                .AddParam("oid", BankOffer.LastOfferID)
                .AddParam("c", BankOffer.LastOfferCurrency)
                .AddParam("p", BankOffer.LastOfferPrice)
                .AddParam("cts", Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString())
                ); 
        }

        public void FreeOfferTransaction(int proposelId)
        {
            var t_RequestGPP = RequestBuilder.Build (GP_FREE_OFFER);
            t_RequestGPP.AddParam ("pig", proposelId);
            SendAndWait (t_RequestGPP);
        }
        #endregion

        #region Handlers

        private void BankAddHandler(SocketEventData data)
        {
            if(Added != null)
                Added (new Data.BankEventData(data));
        }
        
        private void BankUpdateHandler(SocketEventData data)
        {
            if(Changed != null)
                Changed (new Data.BankEventData(data));
        }
        
        private void ShowProposalHandler(SocketEventData data)
        {
           if(ShowProposal != null)
                ShowProposal(data.Data["ppi"].AsInt);
        }
               
        private void PurchaseHandler(SocketEventData data)
        {
            if(PurchaseCompleted != null)
                PurchaseCompleted(data);
        }

        private void ProductListHandler(SocketEventData data)
        {
            if (ProductList != null)
                ProductList(new Data.BankProductEventData(data));
        }

        #endregion
    }
}
