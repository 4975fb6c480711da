/*
 * One main menu tile, holding a caption, an icon loaded from MainMenu/ plus the sprite name, and a
 * pressed-effect flag. Only the news tile also has an unread counter. A click calls OnClickEvent
 * with the id given at construction, and the menu uses that id to choose the panel.
 */
using UnityEngine;

public class MainMenuBlockItem : DynamicControl
{
    #region Fields

    /// <summary>
    /// Index of the tile in the menu, handed back unchanged on click.
    /// </summary>
    private readonly int _id;
    /// <summary>
    /// A public delegate field set by the owner. ClickHandler calls it without a null check, so it
    /// must be assigned before the first click.
    /// </summary>
    public OnClickDel OnClickEvent;

    #endregion

    private readonly EZData.Property<string> _privateLabelProperty =
        new EZData.Property<string>();

    private readonly EZData.Property<Texture2D> _privateIconSourceProperty =
        new EZData.Property<Texture2D>();

    private readonly EZData.Property<bool> _privateClickEffectEnableProperty =
        new EZData.Property<bool>();

    private readonly EZData.Property<bool> _privateNumIndicatorVisibleProperty =
        new EZData.Property<bool>();

    private readonly EZData.Property<int> _privateNewsCountProperty =
        new EZData.Property<int>();

    public MainMenuBlockItem(int id, string text, string spriteName)
        : base("MainMenu/MainMenuBlockItem")
    {
        _id = id;
        Label = text;
        SetImageFromResource(IconSourceProperty, "MainMenu/" + spriteName, true, false);
        ClickEffectEnable = false;

        // Only the news tile reads news status. If that data is not loaded yet, NewsCount stays 0
        // and the indicator is hidden. With 3 unread items, the indicator shows with 3.
        if (id == (int)MainMenuElements.NEWS)
        {
            if (CoreBase.Game.NewsStatusData != null)
                NewsCount = CoreBase.Game.NewsStatusData.NotReadedCount;
            NumIndicatorVisible = NewsCount > 0;
        }
    }

    public EZData.Property<string> LabelProperty
    {
        get { return _privateLabelProperty; }
    }

    public string Label
    {
        get { return LabelProperty.GetValue(); }
        set { LabelProperty.SetValue(value); }
    }

    public EZData.Property<Texture2D> IconSourceProperty
    {
        get { return _privateIconSourceProperty; }
    }

    public Texture2D IconSource
    {
        get { return IconSourceProperty.GetValue(); }
        set { IconSourceProperty.SetValue(value); }
    }

    public EZData.Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }

    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    public EZData.Property<bool> NumIndicatorVisibleProperty
    {
        get { return _privateNumIndicatorVisibleProperty; }
    }

    public bool NumIndicatorVisible
    {
        get { return NumIndicatorVisibleProperty.GetValue(); }
        set { NumIndicatorVisibleProperty.SetValue(value); }
    }

    public EZData.Property<int> NewsCountProperty
    {
        get { return _privateNewsCountProperty; }
    }

    public int NewsCount
    {
        get { return NewsCountProperty.GetValue(); }
        set { NewsCountProperty.SetValue(value); }
    }

    public delegate void OnClickDel(int id);

    public void ClickHandler()
    {
        OnClickEvent(_id);
    }

    /// <summary>
    /// The press start and end methods drive the bound click effect on the tile.
    /// </summary>
    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }
}
