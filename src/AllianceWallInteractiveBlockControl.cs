/*
 * Action bar for an alliance wall, with buttons to write a message, check all, cancel the
 * selection and remove the checked messages. Clicks are passed to the owner through the four
 * events. The owner keeps CheckedCount up to date and calls UpdateState. BlockState is set to 1 by
 * CreateControls, CancelButtonClick and ResetSelection, and to 2 by UpdateState. CreateControls
 * also decides CanWriteMessage by comparing the user's kingdom with the alliance leader's.
 */
using EZData;

public class AllianceWallInteractiveBlockControl : DynamicControl
{
    private readonly Data.AllianceData _allianceData;

    /// <summary>
    /// Only the values 1 and 2 are set within this class.
    /// </summary>
    readonly Property<int> _privateBlockStateProperty = new Property<int>();
    readonly Property<string> _privateWriteMessageButtonTitleProperty = new Property<string>();
    /// <summary>
    /// Maintained by the owner. ResetSelection sets it to zero, and RemoveButtonClick does nothing
    /// while it is zero.
    /// </summary>
    readonly Property<int> _privateCheckedCountProperty = new Property<int>();
    readonly Property<bool> _privateIsAllCheckedProperty = new Property<bool>();
    readonly Property<string> _privateRemoveButtonTextProperty = new Property<string>();
    readonly Property<string> _privateCancelButtonTextProperty = new Property<string>();
    readonly Property<bool> _privateRemoveButtonIsEnableProperty = new Property<bool>();
    readonly Property<bool> _privateCanWriteMessageProperty = new Property<bool>();

    /// <summary>
    /// Each event is raised with no arguments and only when it has subscribers.
    /// </summary>
    public event EmptyHandler WriteMessage;
    public event EmptyHandler Remove;
    public event EmptyHandler Uncheck;
    public event EmptyHandler CheckAll;

    public Property<int> BlockStateProperty
    {
        get { return _privateBlockStateProperty; }
    }

    public int BlockState
    {
        get { return BlockStateProperty.GetValue(); }
        set { BlockStateProperty.SetValue(value); }
    }

    public Property<string> WriteMessageButtonTitleProperty
    {
        get { return _privateWriteMessageButtonTitleProperty; }
    }

    public string WriteMessageButtonTitle
    {
        get { return WriteMessageButtonTitleProperty.GetValue(); }
        set { WriteMessageButtonTitleProperty.SetValue(value); }
    }

    public Property<int> CheckedCountProperty
    {
        get { return _privateCheckedCountProperty; }
    }

    public int CheckedCount
    {
        get { return CheckedCountProperty.GetValue(); }
        set { CheckedCountProperty.SetValue(value); }
    }

    public Property<bool> IsAllCheckedProperty
    {
        get { return _privateIsAllCheckedProperty; }
    }

    public bool IsAllChecked
    {
        get { return IsAllCheckedProperty.GetValue(); }
        set { IsAllCheckedProperty.SetValue(value); }
    }

    public Property<string> RemoveButtonTextProperty
    {
        get { return _privateRemoveButtonTextProperty; }
    }

    public string RemoveButtonText
    {
        get { return RemoveButtonTextProperty.GetValue(); }
        set { RemoveButtonTextProperty.SetValue(value); }
    }

    public Property<string> CancelButtonTextProperty
    {
        get { return _privateCancelButtonTextProperty; }
    }

    public string CancelButtonText
    {
        get { return CancelButtonTextProperty.GetValue(); }
        set { CancelButtonTextProperty.SetValue(value); }
    }

    public Property<bool> RemoveButtonIsEnableProperty
    {
        get { return _privateRemoveButtonIsEnableProperty; }
    }

    public bool RemoveButtonIsEnable
    {
        get { return RemoveButtonIsEnableProperty.GetValue(); }
        set { RemoveButtonIsEnableProperty.SetValue(value); }
    }

    public Property<bool> CanWriteMessageProperty
    {
        get { return _privateCanWriteMessageProperty; }
    }

    public bool CanWriteMessage
    {
        get { return CanWriteMessageProperty.GetValue(); }
        set { CanWriteMessageProperty.SetValue(value); }
    }

    public AllianceWallInteractiveBlockControl(Data.AllianceData allianceData)
        : base("AlliancePanel/AllianceWallInteractiveBlockControl")
    {
        _allianceData = allianceData;
    }

    public void CheckAllClick()
    {
        if (CheckAll != null)
            CheckAll();
    }

    public void CancelButtonClick()
    {
        if (Uncheck != null)
            Uncheck();
        // Uncheck is raised before the state changes back to 1. CheckedCount and the remove button
        // are not reset here.
        BlockState = 1;
    }

    public void WriteMessageButtonClick()
    {
        if (WriteMessage != null)
            WriteMessage();
    }

    public void RemoveButtonClick()
    {
        if (CheckedCount == 0) return;

        PanelManager.OpenAlertDialog(Language.Message.Attention,
            Language.Message.YouSureYouWantToDeleteSelectedMessages, () =>
            {
                // The dialog is closed first. The selection is then reset, so CheckedCount is
                // already zero when the Remove subscribers run.
                PanelManager.Back();

                ResetSelection();

                if (Remove != null)
                    Remove();
            }, Language.Common.Yes, PanelManager.Back, Language.Common.Noo, false);
    }

    public void UpdateState()
    {
        // The remove button is enabled only while at least one message is checked.
        RemoveButtonIsEnable = CheckedCount > 0;
        BlockState = 2;
    }

    public void ResetSelection()
    {
        CheckedCount = 0;
        // The remove button is re-derived with the same rule as in UpdateState, which always gives
        // false right after the count is zeroed.
        RemoveButtonIsEnable = CheckedCount > 0;
        BlockState = 1;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        WriteMessageButtonTitle = Language.Common.WriteMessage;
        RemoveButtonText = Language.Common.Delete;
        CancelButtonText = Language.Common.Cancel;
        // Only a default. Each branch below overwrites it.
        CanWriteMessage = true;

        // The leader's kingdom is the Z coordinate of the leader's city phantom when there is one,
        // and Location.KingdomId otherwise.
        int kingdomId = _allianceData.Leader.CityPhantom != null
            ? _allianceData.Leader.CityPhantom.Point.Z
            : _allianceData.Leader.Location.KingdomId;

        // When the user's current city has a phantom, writing requires membership in an alliance
        // with a nonzero id and the same phantom Z as the leader's kingdom. Otherwise the city's
        // KingdomId must equal the leader's kingdom. For example, a phantom at Z 5 with a leader
        // in kingdom 5 allows writing, and with a leader in kingdom 6 it does not.
        if (CoreBase.Game.User.CurrentCity.CityPhantom != null)
        {
            if (CoreBase.Game.User.Alliance != null && CoreBase.Game.User.Alliance.Id != 0)
                CanWriteMessage = (CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z == kingdomId);
            else
                CanWriteMessage = false;
        }
        else
            CanWriteMessage = (kingdomId == CoreBase.Game.User.CurrentCity.KingdomId);

        BlockState = 1;
    }
}
