/// <summary>
/// Wraps the TabsUIListBox component found under its instance. Children added here are handed to
/// that component, which positions and scrolls them, and its ItemSelected, Pressed and Dragged
/// events are re-raised as ItemSelected, Pressed and ScrollDragged. The component is looked up and
/// subscribed in CreateControls and unsubscribed in Clean, so children can be added only after
/// creation.
/// </summary>
public class TabsListBox : DynamicControl
{
    #region Вложенные типы

    #region Делегаты

    public event ParameterHandler<int> ItemSelected;
    public event ParameterHandler<bool> Pressed;
    public event Parameter2Handler<float, float> ScrollDragged;

    #endregion Делегаты

    #endregion Вложенные типы

    #region Переменные

    private TabsUIListBox _listBox;

    #endregion Переменные

    #region Конструкторы

    public TabsListBox()
        : this("TabsListBox") { }
    public TabsListBox(string prefabName)
        : base(prefabName) { }

    #endregion Конструкторы

    #region Свойства

    public override UnityEngine.Transform ContentTransform
    {
        // Unity's object truth test gives null here until the component is found, or after it is
        // destroyed.
        get { return _listBox ? _listBox.transform : null; }
    }

    #endregion Свойства

    #region Методы

    public override void Clean()
    {
        base.Clean();
        _listBox.ItemSelected -= ItemSelectedHandler;
        _listBox.Dragged -= ScrollDragHandler;
        _listBox.Pressed -= PressHandler;
    }

    public override DynamicControl AddChild(DynamicControl control, int beforePosition = -1)
    {
        // Before CreateControls there is no list box; the control is not added and the caller gets
        // null.
        if (!_listBox)
        {
            return null;
        }

        var child = base.AddChild(control, beforePosition);
        if (!child.UIWidget)
        {
            // Only warns; the widget is still passed to the list box.
            CoreBase.LogWarning("Add ListBox to parent, and after add childs to it");
        }

        _listBox.AddItem(child.UIWidget, beforePosition);
        return child;
    }

    public void SelectItem(int i)
    {
        if (_listBox == null)
        {
            return;
        }

        _listBox.SelectItem(i);
    }

    public void SetEnabled(bool enabled)
    {
        // Turns off drag scrolling in the list box; drag events are still forwarded.
        _listBox.SetEnabled(enabled);
    }

    protected override void CreateControls()
    {
        IsFlexibleWidth = IsFlexibleHeight = true;
        // Layout is None because TabsUIListBox.Rebuild sets the item positions.
        _layoutType = LayoutType.None;

        _listBox = Instance.GetComponentInChildren<TabsUIListBox>();
        if (!_listBox)
        {
            CoreBase.LogError("Failed to find TabsUIListBox component");
        }
        _listBox.ItemSelected += ItemSelectedHandler;
        _listBox.Dragged += ScrollDragHandler;
        _listBox.Pressed += PressHandler;
        base.CreateControls();
    }

    private void ScrollDragHandler(float deltaX, float deltaY)
    {
        if (ScrollDragged != null)
        {
            ScrollDragged(deltaX, deltaY);
        }
    }

    private void PressHandler(bool pressed)
    {
        if (Pressed != null)
        {
            Pressed(pressed);
        }
    }

    protected override void PostUpdateLayout()
    {
        base.PostUpdateLayout();
        _listBox.OnScroll(0);
    }

    private void ItemSelectedHandler(int id)
    {
        if (ItemSelected != null)
        {
            ItemSelected(id);
        }
    }

    #endregion Методы
}
