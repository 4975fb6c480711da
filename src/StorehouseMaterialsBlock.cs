/*
 * Builds the scrolling list of stored materials, one row per material and quality class, or a
 * notice when the user has none. Server material changes and craft changes both tear down and
 * rebuild the whole list at once. The scroll position is saved under "materials" each time the
 * list is cleared and restored after each fill, so a rebuild keeps the player's place. Rows switch
 * their content on and off as their visibility in the scroll changes.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class StorehouseMaterialsBlock : VerticalDynamicContent
{
    /// <summary>
    /// Null while the notice is shown, and between clearing and filling.
    /// </summary>
    protected Scroll _scroll;
    private DynamicControl _warning;

    public StorehouseMaterialsBlock(ProtectionType type)
        : base("EmptyControl", 768)
    {
        _layoutType = LayoutType.Vertical;
    }

    /// <summary>
    /// Saves the position before base cleanup removes the scroll; the unsubscriptions match the
    /// subscriptions in CreateControls.
    /// </summary>
    public override void Clean()
    {
        if (_scroll != null)
            _scroll.SavePosition("materials");
        _scroll = null;

        base.Clean();

        CoreBase.Game.CraftManager.CraftChanged -= CraftChangedHandler;
        CoreBase.Server.Craft.MaterialChanged -= MaterialChangeHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        CoreBase.Server.Craft.MaterialChanged += MaterialChangeHandler;
        CoreBase.Game.CraftManager.CraftChanged += CraftChangedHandler;

        ResetItems();
    }

    private void MaterialChangeHandler(UpdateTypes type, Data.MaterialEventData v)
    {
        ResetItems();
    }

    protected void CraftUpdated()
    {
        ResetItems();
    }

    private void ResetItems()
    {
        ClearItems();
        FillItems();
    }

    private void FillItems()
    {
        if (CoreBase.Game.User.Materials.Count == 0)
        {
            // The notice is kept in _warning so that ClearItems can clean it on the next rebuild.
            if (_warning == null)
                _warning = new NoItemBlock("BuildingsPanel/Blacksmith/NoMaterialsWarning");
            AddChild(_warning);
            return;
        }

        _scroll = new Scroll();
        // DisableInvisibleItems together with this handler lets rows switch their content off
        // while out of view.
        _scroll.DisableInvisibleItems = true;
        _scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
        AddChild(new VBorderSpacingControl(7));

        AddChild(_scroll);
        foreach (var userMaterial in CoreBase.Game.User.Materials)
        {
            DictionaryInfo.Material material;

            // Materials missing from the dictionary are skipped and get no row.
            if (!CoreBase.Game.Dictionary.Materials.TryGetValue(userMaterial.Value.MaterialId, out material))
                continue;

            // Each class entry maps a class to its count, giving one row per class held.
            foreach (var classCount in userMaterial.Value.Classes)
            {
                _scroll.AddChild(IoCSetup.Resolve<StorehouseMaterialItem>(material, userMaterial.Value, classCount.Value, classCount.Key));
                AddBetweenItemsSpacing();
            }
        }
        AddBottomSpacing();

        // The position is restored only after all rows and spacers are added.
        _scroll.RestorePosition("materials");
        _scroll.Update();

        Update();
    }

    protected virtual void AddBetweenItemsSpacing()
    {
        _scroll.AddChild(new VBorderSpacingControl(7));
    }

    protected virtual void AddBottomSpacing()
    {
        AddChild(new VBorderSpacingControl(11));
    }

    /// <summary>
    /// Saves the position before cleaning the scroll, then removes the remaining children, such as
    /// spacers.
    /// </summary>
    private void ClearItems()
    {
        if (_warning != null)
            _warning.Clean();
        _warning = null;
        if (_scroll != null)
        {
            _scroll.SavePosition("materials");
            _scroll.Clean();
            _scroll = null;
        }
        CleanChilds();
    }

    private void ItemVisibleChangedHandler(DynamicControl control, bool visible)
    {
        var item = control as StorehouseMaterialItem;
        if (item == null)
            return;

        item.SetContentVisible(visible);
    }

    private void CraftChangedHandler(UpdateTypes type, string v)
    {
        CraftUpdated();
    }
}
