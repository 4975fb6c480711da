/*
 * Handles account linking and restoring through external sign-in services, plus two server pushes
 * about the user. Link and Restore pick a command string from the BindingService value and forward
 * the caller's key-value pairs unchanged through Send, which builds the request and calls
 * SendAndWait. LinkConfirm, RestoreConfirm and Unlink send just the service's integer value. The
 * constructor registers handlers for the state and user pushes, which build StateData or UserData
 * from the message's Data and raise StateEvent or UserEvent.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Data.Social;

namespace Server
{
    public class SocialPlugin : BasePlugin
    {
        /// <summary>
        /// Server-pushed commands; these two are the only ones the constructor listens for.
        /// </summary>
        public static string StateChanged = "usr.bgu";
        public static string User = "usr.bui";

        /// <summary>
        /// Each is sent with a single bs parameter holding the BindingService's integer value.
        /// </summary>
        public static string LinkConfirmCmd = "abc.rba";	//Link confirmation
        public static string RestoreConfirmCmd = "abc.cra";	//Restore confirmation
        public static string UnlinkMsg = "abc.uba";	//Cancel any link/restore action

        /// <summary>
        /// Sent by Link and Restore together with whatever pairs the caller supplies.
        /// </summary>
        public static string FacebookLink = "abc.bfb";    //Request to link with current account by facebook
        public static string FacebookRestore = "abc.rfb"; //Restore account from facebook

        public static string GameCenterLink = "abc.bgc";    //Link with current account by Google Play Game or GameCenter
        public static string GameCenterRestore = "abc.rgc"; // Restore account from Google Play Games or GameCenter

        public static string PlayGamesLink = "abc.bpgdc";    //Link with current account by Google Play Game or GameCenter
        public static string PlayGamesRestore = "abc.rpgdc"; // Restore account from Google Play Games or GameCenter

        public SocialPlugin(ServerController server)
        {
            server.AddServerEventListener(StateChanged, StateChangedHandler);
            server.AddServerEventListener(User, UserHandler);
        }

        #region EventHandler

        public event ParameterHandler<StateData> StateEvent;
        public event ParameterHandler<UserData> UserEvent;

        #endregion

        #region response method

        /// <summary>
        /// Only data.Data reaches StateData; other fields of the socket message, such as its
        /// receive time, are not passed on.
        /// </summary>
        private void StateChangedHandler(SocketEventData data)
        {
            if (StateEvent != null)
            {
                StateEvent(new StateData(data.Data));
            }
        }

        private void UserHandler(SocketEventData data)
        {
            if (UserEvent != null)
            {
                UserEvent(new UserData(data.Data));
            }
        }

        #endregion

        #region request method

        public void Link(BindingService serivce, Dictionary<string, string> data)
        {
            // Stays empty when the service matches no case below, which makes the method return
            // without sending anything.
            string cmd = string.Empty;

            // For example Link(BindingService.PlayGames, pairs) selects "abc.bpgdc" and sends each
            // pair as its own parameter.
            switch (serivce)
            {
                case BindingService.FaceBook:
                {
                    cmd = FacebookLink;
                    break;
                }
                case BindingService.GameCenter:
                {
                    cmd = GameCenterLink;
                    break;
                }
                case BindingService.PlayGames:
                {
                    cmd = PlayGamesLink;
                    break;
                }
            }

            if (string.IsNullOrEmpty(cmd))
            {
                return;
            }

            Send(cmd, data);
        }

        public void Restore(BindingService serivce, Dictionary<string, string> data)
        {
            // Same selection as Link but with the restore commands; an unmatched service again
            // sends nothing.
            string cmd = string.Empty;

            switch (serivce)
            {
                case BindingService.FaceBook:
                {
                    cmd = FacebookRestore;
                    break;
                }
                case BindingService.GameCenter:
                {
                    cmd = GameCenterRestore;
                    break;
                }
                case BindingService.PlayGames:
                {
                    cmd = PlayGamesRestore;
                    break;
                }
            }

            if (string.IsNullOrEmpty(cmd))
            {
                return;
            }

            Send(cmd, data);
        }

        private void Send(string cmd, Dictionary<string, string> data)
        {
            // Iterates a copy rather than the caller's dictionary; a null argument throws
            // ArgumentNullException here from the copy constructor before any request is built.
            data = new Dictionary<string, string>(data);
            RequestBuilder builder = RequestBuilder.Build(cmd);

            // Each pair becomes one request parameter with its key and value as given, so the
            // parameter names the server sees are chosen entirely by the caller.
            foreach (KeyValuePair<string, string> pair in data)
            {
                builder.AddParam(pair.Key, pair.Value);
            }

            SendAndWait(builder);
        }

        /// <summary>
        /// confirm account linking
        /// </summary>
        /// <param name="service"></param>
        public void LinkConfirm(BindingService service)
        {
            SendAndWait(RequestBuilder.Build(LinkConfirmCmd)
                .AddParam("bs", (int) service));
        }

        /// <summary>
        ///  confirm account restoring
        /// </summary>
        /// <param name="service"></param>
        public void RestoreConfirm(BindingService service)
        {
            SendAndWait(RequestBuilder.Build(RestoreConfirmCmd)
                .AddParam("bs", (int) service));
        }

        /// <summary>
        /// cancel account linking
        /// </summary>
        /// <param name="service"></param>
        public void Unlink(BindingService service)
        {
            SendAndWait(RequestBuilder.Build(UnlinkMsg)
                .AddParam("bs", (int) service));
        }
        
        #endregion
    }
}
