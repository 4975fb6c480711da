/*
 * Prompts the user to go to the watchtower; the description and button text are set on creation.
 * GoToClick opens the first watchtower of the current city, or shows an alert when none is built.
 */
using Data;
using EZData;
using UnityEngine;

public class GoToBuildingBlock : DynamicControl
{
    public GoToBuildingBlock() : base("BuildingsPanel/CommandCenter/Marches/GoToBuilding")
    {}

    #region Properties

    private readonly Property<string> _privateDescriptionProperty = new Property<string>();

    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    private readonly Property<string> _privateButtonTextProperty = new Property<string>();

    public Property<string> ButtonTextProperty
    {
        get { return _privateButtonTextProperty; }
    }

    public string ButtonText
    {
        get { return ButtonTextProperty.GetValue(); }
        set { ButtonTextProperty.SetValue(value); }
    }

    #endregion

    #region Events

    protected override void CreateControls()
    {
        base.CreateControls();
        Description = Language.CommandCenter_MarchMoreDetailed_Screen.ToGetMoreInformationAboutEnemyGoToWatchtowerAndUpgradeIt;
        ButtonText = Language.Common.GoTo;
    }

	public void GoToClick()
	{
		// Uses the user's current city, not the city of any march.
		var buildings = DataHelper.GetBuildingsByType(DictionaryInfo.BuildingType.Watchtower, CoreBase.Game.User.CurrentCityId);
		if (buildings.Count == 0)
		{
			// The alert's only button goes back, closing the dialog.
			PanelManager.OpenAlertDialog(Language.Message.Attention, "Здание не построено.Х", () => PanelManager.Back(), Language.Common.Back);
			return;
		}

		// When there are several watchtowers, the first in the list is opened.
		var building = buildings[0];

		PanelManager.OpenBuildingPanel(building);
	}

    #endregion

    #region Update

    private void UpdateData()
    {

    }

    #endregion
}
