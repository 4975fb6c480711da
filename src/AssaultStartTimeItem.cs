/// <summary>
/// One selectable tile in the assault countdown picker, labelled with the localized timing name for
/// its index. A click only reports the index through OnClickEvent; the owner decides which tiles
/// are active and calls SetIsActive on each.
/// </summary>
internal class AssaultStartTimeItem : global::DynamicControl {
    public global::AssaultStartTimeItem.OnClick OnClickEvent;
    protected readonly int _timeIndex;
    private EZData.Property<bool> _privateIsActiveProperty = new EZData.Property<bool>();
    private EZData.Property<string> _privateTimeNameProperty = new EZData.Property<string>();
    private EZData.Property<string> _privateColorProperty = new EZData.Property<string>();

    public AssaultStartTimeItem (int timeIndex, bool isActive = false) : base("Assault/TimeSelectTile")
    {
        // The setter only stores the flag. The label is built later by SetIsActive.
        IsActive = isActive;
        this._timeIndex = timeIndex;
    }

    public EZData.Property<bool> IsActiveProperty {
        get {
            return _privateIsActiveProperty;
        }
    }

    public bool IsActive {
        get {
            return IsActiveProperty.GetValue();
        }
        set {
            IsActiveProperty.SetValue(value);
        }
    }

    public EZData.Property<string> TimeNameProperty {
        get {
            return _privateTimeNameProperty;
        }
    }

    public string TimeName {
        get {
            return TimeNameProperty.GetValue();
        }
        set {
            TimeNameProperty.SetValue(value);
        }
    }

    public EZData.Property<string> ColorProperty {
        get {
            return _privateColorProperty;
        }
    }

    public string Color {
        get {
            return ColorProperty.GetValue();
        }
        set {
            ColorProperty.SetValue(value);
        }
    }

    public int TimeIndex {
        get {
            return _timeIndex;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Re-applies the flag given to the constructor, so the label is built once the index is
        // set and the tile exists.
        SetIsActive(IsActive);
    }

    public void ClickTile ()
    {
        if (null != OnClickEvent)
        {
            OnClickEvent(_timeIndex);
        }
    }

    /// <summary>
    /// Rebuilds TimeName from Language.Locations_Dialog.Timing at this tile's index. The name is
    /// wrapped in one of two bracketed tags, chosen by the active state.
    /// </summary>
    public virtual void SetIsActive(bool value)
	{
		this.IsActive = value;
        if (this.IsActive)
		{
			this.TimeName = "[8e0802]" + (string)Language.Locations_Dialog.Timing[_timeIndex] + "[8e0802]";
		}
		else
		{
			this.TimeName = "[553615]" + (string)Language.Locations_Dialog.Timing[_timeIndex] + "[553615]";
		}
	}

	/// delegate OnClickEvent
	public delegate void OnClick(int timeIndex);

}
