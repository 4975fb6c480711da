/*
 * Button block on a world location panel that lets the owner enter their city and, for an alliance
 * leader, open dignity selection. CreateControls subscribes to two events: a one-shot wonder-state
 * reply from the alliance server and kingdom location updates. Both handlers store their data in
 * fields and call Update, which runs UpdateControls to recompute visibility, the dignity button
 * state and the centre button position. Clean removes both subscriptions, so Clean must follow
 * CreateControls for the block to stop receiving them.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class EnterCityButtonBlock : OneButtonBlock
{
    private WonderStateData _wonderState;
    private DignityId _dignityId;

    private readonly Property<bool> _centerButtonVisibleProperty = new Property<bool>();
    private readonly Property<Vector3> _centerBtnPositionProperty = new Property<Vector3>();
    private readonly Property<bool> _dignityVisibleProperty = new Property<bool>();
    private readonly Property<bool> _dignityButtonEnabledProperty = new Property<bool>();
    private readonly Property<string> _dignityTextProperty = new Property<string>();

    public EnterCityButtonBlock() : base("World/TwoButtonBlock")
    {
    }

    #region Data properties

    public Property<bool> CenterButtonVisibleProperty { get { return _centerButtonVisibleProperty; } }

    public bool CenterButtonVisible
    {
        get { return CenterButtonVisibleProperty.GetValue(); }
        set { CenterButtonVisibleProperty.SetValue(value); }
    }

    public Property<Vector3> CenterBtnPositionProperty { get { return _centerBtnPositionProperty; } }

    public Vector3 CenterBtnPosition
    {
        get { return CenterBtnPositionProperty.GetValue(); }
        set { CenterBtnPositionProperty.SetValue(value); }
    }

    public Property<bool> DignityVisibleProperty { get { return _dignityVisibleProperty; } }

    public bool DignityVisible
    {
        get { return DignityVisibleProperty.GetValue(); }
        set { DignityVisibleProperty.SetValue(value); }
    }

    public Property<bool> DignityButtonEnabledProperty { get { return _dignityButtonEnabledProperty; } }

    public bool DignityButtonEnabled
    {
        get { return DignityButtonEnabledProperty.GetValue(); }
        set { DignityButtonEnabledProperty.SetValue(value); }
    }

    public Property<string> DignityTextProperty { get { return _dignityTextProperty; } }

    public string DignityText
    {
        get { return DignityTextProperty.GetValue(); }
        set { DignityTextProperty.SetValue(value); }
    }

    #endregion

    /// <summary>
    /// Opens dignity selection for the user who owns the shown location.
    /// </summary>
    public void DignityClick()
    {
        PanelManager.ShowDignitySelectPanel(Data.WorldLocation.Data.User);
    }

    public override void ButtonClick()
    {
        PanelManager.CloseAll();
        CoreBase.GuiManager.ChangeLocation(GUILocationType.City);
    }

    protected override void UpdateControls()
    {
        // Each update starts from the dignity stored in the location data.
        _dignityId = Data.WorldLocation.Data.DignityId;

        base.UpdateControls();

        WorldLocationData worldLocation = Data.WorldLocation;
        Visible = worldLocation.IsMyLocation;
        
        if (Visible)
            Text = Language.Common.Review;

        DignityVisible = HasDignityMechanics;
        // With dignity mechanics the centre button moves to x -139; without them it stays at x 0.
        CenterBtnPosition = new Vector3(HasDignityMechanics ? -139 : 0, -38f, 0f);

        // The dignity button is enabled only after the wonder state has arrived, when the wonder
        // is neither unbuilt nor under construction, and while no dignity is set.
        DignityButtonEnabled = _wonderState != null && 
                               _wonderState.State != WonderLocationState.NotConstructed &&
                               _wonderState.State != WonderLocationState.InProcess &&
                               _dignityId == DignityId.NotDefined;
    }

    /// <summary>
    /// Subscribing before the request ensures that a reply raised during the request call is still
    /// caught; the wonder is requested by the location's Z coordinate.
    /// </summary>
    private void GetWonderData()
    {
        CoreBase.Server.Alliance.UpdateWonderState += WonderStateRecieveHandler;
        CoreBase.Server.Alliance.RequestWonderState(Data.WorldLocation.Point.Z);
    }

    /// <summary>
    /// Unsubscribes on the first reply, so each GetWonderData call consumes one state; the stored
    /// state then feeds HasDignityMechanics and the button rules through Update.
    /// </summary>
    private void WonderStateRecieveHandler(WonderStateData state)
    {
        CoreBase.Server.Alliance.UpdateWonderState -= WonderStateRecieveHandler;
        _wonderState = state;
        Update();
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        CenterButtonVisible = true;
        DignityText = Language.Common.Title;
        GetWonderData();
        CoreBase.Game.KingdomManager.LocationReceived += LocationReceivedHandler;
    }

    /// <summary>
    /// Ignores updates that arrive before Data is set, updates for locations without a user, and
    /// updates for any user other than the owner of the shown location.
    /// </summary>
    private void LocationReceivedHandler(LocationData v)
    {
        if (Data == null)
            return;

        if (v.User == null || Data.WorldLocation.Data.User.Id != v.User.Id)
            return;

        _dignityId = v.DignityId;
        Update();
    }

    /// <summary>
    /// Both handlers are detached so a cleaned block stops reacting to server and kingdom events.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.KingdomManager.LocationReceived -= LocationReceivedHandler;
        CoreBase.Server.Alliance.UpdateWonderState -= WonderStateRecieveHandler;
    }

    /// <summary>
    /// True only for the user's own city while the user leads the alliance that the received wonder
    /// state belongs to; it stays false until the wonder state arrives.
    /// </summary>
    protected bool HasDignityMechanics
    {
        get
        {
            return Data.WorldLocation.Data.Type == LocationType.City &&
                   Data.WorldLocation.IsMyLocation &&
                   CoreBase.Game.User.Alliance != null &&
                   _wonderState != null &&
                   CoreBase.Game.User.Alliance.Id == _wonderState.AllianceId &&
                   (CoreBase.Game.User.Alliance.Leader.Id == CoreBase.Game.User.Id);
        }
    }
}
