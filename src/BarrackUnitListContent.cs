/*
 * Abstract barrack tab that lists one item per dictionary unit inside a scroll and shows a no-food
 * message above the list. CheckResources sets the message's visibility at creation. It runs again
 * when units or the city change for the current city, and when the user changes. The scroll
 * disables off-screen items, and their content is toggled through SetContentVisible as they enter
 * or leave view. Clean removes the three game subscriptions made in CreateControls.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public abstract class BarrackUnitListContent : DynamicControl
{
    public BarrackUnitListContent() : base("EmptyControlWithBackground")
    {
    }

    protected Scroll _scroll;
    private BarrackNoFoodMessageBlock _noFood;

    protected abstract void AddTopBorder();
    protected abstract void AddBottomBorder();

    #region Control implementation

    protected override void CreateControls()
    {
        IsFlexibleHeight = IsFlexibleWidth = true;
        base.CreateControls();

        _scroll = new Scroll();
        // With DisableInvisibleItems on, the scroll raises ItemVisibleChanged, which
        // ItemVisibleChangedHandler forwards to each list item.
        _scroll.DisableInvisibleItems = true;
        _scroll.ItemVisibleChanged += ItemVisibleChangedHandler;

        AddTopBorder();
        AddChild(_noFood = new BarrackNoFoodMessageBlock());
        AddChild(_scroll);
        AddBottomBorder();

        // FillPanel is virtual, so subclasses can change which items fill the scroll.
        FillPanel();

        CoreBase.Game.UnitsManager.Changed += UnitChangeHandler;
        CoreBase.Game.CityManager.CityChanged += CityChangedHandler;
        CoreBase.Game.UserManager.UserChanged += UserChangedHandler;

        CheckResources();
    }
    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.UnitsManager.Changed -= UnitChangeHandler;
        CoreBase.Game.CityManager.CityChanged -= CityChangedHandler;
        CoreBase.Game.UserManager.UserChanged -= UserChangedHandler;
    }

    #endregion

    #region Scroll methods

    protected virtual void FillPanel()
    {
        foreach (var kvp in CoreBase.Game.Dictionary.Units)
        {
            _scroll.AddChild(IoCSetup.Resolve<BarrackUnitListItem>(kvp.Value));
        }
    }

    #endregion

    #region Internal callbacks

    /// <summary>
    /// Отслеживает любые изменения с войсками
    /// </summary>
    private void UnitChangeHandler(UpdateTypes types, int cityId, List<UnitId> list)
    {
        // Events for other cities are ignored, because the tab reflects only the current city.
        if (CoreBase.Game.User.CurrentCityId != cityId)
        {
            return;
        }

        CheckResources();
    }

    private void CityChangedHandler(int cityId)
    {
        if (CoreBase.Game.User.CurrentCityId != cityId)
        {
            return;
        }

        CheckResources();
    }

    private void UserChangedHandler()
    {
        CheckResources();
    }

    private void CheckResources()
    {
        // The message shows when DataHelper.CheckUnitResourceGain(0) returns false.
        _noFood.Visible = !DataHelper.CheckUnitResourceGain(0);
    }

    private void ItemVisibleChangedHandler(DynamicControl control, bool visible)
    {
        // Children that are not BarrackUnitListItem are ignored.
        var item = control as BarrackUnitListItem;
        if (item == null)
        {
            return;
        }
        item.SetContentVisible(visible);
    }

    #endregion
}
