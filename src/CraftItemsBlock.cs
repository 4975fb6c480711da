/*
 * Shows a scrollable list of craftable armor items for one protection type and armor category,
 * with a craft progress block at the top while a queued craft exists. CreateControls builds the
 * scroll and subscribes to CraftManager's CraftChanged and MaterialChanged events. It then replays
 * the current craft queue and restores the scroll position saved under the protection type name;
 * Clean saves that position and unsubscribes. Item contents are created and removed as the scroll
 * reports each item becoming visible or hidden.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class CraftItemsBlock : BaseBlock
{
    #region Variables

    public readonly ProtectionType ProtectionType;
    public readonly ArmorCategory ArmorCategory;

    private Scroll _scroll;
    private readonly List<CraftArmorItem> _items = new List<CraftArmorItem>();
    private CraftData _craftData;
    private CraftArmorProgressBlock _armorProgress;
    /// <summary>
    /// Zero-sized empty control added to the scroll right after the optional top scroll spacing.
    /// </summary>
    private DynamicControl _progressContainer;

    private Assets.Scripts.NGUIScripts.Dynamic.Controls.Common.Hint.Craft.CraftHintControl _hint;

    #endregion

    #region Constructors

    public CraftItemsBlock(ProtectionType type, ArmorCategory category)
        : base("EmptyControl")
    {
        ProtectionType = type;
        ArmorCategory  = category;
    }

    #endregion

    #region Properties

    public override Point PreferableSize
    {
        get
        {
            return new Point(768, 0);
        }
    }

    #endregion

    #region Base methods

    /// <summary>
    /// The save key depends only on ProtectionType, so blocks for Armor and Weapon of the same
    /// protection type share one saved position. Unsubscribing stops CraftManager from calling into
    /// a cleaned block. _hint is created in CreateControls, so Clean expects CreateControls to have
    /// run.
    /// </summary>
    public override void Clean()
    {
        if (_scroll != null)
        {
            _scroll.SavePosition(ProtectionType.ToString());
        }
        _scroll = null;
        base.Clean();
        CoreBase.Game.CraftManager.CraftChanged -= CraftManagerOnCraftChanged;
        CoreBase.Game.CraftManager.MaterialChanged -= CraftManagerOnMaterialChanged;
        _hint.Clean();
    }

    #endregion

    #region Methods    

    protected virtual void AddTopSpacing()
    {
        AddChild(new VBorderSpacingControl(11));
    }

    protected virtual void AddBottomSpacing()
    {
        AddChild(new VBorderSpacingControl(11));
    }

    /// <summary>
    /// Empty by default; it is called after the scroll is added to this block and before the
    /// progress container is added to the scroll.
    /// </summary>
    protected virtual void AddTopScrollSpacing(Scroll scroll)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _scroll = new Scroll();        

        _progressContainer = new DynamicControl(null);
        _progressContainer.SetRect(0, 0);
        _progressContainer.Update();

        AddTopSpacing();
        AddChild(_scroll);
        _scroll.DisableInvisibleItems = true;
        AddTopScrollSpacing(_scroll);
        _scroll.AddChild(_progressContainer);
        AddBottomSpacing();

        CoreBase.Game.CraftManager.CraftChanged += CraftManagerOnCraftChanged;
        CoreBase.Game.CraftManager.MaterialChanged += CraftManagerOnMaterialChanged;

        _scroll.Update();

        // The hint must exist before CheckCraft, because FillItems hands _hint to every item it
        // creates.
        _hint = new Assets.Scripts.NGUIScripts.Dynamic.Controls.Common.Hint.Craft.CraftHintControl(Instance, 50);
        CheckCraft();

        // The visibility handler is attached after the items are filled, and the saved position is
        // restored last, once the content is in place.
        _scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
        _scroll.RestorePosition(ProtectionType.ToString());
        Update();
    }

    /// <summary>
    /// Refreshes items whenever visibility flips; the handler returns at once if the block is now
    /// hidden.
    /// </summary>
    protected override void VisibleChanged()
    {
        base.VisibleChanged();
        CraftManagerOnMaterialChanged();
    }

    /// <summary>
    /// Runs on material changes and visibility changes. Each item re-evaluates itself, then the
    /// scroll re-lays out. Hidden blocks skip all of this, and _scroll is null after Clean.
    /// </summary>
    private void CraftManagerOnMaterialChanged()
    {
        if (!Visible)
            return;
        for (var i = 0; i < _items.Count; i++)
        {
            _items[i].UpdateItem();
        }
        if (_scroll == null)
            return;
        _scroll.Update();
        _scroll.UpdatePosition();
    }

    /// <summary>
    /// Replays every queued craft as an Add. Each Add clears and refills the list, so after the
    /// loop _craftData and _armorProgress hold only the last queued craft. Queue entries are not
    /// filtered by ProtectionType here. With an empty queue, FillItems runs once here instead.
    /// </summary>
    private void CheckCraft()
    {
        foreach (var item in CoreBase.Game.User.CraftQueue)
        {
            CraftManagerOnCraftChanged(UpdateTypes.Add, item.Key);
        }
        if (_items.Count == 0)
            FillItems();
    }

    /// <summary>
    /// Add rebuilds the whole list, then inserts a progress block for the queue entry keyed by data
    /// at index 0, above the items. Remove ignores the key and removes whichever progress block is
    /// currently shown; it does nothing if none is.
    /// </summary>
    private void CraftManagerOnCraftChanged(UpdateTypes type, string data)
    {
        switch (type)
        {
            case UpdateTypes.Add:
                ClearScroll();
                FillItems();
                _craftData = CoreBase.Game.User.CraftQueue[data];
                _armorProgress = new CraftArmorProgressBlock(_craftData);
                _scroll.AddChild(_armorProgress, 0);
                _scroll.UpdatePosition();
                _scroll.Update();
                break;
            case UpdateTypes.Remove:
                if (_armorProgress != null)
                {
                    _scroll.RemoveChild(_armorProgress);
                    _armorProgress.Clean();
                    _armorProgress = null;
                    _scroll.Update();
                    _scroll.UpdatePosition();
                }
                break;
        }
    }

    /// <summary>
    /// _items is cleared along with the scroll children so that the next FillItems does not append
    /// duplicates.
    /// </summary>
    private void ClearScroll()
    {
        _scroll.CleanChilds();
        _items.Clear();
    }

    /// <summary>
    /// Items craftable now (all materials enabled and level at most the hero's level) come first,
    /// highest level first, followed by the rest in ascending level. For example, craftable levels
    /// 3, 7, 5 and locked levels 9, 4 give the order 7, 5, 3, 4, 9.
    /// </summary>
    private void FillItems()
    {
        var flipFalse = new List<CraftArmorItem>();
        var flipTrue = new List<CraftArmorItem>();

        var cityHeroLevel = CoreBase.Game.User.CurrentCity.Hero.Level;

        foreach (var item in CoreBase.Game.Dictionary.Armors)
        {
            if (item.Value.ProtectionType != ProtectionType || item.Value.Category != ArmorCategory)
                continue;
            // Each item is resolved through IoCSetup with the armor entry and the shared hint as
            // constructor arguments.
            var craftItem = IoCSetup.Resolve<CraftArmorItem>(new object[] { item.Value, _hint });
            if (craftItem.AllMaterialsEnabled && craftItem.Level <= cityHeroLevel)
            {
                flipFalse.Add(craftItem);
            }
            else
            {
                flipTrue.Add(craftItem);
            }
            _items.Add(craftItem);
        }
        // Both lists are sorted ascending by level; the craftable list is then added back to
        // front.
        flipFalse.Sort(delegate(CraftArmorItem it1, CraftArmorItem it2) { return it1.Level - it2.Level; });
        flipTrue.Sort(delegate(CraftArmorItem it1, CraftArmorItem it2) { return it1.Level - it2.Level; });
        for (var i = flipFalse.Count - 1; i >= 0; i--)
        {
            _scroll.AddChild(flipFalse[i]);
        }
        for (var i = 0; i < flipTrue.Count; i++)
        {
            _scroll.AddChild(flipTrue[i]);
        }
        _scroll.Update();
    }

    /// <summary>
    /// Non-armor children, such as the progress block and the container, are ignored. On show, the
    /// GameObject is activated before Create; on hide, Remove runs before it is deactivated.
    /// </summary>
    private void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
    {
        var armorItem = control as CraftArmorItem;
        if (armorItem == null)
            return;
        if (isVisible)
        {             
            armorItem.Instance.SetActive(true);
            armorItem.Create();
        }
        else
        {            
            armorItem.Remove();
            armorItem.Instance.SetActive(false);
        }
    }

    #endregion
}
