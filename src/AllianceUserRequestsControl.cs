/*
 * Lists incoming alliance requests of one message type in a scroll, or shows a no-applications
 * message when none match. CreateControls subscribes to two server events and asks for the
 * requests. Any Requests update or declined item triggers a fresh fetch, and each RequestsInfo
 * reply rebuilds the list. Clean removes both subscriptions.
 */
using System;
using Data;
using Braredex.Vikings.Server.API;

    public class AllianceUserRequestsControl : DynamicControl
    {
        private readonly MessageType _requestsType;
        private Scroll _scroll;
        private MessageBlock _message;

        public AllianceUserRequestsControl(MessageType requestsType) : base(null)
        {
            IsFlexibleWidth = IsFlexibleHeight = true;
            _requestsType = requestsType;
        }

        public override void Clean()
        {
            base.Clean();
            CoreBase.Server.Alliance.Requests -= UserRequestsHandler;
            CoreBase.Server.Alliance.RequestsInfo -= UserRequestsInfoHandler;
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            CoreBase.Server.Alliance.Requests += UserRequestsHandler;
            CoreBase.Server.Alliance.RequestsInfo += UserRequestsInfoHandler;
            GetUserRequests();
        }

        protected virtual void AddTopSpacing()
        {
            AddChild(new VBorderSpacingControl(5), -1);
        }

        protected virtual void AddBottomSpacing()
        {
            AddChild(new VBorderSpacingControl(14), -1);
        }

        private void GetUserRequests()
        {
            CoreBase.Server.Alliance.GetUserRequests();
        }

        /// <summary>
        /// Rebuilds everything on each reply. The received list is sorted newest first in place, so
        /// Date values 1, 3, 2 become 3, 2, 1, and it is then filtered by the requested type.
        /// </summary>
        private void UserRequestsInfoHandler(AllianceRequestEventData data)
        {
            CleanChilds();
            var exist = false;

            if (data.List.Count > 0)
            {
                AddTopSpacing();
                _scroll = this.AddChild<Scroll>();
                AddBottomSpacing();

                if (_message != null)
                {
                    _message.Clean();
                    _message = null;
                }

                data.List.Sort((x, y) => (y.Date).CompareTo(x.Date));

                foreach (var r in data.List)
                {
                    if (r.Type != _requestsType)
                        continue;
                    var control = new AllianceRequestItemControl(r);
                    control.RequestIsDeclined += RequestIsDeclinedHandler;
                    _scroll.AddChild(control, -1);
                }
                exist = _scroll.ChildCount == 0 ? false : true;
            }

            // Reached both for an empty list and for a list where nothing matches the type. In the
            // second case this CleanChilds removes the spacers and the empty scroll before the
            // message is added.
            if (!exist)
            {
                CleanChilds();
                _message = AddChild(new MessageBlock(Language.Alliance_PlayerIn_Dialog.NoApplications)) as MessageBlock;
                _message.IsFlexibleHeight = true;
            }

            Update();
        }
       
        private void UserRequestsHandler(UpdateTypes type, AllianceShortRequestEventData data)
        {
            GetUserRequests();
        }

        private void RequestIsDeclinedHandler()
        {
            GetUserRequests();
        }
    }
