/*
 * A caption panel that titles itself with the localized name at Data.ArmorData.Id and hosts an
 * EnemyArmorDetailsContent resolved through IoCSetup.
 */
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class EnemyArmorDetailsPanel : CaptionPanel
{
    public EnemyArmorDetailsPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;

        Caption = (string)Language.Armors.Armors_Name[Data.ArmorData.Id];
        DontCleanPanel = true;

        AddChild(IoCSetup.Resolve<EnemyArmorDetailsContent>());
    }
}
