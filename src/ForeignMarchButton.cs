/*
 * The map button that tells of the foreign marches coming to the current city: it shows their
 * count on the world map while there are any, and opens the command center's marches as
 * UserMarchButton does.
 */
using System.Collections.Generic;

public class ForeignMarchButton : UserMarchButton
{
    public override void Init()
    {
        base.Init();
        CoreBase.Game.MarchManager.ForeignMarchChanged += ForeignMarchChangedHandler;
    }

    protected override void UpdateData()
    {
        if (CoreBase.Game.User == null)
        {
            return;
        }
        if (ViewSwitcher.Instance.CurrentViewType != GUILocationType.World)
        {
            Visible = false;
        }
        else
        {
            Count = CoreBase.Game.User.CurrentCity.ForeignMarch.Count;
            Visible = Count > 0;
        }
        Ngui.gui.Common.UpdateRightBottomButtons();
    }

    protected override UnityEngine.Vector3 GetHidePosition()
    {
        return new UnityEngine.Vector3(120f, -170f, 0f);
    }

    protected override UnityEngine.Vector3 GetShowPosition()
    {
        return new UnityEngine.Vector3(120f, 0f, 0f);
    }

    private void ForeignMarchChangedHandler(UpdateTypes type, List<string> keys)
    {
        UpdateData();
    }
}
