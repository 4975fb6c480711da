/*
 * Shows a wonder location and rebuilds itself when that location or the alliance changes, and it
 * also holds a caption control for going to coordinates. Initialize lays out the caption, the
 * background, the status controls and either an info control or an enemy-user button block. It
 * then subscribes to the panel data's WorldLocationChanged and the alliance manager's
 * AllianceChanged. ResetInfo detaches those handlers, clears the children and runs Initialize
 * again inside LockUpdate, while Clean detaches them when the dialog goes away.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class WorldWonderLocationDialog : CompactDialog
{
    private DynamicControl _bg;
    /// <summary>
    /// False only while ResetInfo is rebuilding; AllianceChangedHandler reads it.
    /// </summary>
    private bool _canReset;

    public WorldWonderLocationDialog() : base("EmptyDialogWithShading") { }

    public override void Clean()
    {
        if (Data != null)
        {
            Data.WorldLocationChanged -= WorldLocationChangedHandler;
        }
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
        base.Clean();
    }

    /// <summary>
    /// Initialize calls this only after _bg exists, so overrides can add their own spacing to that
    /// background.
    /// </summary>
    protected virtual void TopSpacing()
    {
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(21)));
    }

    protected virtual void BottomSpacing()
    {
        AddCompactControl(_bg.AddChild(new VBorderSpacingControl(15)));
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        _canReset = true;
        Initialize();
    }

    private void Initialize()
    {
        Data.WorldLocationData data = Data.WorldLocation;

        AddCompactControl(AddChild(new LocationCaptionControl(Language.Locations.Name[10].Value, Data.WorldLocation.IsMyKingdom)));

        _bg = AddChild(new WorldBackgroundControl());

        TopSpacing();

        AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WonderStatusControl>()));

        AddCompactControl(_bg.AddChild(new WonderCaptureStatusControl()));

        // The info control appears for a location with no wonder, or for an alliance member while
        // the wonder is building or being cancelled. Every other case gets the enemy-user button
        // block.
        if (data.Data.WonderState == WonderLocationState.NoWonder || (DataHelper.IsAllianceMember(Data.WorldLocation) && (data.Data.WonderState == WonderLocationState.Building || data.Data.WonderState == WonderLocationState.BuildingCancel)))
        {
            AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WonderInfoControl>()));
        }
        else
        {
            AddCompactControl(_bg.AddChild(IoCSetup.Resolve<WorldEnemyUserButtonBlock>()));
        }

        BottomSpacing();

        Data.WorldLocationChanged += WorldLocationChangedHandler;
        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;
    }

    private void ResetInfo()
    {
        _canReset = false;
        // Detaching first matters because Initialize subscribes again, and without it each rebuild
        // would add another copy of both handlers.
        if (Data != null) { Data.WorldLocationChanged -= WorldLocationChangedHandler; }
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;

        LockUpdate(true);
        CleanChilds();
        ClearCompactList();
        Initialize();
        LockUpdate(false);

        _canReset = true;
    }

    private void AllianceChangedHandler(UpdateTypes type)
    {
        // Update notifications always rebuild, and other types are skipped while _canReset is
        // true.
        if (type != UpdateTypes.Update && _canReset)
        {
            return;
        }
        ResetInfo();
    }

    private void WorldLocationChangedHandler(Data.WorldLocationData prev, Data.WorldLocationData next)
    {
        // Assigning below raises WorldLocationChanged again with the same next, and this check
        // ends that second call before another rebuild.
        if (Data.WorldLocation == next) { return; }
        Data.WorldLocation = next;
        ResetInfo();
    }
}


public class GoToPositionCaptionControl : DialogCaptionControl
{
    private readonly EZData.Property<bool> _privateBookmarkProperty = new EZData.Property<bool>();

    public GoToPositionCaptionControl() : base(null, "LocationCaption")
    {
    }

    public EZData.Property<bool> BookmarkProperty { get { return _privateBookmarkProperty; } }

    public bool Bookmark { get { return BookmarkProperty.GetValue(); } set { BookmarkProperty.SetValue(value); } }

    /// <summary>
    /// Only flips the bound value, and UpdateControls sets it back to false.
    /// </summary>
    public void BookmarkClick()
    {
        Bookmark = !Bookmark;
    }

    protected override void UpdateControls()
    {
        Text = Language.Bookmarks_Dialog.GoToCoordinates;
        Bookmark = false;

        base.UpdateControls();
    }
}
