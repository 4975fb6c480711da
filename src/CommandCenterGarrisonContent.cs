/*
 * Lists the current city's forces sent as reinforcements: building the controls lays out the
 * description, an empty-list message and a scroll between the subclass's spacing hooks, fills the
 * scroll, then subscribes to reinforcement changes until Clean. Each refill rebuilds every row,
 * sums the units into the description and updates the tab's progress state and counter badge. The
 * counter and the progress events use the garrison count from DataHelper for the user's current
 * city, while the rows come from the panel's city data.
 */
using System.Collections.Generic;
using Data;

/// <summary>
/// The Command Center's Garrisons tab: the city's forces sent as reinforcements to other players
/// (CityData.ReinforceMarch), each with its send-back button, and the count of units they hold.
/// The list follows MarchManager.ReinforceChanged.
/// </summary>
public abstract class CommandCenterGarrisonContent : DynamicControl, ITabProgressContent
{
    private Scroll _scroll;
    private DynamicControl _messageBlock;
    private CommandCenterTabDescriptionWithCounterControl _description;

    public event EmptyHandler ProgressStarted;
    public event EmptyHandler ProgressFinished;

    /// <summary>
    /// True while the current city has any garrison, as set by the last UpdateCounter.
    /// </summary>
    public bool IsProgressActive { get; private set; }
    public TabButton TabButton { get; set; }

    /// <summary>
    /// Subclasses add their spacing here: PreSpacing goes above the description, PostSpacing below
    /// the scroll.
    /// </summary>
    protected abstract void PreSpacing();

    protected abstract void PostSpacing();

    protected CommandCenterGarrisonContent()
        : base("EmptyControlWithBackground")
    {
        IsFlexibleWidth = IsFlexibleHeight = true;
    }

    public void UpdateCounter()
    {
        int count = DataHelper.CountGarissons(CoreBase.Game.User.CurrentCityId);
        IsProgressActive = count != 0;
        // One of the two events fires on every call, not only when the state changes.
        if (IsProgressActive) { if (ProgressStarted != null) ProgressStarted(); }
        else if (ProgressFinished != null) ProgressFinished();

        // The tab button may not be attached yet; the progress state is still updated.
        if (TabButton == null) return;
        TabButton.Counter = count;
        TabButton.UpdateCounter();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        PreSpacing();
        // The description is resolved through the container with its text and the counter's
        // caption; UnitsCount is filled in later by FillGarrisons.
        _description = IoCSetup.Resolve<CommandCenterTabDescriptionWithCounterControl>(
            Language.CommandCenter_Dialog.GarrisonsIsForcesEngagedInResourceProductionInLocationsOrSentInReinforcementToOtherPlayers,
            Language.CommandCenter_Dialog.CommonCountUnitsInGarrison);
        AddChild(_description);
        _messageBlock = AddChild(new HospitalMessageBlock(Language.CommandCenter_Dialog.NoGarrisons));
        AddChild(new SpacingControl(0, 7));
        _scroll = AddChild<Scroll>();
        PostSpacing();

        // The list is filled once before subscribing; later changes refill it through the handler.
        FillGarrisons();
        CoreBase.Game.MarchManager.ReinforceChanged += ReinforceChangedHandler;
    }

    public override void Clean()
    {
        // Unsubscribing from the long-lived manager first keeps it from calling into a cleaned
        // control.
        CoreBase.Game.MarchManager.ReinforceChanged -= ReinforceChangedHandler;
        base.Clean();
    }

    private void FillGarrisons()
    {
        // Every refill rebuilds the scroll from scratch, one info block followed by a send-back
        // button per reinforcement.
        _scroll.CleanChilds();
        int units = 0;
        foreach (KeyValuePair<string, ReinforceData> pair in Data.City.ReinforceMarch)
        {
            ReinforceData reinforce = pair.Value;
            units += reinforce.UnitCount;
            _scroll.AddChild(new ReinforceInfoBlock(reinforce));
            var sendBack = _scroll.AddChild(new ReinforceSendBackButton()) as ReinforceSendBackButton;
            // Reinforce is declared inside the loop, so each button's closure returns its own
            // reinforcement.
            sendBack.Clicked += () => MarchManager.ReturnReinforce(reinforce.CityId, reinforce.Key);
        }

        _messageBlock.Visible = Data.City.ReinforceMarch.Count == 0;
        // Whole units grouped with commas, e.g. 12500 gives "12,500".
        _description.UnitsCount = Helper.FormatNumberWithSeparator(units, 0, ",", false);
        UpdateCounter();
        // Relays out the control after the rows and the message visibility change.
        Update();
    }

    private void ReinforceChangedHandler(UpdateTypes type, int cityId, List<string> keys)
    {
        // Changes for other cities, and events arriving before creation or after cleanup, are
        // ignored.
        if (IsCreated && Data != null && cityId == Data.CityId)
            FillGarrisons();
    }
}
