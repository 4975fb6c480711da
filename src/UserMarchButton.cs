/*
 * Shows a counter button for the player's outgoing marches on the world view. Init subscribes to
 * march queue changes, view switches and game stop. Each refresh counts the current city's marches
 * that pass CanAddMarch, shows the button when the count is above zero, and asks the common GUI to
 * lay out its bottom-right buttons again. Subclasses override Click, UpdateData, CanAddMarch and
 * the tween positions.
 */
using System.Collections.Generic;
using Data;
using EZData;

public class UserMarchButton : OutdoorMapControl
{
	#region Properties
	private readonly Property<int> _privateCountProperty = new Property<int>();
	public Property<int> CountProperty { get { return this._privateCountProperty; } }
	public int Count
	{
		get { return CountProperty.GetValue(); }
		set { CountProperty.SetValue(value); }
	}

	private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
	public Property<bool> ClickEffectEnableProperty { get { return this._privateClickEffectEnableProperty; } }
	public bool ClickEffectEnable
	{
		get { return ClickEffectEnableProperty.GetValue(); }
		set { ClickEffectEnableProperty.SetValue(value); }
	}
	#endregion

	/// <summary>
	/// Does nothing when no command centre building is found; the argument 2 differs from the 3
	/// passed by UserCampButton.
	/// </summary>
	public virtual void Click()
	{
        var building = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.CommandCenter);
        if (building == null) return;

        PanelManager.OpenBuildingPanel(building, 2);
	}

	public void ClickStart()
	{
		this.ClickEffectEnable = true;
	}

	public void ClickEnd()
	{
		this.ClickEffectEnable = false;
	}

	public override void Init()
	{
		base.Init();
		CoreBase.Game.MarchManager.QueueChanged += this.QueueChangeHandler;
		ViewSwitcher.Instance.Changed += this.RequestChangedHandler;
		CoreBase.Game.GameStopped += this.GameStoppedHandler;
	}

	/// <summary>
	/// With no user, nothing changes. Outside the World view, the button is hidden whatever the
	/// count would be.
	/// </summary>
	protected virtual void UpdateData()
	{
		if (CoreBase.Game.User == null)
		{
			return;
		}
		if (ViewSwitcher.Instance.CurrentViewType != GUILocationType.World)
		{
			this.Visible = false;
			Ngui.gui.Common.UpdateRightBottomButtons();
		}
		else
		{
			int marchCount = 0;
			CityData currentCity = CoreBase.Game.User.CurrentCity;
			foreach (KeyValuePair<string, MarchData> entry in currentCity.March)
				marchCount += this.CanAddMarch(entry.Value) ? 1 : 0;
			this.Count = marchCount;
			this.Visible = (marchCount > 0);
			Ngui.gui.Common.UpdateRightBottomButtons();
		}
	}

	/// <summary>
	/// A march counts only if DataHelper allows its value to be shown and its direction is
	/// OutAttack or OutHuntingOnMonsters.
	/// </summary>
	protected virtual bool CanAddMarch(MarchBaseData data)
	{
		if (!DataHelper.CanShowMarchValue(data))
			return false;
		if (data.Direction != Braredex.Vikings.Server.API.MarchDirection.OutAttack)
			return data.Direction == Braredex.Vikings.Server.API.MarchDirection.OutHuntingOnMonsters;
		return true;
	}

	protected override UnityEngine.Vector3 GetHidePosition()
	{
		return new UnityEngine.Vector3(-120f, -170f, 0f);
	}

	protected override UnityEngine.Vector3 GetShowPosition()
	{
		return new UnityEngine.Vector3(-120f, 0f, 0f);
	}

	private void QueueChangeHandler(UpdateTypes type, int cityId, List<string> list)
	{
		this.UpdateData();
	}

	private void RequestChangedHandler()
	{
		this.UpdateData();
	}

	/// <summary>
	/// Stops any running tween before hiding, so a tween still in progress cannot leave the button
	/// visible after the game stops.
	/// </summary>
	private void GameStoppedHandler()
	{
		base.CleanTween();
		this.Visible = false;
	}
}
