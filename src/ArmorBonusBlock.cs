/*
 * The bonuses of an armor item (PanelData.ArmorData), one line a characteristic: those of its
 * class and those of the jewels set in it. Rebuilt when the item changes.
 */
using System;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

public class ArmorBonusBlock : DynamicControl
{
    public ArmorBonusBlock() : base("BuildingsPanel/Blacksmith/ArmorBonusBlock")
    {
        _layoutType = LayoutType.Vertical;
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.CraftManager.ArmorChanged -= ArmorChangedHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddBonuses();
        CoreBase.Game.CraftManager.ArmorChanged += ArmorChangedHandler;
    }

    private void AddBonuses()
    {
        foreach (var bonus in DataHelper.GetArmorBonuses(Data.ArmorData))
        {
            string text = (string)Language.Forge_Dialog.BonusesOfMaterialsForCraft[(int)bonus.Key];
            if (!string.IsNullOrEmpty(text))
                AddChild(new HeroCharacteristicsItem(bonus.Key, text, Math.Round(bonus.Value, 1)));
        }
    }

    private void ArmorChangedHandler(UpdateTypes type, ArmorData armor)
    {
        if (armor == null || Data.ArmorData == null || armor.UniqueId != Data.ArmorData.UniqueId)
            return;
        CleanChilds();
        AddBonuses();
        Update();
    }
}
