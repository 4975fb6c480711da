/// <summary>
/// Variant of UserMarchButton for camped troops. It counts the current city's marches heading to
/// camp plus all its reinforce marches, uses its own tween positions, and opens the command centre
/// panel with argument 3. It also refreshes whenever reinforcements change.
/// </summary>
public class UserCampButton : UserMarchButton
{
	public override void Click()
	{
        var building = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.CommandCenter);
        if (building == null) return;

        PanelManager.OpenBuildingPanel(building, 3);
	}

	public override void Init()
	{
		base.Init();
		// Subscribed after base.Init, so this button refreshes on march queue changes, view
		// switches and reinforcement changes.
		CoreBase.Game.MarchManager.ReinforceChanged += new Parameter3Handler<UpdateTypes, int, System.Collections.Generic.List<string>>(this.ReinforceChangedHandler);
	}

	protected override void UpdateData()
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
			CityData currentCity = CoreBase.Game.User.CurrentCity;

			int marchCount = 0;
			foreach (System.Collections.Generic.KeyValuePair<string, Data.MarchData> entry in currentCity.March)
			{
				marchCount += this.CanAddMarch(entry.Value) ? 1 : 0;
			}
			// Reinforce marches are all counted without passing through CanAddMarch. Example: two
			// camp marches and one reinforce march give Count 3, so the button is shown.
			marchCount += currentCity.ReinforceMarch.Count;

			this.Count = marchCount;
			this.Visible = (marchCount > 0);
			Ngui.gui.Common.UpdateRightBottomButtons();
		}
	}

	protected override bool CanAddMarch(Data.MarchBaseData data)
	{
		if (!DataHelper.CanShowMarchValue(data))
			return false;
		return data.Direction == Braredex.Vikings.Server.API.MarchDirection.Camp;
	}

	protected override UnityEngine.Vector3 GetHidePosition()
	{
		return new UnityEngine.Vector3(0f, -170f, 0f);
	}

	protected override UnityEngine.Vector3 GetShowPosition()
	{
		return new UnityEngine.Vector3(0f, 0f, 0f);
	}

	private void ReinforceChangedHandler(UpdateTypes type, int cityId, System.Collections.Generic.List<string> list)
	{
		this.UpdateData();
	}
}
