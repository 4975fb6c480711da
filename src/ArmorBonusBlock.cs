/*
 * The bonuses of a piece of armor (PanelData ArmorData): for each characteristic, its value from
 * the armor's class and from the jewels set in it.
 */
using System.Collections.Generic;
using System.Linq;
using Braredex.Vikings.Server.API.Dictionary;
using EZData;

/// <summary>
/// Shows the block's title in every case, and the armor's bonuses as text with one line per
/// characteristic, taken from DataHelper.GetArmorBonuses.
/// </summary>
public class ArmorBonusBlock : DynamicControl
{
    private readonly Property<string> _privateTitleProperty = new Property<string>();
    private readonly Property<string> _privateBonusesProperty = new Property<string>();

    public ArmorBonusBlock() : base("BuildingsPanel/Blacksmith/ArmorBonusBlock")
    {
    }

    public Property<string> TitleProperty { get { return _privateTitleProperty; } }
    public string Title { get { return TitleProperty.GetValue(); } set { TitleProperty.SetValue(value); } }

    public Property<string> BonusesProperty { get { return _privateBonusesProperty; } }
    public string Bonuses { get { return BonusesProperty.GetValue(); } set { BonusesProperty.SetValue(value); } }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Calling UpdateControls here fills the title and bonus lines as soon as the controls
        // exist, not only on a later update.
        UpdateControls();
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();

        // The title is set before the null check, so a block without armor data still shows its
        // heading while Bonuses keeps whatever it held before.
        Title = Language.Forge_Dialog.Bonuses;
        if (Data == null || Data.ArmorData == null)
            return;

        IEnumerable<KeyValuePair<CharacterType, float>> bonuses = DataHelper.GetArmorBonuses(Data.ArmorData);
        // Each pair becomes "name: +value%", where the name is indexed by the characteristic's
        // numeric value and the value goes through Helper.FormatNumberWithSeparator with argument
        // 1. The lines are joined with "\n", so an empty sequence gives an empty string.
        Bonuses = string.Join("\n", bonuses.Select(b => string.Format("{0}: +{1}%",
            (string)Language.Forge_Dialog.BonusesOfMaterialsForCraft[(int)b.Key],
            Helper.FormatNumberWithSeparator(b.Value, 1))).ToArray());
    }
}
