/*
 * Relays item changes from the server and sends item purchase, use and skin requests. The
 * constructor registers three incoming item messages. Their handlers all raise the same
 * ItemsChanged delegate and differ only in the UpdateTypes value they pass. The request methods
 * build action requests with RequestBuilder and pass them to SendAndWait.
 */
using System.Collections.Generic;
using SimpleJson;
using Braredex.Vikings.Server.API;
using Data;


namespace Server
{
    public class ItemPlugin : BasePlugin
    {
        #region Constants
        //net events
        public const string ITEM_ADD = "itm.add";
        /// <summary>
        /// Only ITEM_ADD, ITEM_UPDATE and ITEM_DELETE are registered as incoming messages. The act.
        /// names are used by the request methods.
        /// </summary>
        public const string ITEM_UPDATE = "itm.upd";
        public const string ITEM_DELETE = "itm.del";
        //requests
        public const string SUCCUSS_ITEM_BUY = "act.itb";
        public const string SUCCUSS_ITEM_BUY_AND_USE = "act.itbu";        
        public const string SUCCESS_ITEM_USE = "act.itu";
        public const string SUCCESS_APPLY_SKIN = "act.cts";
        public const string ITEM_CHEST_APPLY = "itm.chs";
        public const string ITEM_EVENT_BUY = "itm.chs";
        public const string SKINS_UPDATE = "cty.csu";
        #endregion
        #region Events

        /// <summary>
        /// This is a public delegate field, not an event, so outside code can assign it with = and
        /// thereby replace all earlier subscribers, or invoke it directly.
        /// </summary>
        public UpdateHandler<ItemEventData> ItemsChanged;

        #endregion
        public ItemPlugin(ServerController server)
        {
            server.AddServerEventListener(ITEM_ADD, ItemAddHandler);
            server.AddServerEventListener(ITEM_UPDATE, ItemUpdateHandler);
            server.AddServerEventListener(ITEM_DELETE, ItemDeleteHandler);
         
        }

        #region Handlers

        /// <summary>
        /// When the delegate has no subscribers, the payload is not wrapped in ItemEventData at
        /// all.
        /// </summary>
        void ItemAddHandler(SocketEventData data)
        {
            if (ItemsChanged != null)
                ItemsChanged(UpdateTypes.Add, new ItemEventData(data));
        }

        void ItemUpdateHandler(SocketEventData data)
        {
            if (ItemsChanged != null)
                ItemsChanged(UpdateTypes.Update, new ItemEventData(data));
        }

        void ItemDeleteHandler(SocketEventData data)
        {
            if (ItemsChanged != null)
                ItemsChanged(UpdateTypes.Remove, new ItemEventData(data));
        }



        #endregion

        #region Requests

        /// <summary>
        /// Покупает и сразу пользуется вещью
        /// </summary>
        /// <param name="id">id вещи</param>
        /// <param name="cityId">id города</param>
        /// <param name="count">колличество</param>
        public void BuyAndUseItem(int id, int cityId,  int count = 1)
        {
            // Sends the item id, city id and count. The count defaults to 1 when the caller omits
            // it.
            SendAndWait(RequestBuilder.Build(SUCCUSS_ITEM_BUY_AND_USE).
                AddParam("iid", id).AddParam("cid", cityId).
                AddParam("c", count));
        }

        /// <summary>
        /// Покупает вещь
        /// </summary>
        /// <param name="id">id вещи</param>
        /// <param name="money">money or gold (true for money, false for gold)</param>
        /// <param name="count">колличество</param>
        public void BuyItem(int id,  bool money = true, int count = 1)
        {
            // No city id is part of this request. The payment choice is sent as m=1 for money and
            // m=0 for gold.
            SendAndWait(RequestBuilder.Build(SUCCUSS_ITEM_BUY).
                AddParam("iid", id).AddParam("m", money ? 1 : 0).
                AddParam("c", count));
        }

        //Используем вещь
        public void UseItem(int cityId, int id, int count = 1)
        {
            SendAndWait(RequestBuilder.Build(SUCCESS_ITEM_USE).
                AddParam("cid", cityId).AddParam("iid", id).AddParam("c", count));
        }

        //обновление скина
        public void ApplySkin(int cityId,int id)
        {
            // The skin id goes under "sid", while the item methods use "iid" for their item id.
            SendAndWait(RequestBuilder.Build(SUCCESS_APPLY_SKIN).
                AddParam("cid", cityId).AddParam("sid", id));
        }
        #endregion

    }
}
