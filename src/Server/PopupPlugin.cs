/*
 * Routes popup-add messages. A message whose t value is 77 opens a warning panel whose count comes
 * from ou. Every other message is resolved through IoCSetup into PopupEventData and raised through
 * Popup.
 */
using Braredex.Vikings.Server.API;

namespace Server
{
    public class PopupPlugin
    {
        public const string POPUP_ADD = "pop.add";

        public event ParameterHandler<PopupEventData> Popup;

        public PopupPlugin(ServerController server)
        {
            server.AddServerEventListener(POPUP_ADD, PopupAddHandler);
        }

        public void PopupAddHandler(SocketEventData data)
        {
            // Only this branch skips the Popup event; the panel opens even when no one has
            // subscribed.
            if (data.GetInt("t") == 77)
            {
                var dialogData = new PanelData();
                dialogData.Set("count", data.Data["ou"].AsInt);

                PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<WorldMaxReinforcementWarningDialog>(), dialogData);
            }
            else
            {
                if (Popup != null)
                {
                    Popup(IoCSetup.Resolve<PopupEventData>(data));
                }
            }
        }
    }
}
