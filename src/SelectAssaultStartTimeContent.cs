/*
 * Body of the countdown picker for a joint assault. CreateControls adds one tile per AssaultTimers
 * key and highlights the index stored under tabIndex in the shared Data, or 1 when absent. Each
 * tile click moves the highlight and writes the new index back to tabIndex. AssaultClick copies
 * the selection to startTime and checks the current city for gather-march units. If there are some
 * it opens WorldSendAssaultPanel with the same Data; otherwise it shows an alert.
 */
using System.Collections.Generic;

internal class SelectAssaultStartTimeContent : global::DynamicControl {
	private List<AssaultStartTimeItem> _tiles;
	private int _currentTimeIndex;
    private EZData.Property<string> _privatedescriptionProperty = new EZData.Property<string>();
    private EZData.Property<string> _privateCancelTextProperty = new EZData.Property<string>();
    private EZData.Property<string> _privateStartTextProperty = new EZData.Property<string>();

	public SelectAssaultStartTimeContent()
		: base("Assault/SelectAssaultStartTimeDialog")
	{
	}

    public EZData.Property<string> descriptionProperty {
        get {
            return _privatedescriptionProperty;
        }
    }

    public string description {
        get {
            return descriptionProperty.GetValue();
        }
        set {
            descriptionProperty.SetValue(value);
        }
    }

    public EZData.Property<string> CancelTextProperty {
        get {
            return _privateCancelTextProperty;
        }
    }

    public string CancelText {
        get {
            return CancelTextProperty.GetValue();
        }
        set {
            CancelTextProperty.SetValue(value);
        }
    }

    public EZData.Property<string> StartTextProperty {
        get {
            return _privateStartTextProperty;
        }
    }

    public string StartText {
        get {
            return StartTextProperty.GetValue();
        }
        set {
            StartTextProperty.SetValue(value);
        }
    }

    public override UnityEngine.Transform ContentTransform
	{
		get
		{
			// Tiles added as children are placed under this named child of the prefab instance.
			return this.Instance.transform.Find("TilesContainer");
		}
	}

	public void AssaultClick()
	{
		// Stored before the unit check, so startTime is set even when the alert appears.
		// WorldSendAssaultBlock later uses it as an AssaultTimers key.
		this.Data.Set("startTime", this._currentTimeIndex);
		if (!global::DataHelper.HasUnits(global::Braredex.Vikings.Server.API.MarchType.Gather, global::CoreBase.Game.User.CurrentCityId))
		{
			global::PanelManager.OpenAlertDialog(global::Language.Common.Capture, global::Language.Message.NoAvailableForces, delegate ()
			{
				// Closing the alert goes back one panel.
				global::PanelManager.Back();
			}, global::Language.Common.Close, null, null, false);
		}
		else
		{
			global::SoundManager.Instance.PlaySoundByName("storming_begin", false, string.Empty);
			global::PanelManager.Instance.OpenPanel(typeof(global::WorldSendAssaultPanel), this.Data, -1f);
		}
	}

	public void CancelClick()
	{
		global::PanelManager.Back();
		global::SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		global::SoundManager.Instance.PlaySoundByName("storming_start", string.Empty);
		this.description = global::Language.Locations_Dialog.ChooseTimeTillBeginningOfJointOnslaughtOfTargetWithinAllForcesUnitedUnderYourBanners;
		this.StartText = global::Language.Common.Select;
		this.CancelText = global::Language.Common.Cancel;
		// The default 1 is used as an AssaultTimers key downstream. It must be one of those keys
		// for a tile to be highlighted and for the send block's lookup.
		this._currentTimeIndex = (!this.Data.Contain("tabIndex")) ? 1 : this.Data.Get<int>("tabIndex");
		this._tiles = new List<AssaultStartTimeItem>();
		foreach (KeyValuePair<int, int> timer in global::CoreBase.Game.Dictionary.AssaultTimers)
		{
			// Constructor arguments are the timer key and whether it is the selected one, matching
			// AssaultStartTimeItem(int, bool).
			AssaultStartTimeItem assaultStartTimeItem = global::IoCSetup.Resolve<AssaultStartTimeItem>(new object[]
			{
				timer.Key,
				timer.Key == this._currentTimeIndex
			});
			assaultStartTimeItem.OnClickEvent += this.OnItemClickHandler;
			this.AddChild(assaultStartTimeItem, -1);
			this._tiles.Add(assaultStartTimeItem);
		}
	}
    /// <summary>
    /// Клик по элементу списка
    /// </summary>
    /// <param name="timeindex">время выбранного таймера</param>
    private void OnItemClickHandler(int timeindex)
    {
        foreach (var item in _tiles)
        {
            item.SetIsActive(item.TimeIndex == timeindex);
        }
        _currentTimeIndex = timeindex;
        // Writing tabIndex into Data lets a rebuilt picker restore this selection.
        Data.Set("tabIndex", _currentTimeIndex);
    }
}
