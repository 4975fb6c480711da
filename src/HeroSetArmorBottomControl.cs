/// <summary>
/// A bottom bar for a hero set armor view. Its button opens the armor crafting panel for the
/// "armor" in its panel data, when present.
/// </summary>
public class HeroSetArmorBottomControl : DynamicControl
{
    public HeroSetArmorBottomControl() : base("Hero/HeroSets/HeroSetArmorBottomControl") { }

    public void GoToCraftBtn()
    {
        var armor = Data.Get<DictionaryInfo.Armor>("armor");

        if (armor != null)
            PanelManager.OpenCraftArmorPanel(armor, false);
    }
}
