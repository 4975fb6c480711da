/// <summary>
/// Horizontal or vertical strip of TabButton children that tracks which child index is selected.
/// Every button added through AddTab has its Clicked routed to ClickedHandler, which turns the
/// button into its child index and raises TabClicked unless that index is already selected. The
/// strip never selects on click; the owner sets SelectedTab. Setting SelectedTab calls Update, and
/// UpdateControls sets Selected on every button so highlights follow the index. IsHorizontal must
/// be set before CreateControls, which picks the layout from it.
/// </summary>
public class Tabs : DynamicControl
{
    #region Вложенные типы

    #region Делегаты

    public event ParameterHandler<int> TabClicked;

    #endregion Делегаты

    #endregion Вложенные типы

    #region Переменные

    /// <summary>
    /// -1 means no tab is selected.
    /// </summary>
    private int _selectedTab = - 1;

    protected readonly string _buttonButtonPrefabName;

    #endregion Переменные

    #region Конструкторы

    public Tabs(string buttonPrefabName = null, string prefabName = null)
        : base(prefabName)
    {
        _buttonButtonPrefabName = "TabButton";

        if (!string.IsNullOrEmpty(buttonPrefabName))
        {
            _buttonButtonPrefabName = buttonPrefabName;
        }
        IsFlexibleWidth = true;
    }

    #endregion Конструкторы

    #region Свойства

    public int SelectedTab
    {
        get
        {
            return _selectedTab;
        }
        set
        {
            if (_selectedTab == value)
            {
                return;
            }
            _selectedTab = value;
            Update();
        }
    }

    public override Point PreferableSize
    {
        get { return IsHorizontal ? base.PreferableSize : new Point(); }
    }

    public bool IsHorizontal { get; set; }

    #endregion Свойства

    #region Методы

    protected override void CreateControls()
    {
        _layoutType = IsHorizontal ? LayoutType.Horizontal : LayoutType.Vertical;
        base.CreateControls();
    }

    public virtual TabButton AddTab(string prefabName = null, string spriteIcon = "")
    {
        var currentPrefabName = !string.IsNullOrEmpty(prefabName) ? prefabName : _buttonButtonPrefabName;
        if (string.IsNullOrEmpty(currentPrefabName))
        {
            return null;
        }

        // Created unselected; Selected becomes true only through UpdateControls.
        var result = new TabButton(currentPrefabName, null, spriteIcon) { Selected = false };
        AddChild(result);
        result.Clicked += ClickedHandler;

        return result;
    }

    public ProgressTabButton AddTab(string prefabName, string spriteIcon, ITabProgressContent progressTab)
    {
        var currentPrefabName = !string.IsNullOrEmpty(prefabName) ? prefabName : _buttonButtonPrefabName;
        if (string.IsNullOrEmpty(currentPrefabName))
        {
            return null;
        }

        // Resolved with the progress content first, followed by the same arguments the TabButton
        // constructor takes.
        var result = IoCSetup.Resolve<ProgressTabButton>(progressTab, currentPrefabName, null, spriteIcon);
        result.Selected = false;
        AddChild(result);

        result.Clicked += ClickedHandler;

        return result;
    }

    protected void ClickedHandler(TabButton tab)
    {
        // A click on the tab that is already selected raises nothing.
        if (_selectedTab == _childs.IndexOf(tab))
        {
            return;
        }

        if (TabClicked != null)
        {
            TabClicked(_childs.IndexOf(tab));
        }
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();
        for (int i = 0, iMax = _childs.Count; i < iMax; i++)
        {
            var tabButton = _childs[i] as TabButton;
            if (tabButton == null)
            {
                continue;
            }

            // i counts every child, including ones that are not TabButton, so SelectedTab is a
            // child index.
            tabButton.Selected = i == SelectedTab;
        }
    }

    #endregion Методы
}
