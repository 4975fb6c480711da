/*
 * Builds the info block for a wonder location. When the controls are created, the block picks a
 * message from the location's WonderState and from whether the player's alliance holds the
 * location. It then sets the reinforce button's visibility, active flag and label, and places the
 * text higher or lower depending on whether the button is shown. ReinforceClick runs a chain of
 * guard checks before it opens the send-units panel in reinforce mode. Each public value is an
 * EZData Property<T> with a plain accessor that reads and writes through it.
 */
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using Random = System.Random;

public class WonderInfoControl : DynamicControl
{
    #region Properties

    /// <summary>
    /// The same pattern repeats for every value below: a readonly Property&lt;T&gt; backing field,
    /// a getter that exposes it for binding, and a plain accessor that goes through GetValue and
    /// SetValue.
    /// </summary>
    readonly Property<string> _privateInfoProperty = new Property<string>();
    public Property<string> InfoProperty
    {
        get { return _privateInfoProperty; }
    }
    public string Info
    {
        get { return InfoProperty.GetValue(); }
        set { InfoProperty.SetValue(value); }
    }

    readonly Property<bool> _privateReinforceVisibleProperty = new Property<bool>();
    public Property<bool> ReinforceVisibleProperty
    {
        get { return _privateReinforceVisibleProperty; }
    }
    public bool ReinforceVisible
    {
        get { return ReinforceVisibleProperty.GetValue(); }
        set { ReinforceVisibleProperty.SetValue(value); }
    }

    readonly Property<Vector3> _privateInfoPositionProperty = new Property<Vector3>();
    public Property<Vector3> InfoPositionProperty
    {
        get { return _privateInfoPositionProperty; }
    }
    public Vector3 InfoPosition
    {
        get { return InfoPositionProperty.GetValue(); }
        set { InfoPositionProperty.SetValue(value); }
    }

    readonly Property<string> _privateButtonTextProperty = new Property<string>();
    public Property<string> ButtonTextProperty
    {
        get { return _privateButtonTextProperty; }
    }
    public string ButtonText
    {
        get { return ButtonTextProperty.GetValue(); }
        set { ButtonTextProperty.SetValue(value); }
    }

    readonly Property<bool> _privateReinforceIsNotActiveProperty = new Property<bool>();
    public Property<bool> ReinforceIsNotActiveProperty
    {
        get
        {
            return _privateReinforceIsNotActiveProperty;
        }
    }
    public bool ReinforceIsNotActive
    {
        get { return ReinforceIsNotActiveProperty.GetValue(); }
        set { ReinforceIsNotActiveProperty.SetValue(value); }
    }

    #endregion

    public WonderInfoControl()
        : base("World/Wonder/WonderInfoBlock")
    {
    }

    #region Event handlers
    public void ReinforceClick()
    {
        // The click is ignored while a server command is still pending or while a panel is in the
        // middle of opening.
        if (Server.BasePlugin.IsWaitCommand || PanelManager.Instance.IsPanelOpening)
            return;
        if (!MarchManager.CanAttackCity(Data.WorldLocation.Data))
            return;
        // Both march checks must pass before the panel opens. A failing check simply returns, with
        // no feedback from this method.
        if (!MarchManager.CanSendMarch(Data.CityId, true, false))
            return;

        PanelManager.ShowWorldSendUnitsPanel(Data.WorldLocation, MarchType.Reinforce);
    }
    #endregion

    #region Private methods
    protected override void CreateControls()
    {
        base.CreateControls();

        // Under protection, the localized message is used as a format string. The coloured "under
        // protection" label is inserted at its placeholder, so the inner colour tag nests inside
        // NormalColor, and each tag is closed by its own "[-]".
        if (Data.WorldLocation.Data.WonderState == WonderLocationState.UnderProtection)
        {
            Info = string.Format(NormalColor +
                                 (CanSendReinforce
                                      ? Language.Locations_Dialog.
                                            PlacePowerCapturedYourClanAndIsInProtectedYouCanSendItToTheirReinforcement
                                      : Language.Locations_Dialog.
                                            PlacePowerCapturedByAStrangerClansAndIsInProtectedAttackLocationIsNotPossible) +
                                 "[-]",
                                 UnderProtectionColor + Language.Locations_Dialog.UnderProtection + "[-]");
        }
        else if (Data.WorldLocation.Data.WonderState == WonderLocationState.Mobilization
                 || Data.WorldLocation.Data.WonderState == WonderLocationState.Capture)
        {
            Info = NormalColor + Language.PlaceOfPower_Title_Dialog.IfYourPlaceWasCaptureWhenYourReinforceOnMarch +
                   "[-]";
        }

        ReinforceVisible = CanSendReinforce;
        // ReinforceIsNotActive is true only when the player's current city has a CityPhantom and
        // reinforcing is allowed at the same time.
        ReinforceIsNotActive = CoreBase.Game.User.CurrentCity.CityPhantom != null && CanSendReinforce;

        SetInfoTextPosition();

        ButtonText = Language.Common.Reinforcement;
    }

    protected virtual void SetInfoTextPosition()
    {
        // With the reinforce button shown, the text sits at y = -50. Without it, the text sits at
        // y = -80.
        InfoPosition = new Vector3(0f, CanSendReinforce ? -50 : -80);
    }

    /// <summary>
    /// NGUI colour tags. They are virtual, so a subclass can return other tags, and each one is
    /// closed with "[-]" where it is used.
    /// </summary>
    protected virtual string NormalColor
    {
        get { return "[dca563]"; }
    }

    protected virtual string UnderProtectionColor
    {
        get { return "[4d730f]"; }
    }

    /// <summary>
    /// Recomputed on every read through DataHelper.IsAllianceMember. CreateControls reads it up to
    /// four times.
    /// </summary>
    protected bool CanSendReinforce
    {
        get { return DataHelper.IsAllianceMember(Data.WorldLocation); }
    }

    #endregion
}
