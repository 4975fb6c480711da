/*
 * Pairs a Tabs strip of buttons with a list of content controls kept at matching indices: AddTab
 * stores the content in _tabs and asks the strip for a button, so button i and content i belong
 * together. The strip exists only after CreateControls, so tabs can be added only once this
 * control is in a parent. A click flows from the strip's TabClicked into TabClickedHandler and
 * SetSelectedIndex. That call creates the content on first use, writes the index into the strip
 * and shows only the chosen content before raising Changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TabControl : DynamicControl
{
    #region Вложенные типы

    #region Делегаты

    public event EmptyHandler Changed;

    #endregion Делегаты

    #endregion Вложенные типы

    #region Переменные

    protected Tabs _tabsControl;
    protected readonly string _buttonPrefabName;
    protected readonly string _tabsPrefabName;
    protected bool _isHorizontal;

    /// <summary>
    /// Content controls by tab index; an entry becomes a child only when its tab is first selected.
    /// </summary>
    protected readonly List<DynamicControl> _tabs = new List<DynamicControl>();

    #endregion Переменные

    #region Конструкторы

    /// <summary>
    /// Unset or empty names fall back to "TabButton" for buttons and "EmptyControl" for the strip;
    /// the strip starts horizontal.
    /// </summary>
    public TabControl(string buttonPrefabName = null, string tabsPrefabName = null, string prefabName = null)
        : base(prefabName)
    {
        IsFlexibleWidth = IsFlexibleHeight = true;

        _buttonPrefabName = "TabButton";
        _tabsPrefabName = "EmptyControl";
        _isHorizontal = true;

        if (!string.IsNullOrEmpty(buttonPrefabName))
        {
            _buttonPrefabName = buttonPrefabName;
        }

        if (!string.IsNullOrEmpty(tabsPrefabName))
        {
            _tabsPrefabName = tabsPrefabName;
        }
    }

    #endregion Конструкторы

    #region Свойства

    /// <summary>
    /// The setter forwards to the strip when it exists; otherwise the value is applied in
    /// CreateControls.
    /// </summary>
    public bool IsHorizontal
    {
        get
        {
            return _isHorizontal;
        }

        set
        {
            if (_isHorizontal == value)
            {
                return;
            }

            _isHorizontal = value;
            if (_tabsControl != null)
            {
                _tabsControl.IsHorizontal = value;
            }
        }
    }

    public int SelectedIndex
    {
        get
        {
            // -1 until the strip is created.
            return _tabsControl != null ? _tabsControl.SelectedTab : -1;
        }

        protected set
        {
            if (_tabsControl == null)
            {
                return;
            }
            _tabsControl.SelectedTab = value;
        }
    }

    /// <summary>
    /// Reads the strip's child count, so it needs CreateControls to have run.
    /// </summary>
    public int TabsCount
    {
        get
        {
            return _tabsControl.ChildCount;
        }
    }

    #endregion Свойства

    #region Методы

    /// <summary>
    /// Out-of-range indices are ignored, and updates stay locked while content is created and
    /// visibility changes. Example with three tabs and index 1: content 1 is added if not yet
    /// created, the strip selects 1, content 1 is shown and 0 and 2 hidden. Changed then fires even
    /// when 1 was already selected.
    /// </summary>
    public virtual void SetSelectedIndex(int index, bool fast = false)
    {
        if (index < 0 || index >= _tabs.Count)
        {
            return;
        }

        LockUpdate(true);
        var tab = _tabs[index];
        if (!tab.IsCreated)
        {
            AddChild(tab);
        }
        else if (tab.AlwaysRecreate)
        {
            AddChild(tab);
        }

        SelectedIndex = index;

        for (int i = 0, iMax = _tabs.Count; i < iMax; i++)
        {
            // Compares with the strip's SelectedTab, so visibility follows the index the strip
            // actually holds.
            _tabs[i].Visible = i == _tabsControl.SelectedTab;
        }

        FireChanged();

        LockUpdate(false);
    }

    protected void FireChanged()
    {
        if (Changed != null)
        {
            Changed();
        }
    }

    /// <summary>
    /// Logs and returns null when the strip does not exist yet; the content is not added as a child
    /// here.
    /// </summary>
    public virtual TabButton AddTab(DynamicControl tab, string spriteIcon, string tabPrefab = null)
    {
        if (_tabsControl == null)
        {
            CoreBase.LogError("Before adding tab add TabControl to parent");
            return null;
        }

        _tabs.Add(tab);

        var tabButton = _tabsControl.AddTab(tabPrefab, spriteIcon);
        return tabButton;
    }

    public virtual ProgressTabButton AddProgressTab(DynamicControl tab, ITabProgressContent progressTab, string spriteIcon, string tabPrefab = null)
    {
        if (_tabsControl == null)
        {
            CoreBase.LogError("Before adding tab add TabControl to parent");
            return null;
        }

        _tabs.Add(tab);

        var tabButton = _tabsControl.AddTab(tabPrefab, spriteIcon, progressTab);
        return tabButton;
    }

    public void SetTabsVisibility(bool value)
    {
        if (_tabsControl != null)
        {
            _tabsControl.Visible = value;
        }
    }

    public TabButton GetTabButton(int tabId)
    {
        if (_tabsControl == null)
        {
            return null;
        }

        // Null when the child at that index is not a TabButton.
        return _tabsControl.GetChild(tabId) as TabButton;
    }

    public DynamicControl GetTab(int tabId)
    {
        if (tabId < 0 || tabId >= _tabs.Count)
        {
            return null;
        }

        return _tabs[tabId];
    }

    /// <summary>
    /// Keeps the order of _tabs and skips entries that are not T.
    /// </summary>
    public List<T> GetTabs<T>() where T : DynamicControl
    {
        var result = new List<T>();
        for (int i = 0; i < _tabs.Count; i++)
        {
            var tab = _tabs[i] as T;
            if (tab == null)
            {
                continue;
            }

            result.Add(tab);
        }

        return result;
    }

    public void InsertTab(int tabIndex, int newIndex)
    {
        var tabButton = _tabsControl.GetChild(tabIndex);
        if (tabButton == null)
        {
            return;
        }
        _tabsControl.SetChildPosition(tabButton, newIndex);

        var tab = _tabs[tabIndex];
        _tabs[tabIndex] = _tabs[newIndex];
        _tabs[newIndex] = tab;
    }

    public void RemoveTab(int tabId)
    {
        var tabButton = _tabsControl.GetChild(tabId);
        tabButton.Clean();
        var tab = _tabs[tabId];
        _tabs.RemoveAt(tabId);
        tab.Clean();
    }

    public void RemoveTabs()
    {
        // Each RemoveTab(0) cleans the first button and content; the loop ends once the strip
        // reports no children.
        while (_tabsControl.ChildCount > 0)
        {
            RemoveTab(0);
        }
    }

    public override void Clean()
    {
        foreach (var tab in _tabs)
        {
            if (tab.IsCreated)
            {
                continue;
            }

            tab.Clean();
        }
        _tabs.Clear();
        base.Clean();
        // Cleared after base.Clean so earlier subscribers get no further notifications.
        Changed = null;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _tabsControl = CreateTabs();

        // Orientation is set before AddChild; Tabs reads IsHorizontal in its own CreateControls to
        // choose its layout.
        _tabsControl.TabClicked += TabClickedHandler;
        _tabsControl.IsHorizontal = IsHorizontal;
        AddChild(_tabsControl);
    }

    protected virtual Tabs CreateTabs()
    {
        // The two names follow the order of the Tabs constructor's parameters: button prefab
        // first, then the strip's own prefab.
        return IoCSetup.Resolve<Tabs>(_buttonPrefabName, _tabsPrefabName);
    }

    protected override void Reset()
    {
        base.Reset();
        // Selects the first tab when nothing is selected; with no tabs added, SetSelectedIndex(0)
        // returns at once.
        if (SelectedIndex < 0)
        {
            SetSelectedIndex(0);
        }
    }

    protected void TabClickedHandler(int tab)
    {
        // Plays the click sound before selecting the clicked tab.
        SoundManager.Instance.PlaySoundByName("click_base");
        SetSelectedIndex(tab);
    }

    #endregion Методы
}
