/*
 * Tab control that puts each tab's content into a TabsListBox and keeps the list and the tab
 * selection in step. The list box's scroll-drag and press events are passed on through this
 * control's own events. Its item selection goes through SetSelectedIndex, which sets the tab
 * index, fires the change and then selects the list item. Handlers are attached in CreateControls
 * and detached in Clean.
 */
using Data;
using System;

public class ScrollableTabControl : TabControl
{
    public event Parameter2Handler<float, float> ScrollDragged;
    public event ParameterHandler<bool> Pressed;

    public ScrollableTabControl(string buttonPrefabName = null, string tabsPrefabName = null, string prefabName = null)
        : base(buttonPrefabName, tabsPrefabName, prefabName)
    {
    }

    public override void Clean()
    {
        base.Clean();
        _listBox.ItemSelected -= ItemSelected;
        _listBox.ScrollDragged -= ScrollDragHandler;
        _listBox.Pressed -= PressHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // This hook is empty here. It runs before the list box is added, so a subclass border is
        // added as a child ahead of the list.
        CreateTobBorderControl();

        _listBox = new TabsListBox();
        _listBox.ItemSelected += ItemSelected;
        _listBox.ScrollDragged += ScrollDragHandler;
        _listBox.Pressed += PressHandler;
        AddChild(_listBox);
    }

    protected virtual void CreateTobBorderControl()
    {
    }

    void ScrollDragHandler(float deltaX, float deltaY)
    {
        if (ScrollDragged != null)
            ScrollDragged(deltaX, deltaY);
    }

    void PressHandler(bool pressed)
    {
        if(Pressed != null)
            Pressed(pressed);
    }

    void ItemSelected(int i)
    {
        SetSelectedIndex(i);
    }

    protected TabsListBox _listBox;

    public void SetEnabled(bool enabled)
    {
        _listBox.SetEnabled(enabled);
    }

    public virtual TabButton AddAllianceTab(DynamicControl tab, string spriteIcon, string tabPrefab = null)
    {
        return AddTab(tab, spriteIcon, tabPrefab);
    }

    public override TabButton AddTab(DynamicControl tab, string spriteIcon, string tabPrefab = null)
    {
        // The tab strip must already exist, or the method logs an error and returns null without
        // storing the tab.
        if (_tabsControl == null)
        {
            CoreBase.LogError("Before adding tab add TabControl to parent");
            return null;
        }
        // The tab goes into _tabs and into the list box in the same order, so a list index matches
        // the tab index.
        _tabs.Add(tab);
        
        _listBox.AddChild(tab);
        
        return _tabsControl.AddTab(tabPrefab, spriteIcon);
    }

    public override void SetSelectedIndex(int index, bool fast = false)
    {
        // Indexes out of range are ignored. For example, with three tabs, index 3 returns without
        // any change.
        if(index < 0 || index >= _tabs.Count)
            return;

        // Setting the index and firing the change are wrapped in LockUpdate(true) and
        // LockUpdate(false). The list box selection happens only after unlocking.
        LockUpdate(true);
        SelectedIndex = index;
        FireChanged();
        LockUpdate(false);
        _listBox.SelectItem(index);
    }
}
