/*
 * The armor worn in one of the hero's slots and the stored armor that fits it (PanelData "protectionType",
 * "slotId", "retunToHeroScreen"): each piece with a button that opens its details for that slot, where it
 * is taken off or put on.
 */
using System.Linq;
using Braredex.Vikings.Server.API.Dictionary;

public class HeroInventoryPanel : CaptionPanel
{
    public HeroInventoryPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.Forge_Dialog.SubTab_Items;

        var protectionType = Data.Get<ProtectionType>("protectionType");
        var slotId = Data.Get<int>("slotId");
        var returnToHero = Data.Get<bool>("retunToHeroScreen");

        var background = AddChild(new BackgroundControl());
        background.AddChild(new VBorderSpacingControl(7));
        var scroll = background.AddChild<Scroll>();
        background.AddChild(new VBottomBorderSpacingControl());

        int count = 0;
        foreach (var armorData in CoreBase.Game.User.CurrentCity.Hero.Armors.List.Where(a => a.SlotId == slotId).Concat(CoreBase.Game.User.Armor.Values))
        {
            DictionaryInfo.Armor armor;
            if (!CoreBase.Game.Dictionary.Armors.TryGetValue(armorData.Id, out armor) || armor.ProtectionType != protectionType)
                continue;

            ++count;
            scroll.AddChild(new StorehouseArmorItem(armor, armorData));
            var button = (CommonButton)scroll.AddChild(new CommonButton("Common/RedBigButton", armorData.SlotId != 0 ? Language.Common.TakeOffFromHero : Language.Common.EquipHero, true));
            var data = armorData;
            button.Clicked += () => PanelManager.OpenStorehouseArmorPanel(data, armor, slotId, returnToHero);
            scroll.AddChild(new VBorderSpacingControl(7));
        }

        if (count == 0)
            scroll.AddChild(new NoItemBlock("BuildingsPanel/Blacksmith/NoArmorsWarning"));
    }
}
