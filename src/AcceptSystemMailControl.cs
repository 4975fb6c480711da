/*
 * Shows a clan invitation inside a system mail and lets the player accept or decline it.
 * CreateControls builds the invite caption, disables both buttons and asks the server for the
 * user's pending requests. The one-shot RequestsRecieved handler stores in Data, as
 * "hasNotRequest", whether this mail's RequestKey is still among those requests. UpdateControls
 * reads that flag together with "AllianceNotExists" to show the already-handled caption and to
 * enable the buttons. Accepting or declining sends the request key to the server and locks both
 * buttons so the request is sent only once.
 */
using EZData;
using SimpleJson;
using UnityEngine;

public class AcceptSystemMailControl : SystemCommonBlock
{
    /// <summary>
    /// Sound played after a decline. A null or empty value skips the sound.
    /// </summary>
    public string DeclineClickSound = "click_base";

    /// <summary>
    /// Each backing EZData property is exposed twice: as the Property object for binding, and as a
    /// plain get/set wrapper around its value.
    /// </summary>
    private readonly Property<string> _privateInviteCaptionProperty = new Property<string>();

    private readonly Property<bool> _privateAcceptEnabledProperty = new Property<bool>();

    private readonly Property<bool> _privateDeclineEnabledProperty = new Property<bool>();

    private readonly Property<string> _privateAcceptedCaptionProperty = new Property<string>();

    private readonly Property<bool> _privateAcceptedCaptionVisibleProperty = new Property<bool>();

    private readonly Property<string> _privateDeclineTextProperty = new Property<string>();

    private readonly Property<string> _privateAcceptTextProperty = new Property<string>();

    public Property<string> InviteCaptionProperty
    {
        get
        {
            return _privateInviteCaptionProperty;
        }
    }

    public string InviteCaption
    {
        get
        {
            return _privateInviteCaptionProperty.GetValue();
        }
        set
        {
            _privateInviteCaptionProperty.SetValue(value);
        }
    }

    public Property<bool> AcceptEnabledProperty
    {
        get
        {
            return _privateAcceptEnabledProperty;
        }
    }

    public bool AcceptEnabled
    {
        get
        {
            return _privateAcceptEnabledProperty.GetValue();
        }
        set
        {
            _privateAcceptEnabledProperty.SetValue(value);
        }
    }

    public Property<bool> DeclineEnabledProperty
    {
        get
        {
            return _privateDeclineEnabledProperty;
        }
    }

    public bool DeclineEnabled
    {
        get
        {
            return _privateDeclineEnabledProperty.GetValue();
        }
        set
        {
            _privateDeclineEnabledProperty.SetValue(value);
        }
    }

    public Property<string> AcceptedCaptionProperty
    {
        get
        {
            return _privateAcceptedCaptionProperty;
        }
    }

    public string AcceptedCaption
    {
        get
        {
            return _privateAcceptedCaptionProperty.GetValue();
        }
        set
        {
            _privateAcceptedCaptionProperty.SetValue(value);
        }
    }

    public Property<bool> AcceptedCaptionVisibleProperty
    {
        get
        {
            return _privateAcceptedCaptionVisibleProperty;
        }
    }

    public bool AcceptedCaptionVisible
    {
        get
        {
            return _privateAcceptedCaptionVisibleProperty.GetValue();
        }
        set
        {
            _privateAcceptedCaptionVisibleProperty.SetValue(value);
        }
    }

    public Property<string> DeclineTextProperty
    {
        get
        {
            return _privateDeclineTextProperty;
        }
    }

    public string DeclineText
    {
        get
        {
            return _privateDeclineTextProperty.GetValue();
        }
        set
        {
            _privateDeclineTextProperty.SetValue(value);
        }
    }

    public Property<string> AcceptTextProperty
    {
        get
        {
            return _privateAcceptTextProperty;
        }
    }

    public string AcceptText
    {
        get
        {
            return _privateAcceptTextProperty.GetValue();
        }
        set
        {
            _privateAcceptTextProperty.SetValue(value);
        }
    }

    public AcceptSystemMailControl() : base("AcceptBlock")
    {
    }

    /// <summary>
    /// Raised only by DeclineClick, with no arguments, after the decline request has been sent.
    /// </summary>
    public event EmptyHandler RemoveClicked;

    public override void Clean()
    {
        // The handler normally removes itself when the reply arrives. This covers cleanup that
        // happens before any reply, so a cleaned block is not called back.
        CoreBase.Server.Alliance.RequestsInfo -= RequestsRecieved;
        base.Clean();
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // For tag "ABC" and name "Wolves", the localized sentence receives a line break followed
        // by "[ABC] Wolves" in the [ffe49c] colour, and the whole sentence is wrapped in [dca563].
        // Each [-] closes the colour tag opened before it.
        InviteCaption = " [dca563]" + string.Format(Language.MailMoreDetailed_Dialogs.YouAreInvitedToJoinClan, "\n[ffe49c][" + base.Alliance.Tag + "] " + base.Alliance.Name + "[-]") + "[-] ";
        // The handler is subscribed before the request is sent, so the reply cannot arrive
        // unheard.
        CoreBase.Server.Alliance.RequestsInfo += RequestsRecieved;
        CoreBase.Server.Alliance.GetUserRequests();
        AcceptedCaption = Language.MailMoreDetailed_Dialogs.YouAreAlreadyInThisClan;
        AcceptedCaptionVisible = false;
        // Both buttons stay disabled until UpdateControls reads "AllianceNotExists".
        AcceptEnabled = false;
        DeclineEnabled = false;
        AcceptText = Language.Common.AcceptInvitation;
        DeclineText = Language.Common.RejectInvitation;
    }

    public void AcceptClick()
    {
        // If the current city has a CityPhantom, only a warning dialog opens and nothing is sent
        // to the server.
        if (CoreBase.Game.User.CurrentCity.CityPhantom != null)
        {
            PanelManager.OpenAlertDialog((string)Language.Message.Warnings, Language.Message.Warnings[107], delegate
            {
                PanelManager.Back();
            }, Language.Common.Close);
        }
        else if (CoreBase.Game.User.Alliance != null && CoreBase.Game.User.Alliance.Id > 0)
        {
            // A player who already has a clan with Id > 0 gets a warning naming that clan as
            // "[Tag] Name", and nothing is sent.
            PanelManager.OpenAlertDialog((string)Language.Message.Warnings, string.Format(Language.Message.YouCantBeInSeveralClansAtTheSameTimeToJoinThisClanYouHaveToLeave, "[" + CoreBase.Game.User.Alliance.Tag + "] " + CoreBase.Game.User.Alliance.Name), delegate
            {
                PanelManager.Back();
            }, Language.Common.Close);
        }
        else
        {
            // This is the only path that confirms the request, and it runs only after both checks
            // above pass.
            CoreBase.Server.Alliance.ConfirmRequestToUser(base.System.RequestKey);
            // Both buttons are locked in one assignment so a second click cannot send the request
            // again. The handled caption then shows.
            AcceptEnabled = (DeclineEnabled = false);
            AcceptedCaptionVisible = true;
            PanelManager.Back();
        }
    }

    public void DeclineClick()
    {
        // Unlike AcceptClick, declining has no preconditions.
        CoreBase.Server.Alliance.DeclineRequestToUser(base.System.RequestKey);
        AcceptEnabled = (DeclineEnabled = false);
        AcceptedCaptionVisible = true;
        if (!string.IsNullOrEmpty(DeclineClickSound))
        {
            SoundManager.Instance.PlaySoundByName(DeclineClickSound, false, string.Empty);
        }
        // There may be no subscriber, so the event is checked for null first.
        if (this.RemoveClicked != null)
        {
            this.RemoveClicked();
        }
    }

    private void RequestsRecieved(Data.AllianceRequestEventData allianceRequestEventData)
    {
        // The handler removes itself before doing any work, so it reacts only to the first
        // RequestsInfo reply after CreateControls.
        CoreBase.Server.Alliance.RequestsInfo -= RequestsRecieved;
        if (base.Data != null)
        {
            // Example: if the list holds keys 5 and 9 and this mail's RequestKey is 7, the value
            // is true, and UpdateControls shows the handled caption. Writing is skipped when Data
            // is null.
            base.Data.Set("hasNotRequest", !allianceRequestEventData.List.Exists((Data.AllianceRequestData req) => req.Key == base.System.RequestKey));
        }
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();
        AcceptedCaptionVisible = base.Data.Get<bool>("hasNotRequest");
        // Both buttons are enabled exactly when "AllianceNotExists" is false and the request is
        // still pending.
        // AllianceInfoSystemMailControl writes that key as false on an info reply and as true on
        // error 1037.
        AcceptEnabled = (DeclineEnabled = !base.Data.Get<bool>("AllianceNotExists") && !AcceptedCaptionVisible);
    }
}
