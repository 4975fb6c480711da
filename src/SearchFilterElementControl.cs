/*
 * Selectable tile in the location search filter. The constructor copies the model's title into the
 * on, off and plain text bindings and sets the starting active flag. Activate marks the tile
 * active, plays the click sound and hands its model to OnSearchFilterChange, while Deactivate only
 * clears the flag.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class SearchFilterElementControl: DynamicControl {
    public delegate void OnSearchFilterChangeDel(SearchModel model);
    /// <summary>
    /// Single callback set by the owner; Activate skips it when it is null.
    /// </summary>
    public OnSearchFilterChangeDel OnSearchFilterChange;

    /// <summary>
    /// Handed back unchanged through OnSearchFilterChange so the listener knows which filter was
    /// chosen.
    /// </summary>
    private SearchModel _model;

    private readonly EZData.Property<string> _privateOffTextProperty = new EZData.Property<string>();
    public EZData.Property<string> OffTextProperty
    {
        get
        {
            return _privateOffTextProperty;
        }
    }
    public string OffText
    {
        get
        {
            return OffTextProperty.GetValue();
        }
        set
        {
            OffTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateOnTextProperty = new EZData.Property<string>();
    public EZData.Property<string> OnTextProperty
    {
        get
        {
            return _privateOnTextProperty;
        }
    }
    public string OnText
    {
        get
        {
            return OnTextProperty.GetValue();
        }
        set
        {
            OnTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<bool> _privateIsActiveProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsActiveProperty
    {
        get
        {
            return _privateIsActiveProperty;
        }
    }
    public bool IsActive
    {
        get
        {
            return IsActiveProperty.GetValue();
        }
        set
        {
            IsActiveProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
    public EZData.Property<string> TextProperty
    {
        get
        {
            return _privateTextProperty;
        }
    }
    public string Text
    {
        get
        {
            return TextProperty.GetValue();
        }
        set
        {
            TextProperty.SetValue(value);
        }
    }

    public SearchFilterElementControl(SearchModel model, bool isTileActive) : base("BuildingsPanel/Sentinel/SearchTab/Filter/SelectTile") {
        _model = model;

        OnText = model.Title;
        OffText = model.Title;
        Text = model.Title;
        IsActive = isTileActive;
    }

    /// <summary>
    /// The flag is set before the callback runs, so a handler already sees this tile as active.
    /// </summary>
    public void Activate()
    {
        IsActive = true;

        SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);

        if (OnSearchFilterChange != null) {
            OnSearchFilterChange(_model);
        }
    }

    /// <summary>
    /// Plays no sound and raises no callback, so calling it from a filter-change handler does not
    /// raise OnSearchFilterChange again.
    /// </summary>
    public void Deactivate()
    {
        IsActive = false;
    }
}
