/*
 * The details of an armor piece shown from a hero set's slot: the armor's details and, below,
 * the hero set's bottom control that leads to crafting it.
 */
public class HeroSetArmorDetailsPanel : CaptionPanel
{
    public HeroSetArmorDetailsPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;
        Caption = Language.Armors.Armors_Name[Data.ArmorData.Id];
        DontCleanPanel = true;

        AddChild(IoCSetup.Resolve<ArmorDetailsContent>());
        AddChild(IoCSetup.Resolve<HeroSetArmorBottomControl>());
    }
}
