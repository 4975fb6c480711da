/*
 * Builds the marches tab of the command center. It lists own marches and the foreign marches
 * heading to this city, keeps them sorted, and reports to the tab whether any march is active. The
 * constructor subscribes to the march manager's queue, reinforce and foreign-march events, and
 * each one runs UpdateContent. CreateControls builds two description variants, an empty-list
 * message and the scroll, then fills the scroll with rows. UpdateContent sorts the rows, refreshes
 * the tab counter and progress state, and shows the description and message that fit the current
 * counts. Clicking a row opens assault info or march details.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using UnityEngine;

public abstract class CommandCenterMarchesContent : MarchControl, ITabProgressContent
{
    private Scroll _scroll;
    private DynamicControl _messageBlock;
    private CommandCenterTabDescriptionWithCounterControl _descriptionWithCounter;
    private CommandCenterTabDescriptionControl _description;

    #region ITabProgressContent implementation
    /// <summary>
    /// Raised on every StartProgress or StopProgress call, not only when IsProgressActive changes.
    /// </summary>
    public event EmptyHandler ProgressStarted;
    public event EmptyHandler ProgressFinished;

    public bool IsProgressActive { get; private set; }
    public TabButton TabButton { get; set; }

    /// <summary>
    /// Without a tab button nothing happens, including the progress check.
    /// </summary>
    public void UpdateCounter()
    {
        if (TabButton == null) return;
        TabButton.Counter = DataHelper.CountMarches(CoreBase.Game.User.CurrentCityId);
        TabButton.UpdateCounter();

        TryToStartProgress();
    }

    #endregion

    protected abstract void TopSpacing();

    protected abstract void BottomSpacing();

    /// <summary>
    /// Passes no march to the base and sets the progress state before any controls exist.
    /// </summary>
    public CommandCenterMarchesContent()
        : base(null, "EmptyControlWithBackground")
    {
        TryToStartProgress();

        // These subscriptions are not removed anywhere in this class.
        CoreBase.Game.MarchManager.QueueChanged += MarchQueueChangeHandler;
        CoreBase.Game.MarchManager.ReinforceChanged += MarchQueueChangeHandler;
        CoreBase.Game.MarchManager.ForeignMarchChanged += MarchManagerOnForeignMarchChanged;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;

        TopSpacing();

        // Both descriptions are added; MarchCheck shows the counter variant only when units are in
        // march and the plain one otherwise.
        _descriptionWithCounter = IoCSetup.Resolve<CommandCenterTabDescriptionWithCounterControl>(Language.CommandCenter_Dialog.TabMarchesAllowsYouToLookThroughInformationAboutAllActiveMarches, Language.CommandCenter_Dialog.CommonCountUnitsInMarch);
        AddChild(_descriptionWithCounter);

        _description = new CommandCenterTabDescriptionControl(Language.CommandCenter_Dialog.TabMarchesAllowsYouToLookThroughInformationAboutAllActiveMarches);
        AddChild(_description);

        _messageBlock = new HospitalMessageBlock(Language.CommandCenter_Dialog.NoMarches);
        AddChild(_messageBlock);

        AddChild(new SpacingControl(0, 7));

        _scroll = AddChild<Scroll>();
        _scroll.LeftMargin = 1;

        BottomSpacing();

        AddMarchItems();
    }

    #region Protected

    protected void StartProgress()
    {
        IsProgressActive = true;
        if (ProgressStarted != null) ProgressStarted();
    }

    protected void StopProgress()
    {
        IsProgressActive = false;
        if (ProgressFinished != null) ProgressFinished();
    }

        #endregion

    private void TryToStartProgress()
    {
        if (DataHelper.CountMarches(CoreBase.Game.User.CurrentCityId) != 0)
        {
            StartProgress();
        }
        else
        {
            StopProgress();
        }
    }

    #region Events

    /// <summary>
    /// Ignores other cities and calls made before creation. It adds a row for an Add, or for an
    /// Update whose key has no row yet; existing rows refresh themselves.
    /// </summary>
    protected override void MarchChanged(UpdateTypes type, int cityId, string key)
    {
        if (Data == null)
        {
            return;
        }

        if (!IsCreated || cityId != Data.CityId)
        {
            return;
        }

        if ((type == UpdateTypes.Update && !MarchItemExist(key)) || type == UpdateTypes.Add)
        {
            AddMarch(Data.City.March[key]);
        }

        UpdateContent();
    }

    protected override void ForeignMarchChanged(UpdateTypes type, int cityId, string key)
    {
        if (Data == null)
        {
            return;
        }

        if (!IsCreated || cityId != Data.CityId) return;

        if (type == UpdateTypes.Add)
        {
            var foreignMarch = Data.City.ForeignMarch[key];
            // Skips foreign attacks from the user's alliance and foreign marches not coming to
            // this city, the same filter AddMarchItems uses.
            if (!(foreignMarch.Type == MarchType.Attack && DataHelper.IsUserAllianceMarch(foreignMarch))
                && DataHelper.IsForeignMarchComeToMe(foreignMarch))
            {
                AddMarch(foreignMarch);
            }
        }

        UpdateContent();
    }

    /// <summary>
    /// These two handlers ignore their arguments and refresh the whole content.
    /// </summary>
    private void MarchManagerOnForeignMarchChanged(UpdateTypes type, List<string> list)
    {
        UpdateContent();
    }

    private void MarchQueueChangeHandler(UpdateTypes type, int cityId, List<string> list)
    {
        UpdateContent();
    }

    #endregion

    #region Actions

    /// <summary>
    /// Static, so rows keep no reference to this content. An assault whose id is missing from the
    /// current city's assault data opens nothing.
    /// </summary>
    private static void HandleMarchItemClicked(Data.MarchBaseData march)
    {
        if (march.IsAssault)
        {
            var cityData = CoreBase.Game.User.GetCity(CoreBase.Game.User.CurrentCityId);
            AssaultData assaultData;
            if (!cityData.Assault.TryGetValue(march.AssaultId, out assaultData)) return;

            PanelManager.OpenAssaultInfo(assaultData);
        }
        else
        {
            PanelManager.OpenMarchDetails(march);
        }
    }

    #endregion

    #region Scroll

    private void UpdateContent()
    {
        // Sorts first, then the counter (which also updates the progress state), then the message
        // and description visibility.
        SortMarches();
        UpdateCounter();
        MarchCheck();
    }

    private void AddMarchItems()
    {
        // Own marches are added first, then the foreign marches that pass the filter; AddMarch
        // drops non-common ones.
        var cityData = Data.City;

        foreach (KeyValuePair<string, MarchData> pair in cityData.March)
        {
            AddMarch(pair.Value);
        }

        foreach (var pair in cityData.ForeignMarch)
        {
            // Checking foreign alliance march.
            if (pair.Value.Type == MarchType.Attack)
            {
                if (DataHelper.IsUserAllianceMarch(pair.Value))
                {
                    continue;
                }
            }

            if (!DataHelper.IsForeignMarchComeToMe(pair.Value))
            {
                continue;
            }

            AddMarch(pair.Value);
        }

        // After the initial fill, the list starts scrolled to its beginning.
        _scroll.ResetPosition(Vector2.zero);

        UpdateContent();
    }

    private void AddMarch(MarchBaseData data)
    {
        if (!DataHelper.IsCommonMarch(data))
        {
            return;
        }

        var item = IoCSetup.Resolve<CommandCenterMarchItem>(data);

        item.Clicked += HandleMarchItemClicked;

        _scroll.AddChild(item);
    }

    private void SortMarches()
    {
        if (_scroll == null)
        {
            return;
        }

        // Non-row children sort before rows, and EndDelivery rows after all other rows; within a
        // group, less remaining time comes first. Example: remaining times 30 and 90 give -60, so
        // the first row comes first.
        _scroll.SortChilds((a, b) =>
        {
            var itemA = a as CommandCenterMarchItem;
            var itemB = b as CommandCenterMarchItem;

            if (itemA == null && itemB == null) return 0;
            if (itemA == null) return -1;
            if (itemB == null) return 1;

            if (itemA.MarchBase.Direction == MarchDirection.EndDelivery)
			{
				if (itemB.MarchBase.Direction != MarchDirection.EndDelivery)
					return 1;
			}
			else
			{
				if (itemB.MarchBase.Direction == MarchDirection.EndDelivery)
					return -1;
			}

            return (int)(itemA.MarchBase.RemainingTime - itemB.MarchBase.RemainingTime);
        });
    }

    private void MarchCheck()
    {
        // Does nothing until CreateControls has built all three blocks, which covers events that
        // arrive before creation.
        if (_messageBlock == null || _description == null || _descriptionWithCounter == null)
        {
            return;
        }

        if (DataHelper.CountMarches(CoreBase.Game.User.CurrentCityId) > 0)
        {
            StartProgress();
        }
        else
        {
            StopProgress();
        }


        // The empty-list message shows only when the current city has no marches.
        _messageBlock.Visible = DataHelper.CountMarches(CoreBase.Game.User.CurrentCityId) == 0;

        var unitsInMarch = DataHelper.TotalUnitsInMarch();

        _description.Visible = unitsInMarch == 0;
        _descriptionWithCounter.Visible = unitsInMarch > 0;

        // The unit count is formatted with "," as the separator before it goes to the counter
        // description.
        if (_descriptionWithCounter.Visible)
            _descriptionWithCounter.UnitsCount = Helper.FormatNumberWithSeparator(unitsInMarch, 0, ",", false);
    }

    /// <summary>
    /// Scans the scroll's children in order, skipping non-rows and rows without a march, and
    /// returns true on the first key match.
    /// </summary>
    private bool MarchItemExist(string key)
    {
        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            var item = _scroll.GetChild(i) as MarchInfoBase;
            if (item == null) continue;
            if (item.March == null) continue;
            if (item.March.Key == key)
            {
                return true;
            }
        }

        return false;
    }

    #endregion
}
