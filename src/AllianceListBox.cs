/*
 * Wraps a prefab-based list box as a DynamicControl. CreateControls finds the AllianceUIListBox
 * component inside the loaded instance, subscribes to its ItemSelected and re-raises it as this
 * control's own event. Children added through either AddChild path are first added by the base and
 * then handed to the component for placement. SelectItem and LockDispatch are forwarded to the
 * component when it exists.
 */
using UnityEngine;

public class AllianceListBox : DynamicControl, IAllianceListBox
{
    private AllianceUIListBox _listBox;

    public event ParameterHandler<int> ItemSelected;

    public AllianceListBox()
        : base("AlliancePanel/AllianceListBox")
    {
    }

    /// <summary>
    /// Interface version of AddChild with no position. It returns null without adding anything when
    /// the list component was not found.
    /// </summary>
    DynamicControl IAllianceListBox.AddChild(DynamicControl child)
    {
        if (!_listBox)
            return null;

        child = base.AddChild(child);
        // A child without a UIWidget means it was added before this list box was attached to its
        // parent. The warning is logged, but the child is still passed on to the list component.
        if (!child.UIWidget)
        {
            CoreBase.LogWarning("Add ListBox to parent, and after add childs to it");
        }

        _listBox.AddItem(child);

        return child;
    }

    public override Transform ContentTransform
    {
        // The list component's transform serves as the content transform, or null when the
        // component is missing.
        get { return _listBox ? _listBox.transform : null; }
    }

    public override void Clean()
    {
        base.Clean();
        // Undoes the subscription made in CreateControls.
        _listBox.ItemSelected -= ItemSelectedHandler;
    }

    public override DynamicControl AddChild(DynamicControl control, int beforePosition = -1)
    {
        if (!_listBox)
            return null;

        var res = base.AddChild(control, beforePosition);

        if (!res.UIWidget)
        {
            CoreBase.LogWarning("Add ListBox to parent, and after add childs to it");
        }

        _listBox.AddItem(res);

        return res;
    }

    public void SelectItem(int i)
    {
        if (_listBox == null)
        {
            return;
        }

        _listBox.SelectItem(i);
    }

    public void LockDispatch(bool value)
    {
        if (_listBox == null)
        {
            return;
        }

        _listBox.LockDispatch(value);
    }

    protected override void CreateControls()
    {
        IsFlexibleWidth = IsFlexibleHeight = true;
        _layoutType = LayoutType.Horizontal;
        // Must run before the subscription below and before any AddChild call, because every other
        // member relies on _listBox.
        _listBox = Instance.GetComponentInChildren<AllianceUIListBox>();

        if (!_listBox)
            CoreBase.LogError("Failed to find AllianceUIListBox component");

        _listBox.ItemSelected += ItemSelectedHandler;
        base.CreateControls();
    }

    protected override void PostUpdateLayout()
    {
        base.PostUpdateLayout();

        _listBox.OnScroll(0f);
    }

    private void ItemSelectedHandler(int id)
    {
        if (ItemSelected != null)
        {
            ItemSelected(id);
        }
    }
}
