/*
 * The four jewel slots of one of the player's own armor items (PanelData.ArmorData), stored or worn by the hero.
 */
using System.Collections.Generic;
using Data;

public class ArmorJewelBlock : DynamicControl
{
    private readonly List<ArmorJewelTile> _tiles = new List<ArmorJewelTile>();

    public ArmorJewelBlock() : base("BuildingsPanel/Jewelry/Inlay/JewelBlock")
    {
        _layoutType = LayoutType.Horizontal;
    }

    /// <summary>
    /// Unsubscribes the two handlers that CreateControls added, so a cleaned block stops redrawing
    /// its tiles on armor changes.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        _tiles.Clear();
        CoreBase.Game.CraftManager.ArmorChanged -= ArmorChangedHandler;
        CoreBase.Game.HeroManager.HeroArmorChanged -= HeroArmorChangedHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Slots are numbered 1 to 4. Each tile compares its number with the class's stone slot
        // count and with each jewel's SlotId.
        for (int i = 1; i <= 4; i++)
        {
            var tile = new ArmorJewelTile(i, Data.ArmorData);
            _tiles.Add(tile);
            AddChild(tile);
        }
        CoreBase.Game.CraftManager.ArmorChanged += ArmorChangedHandler;
        CoreBase.Game.HeroManager.HeroArmorChanged += HeroArmorChangedHandler;
    }

    /// <summary>
    /// A hero armor change for any city is forwarded armor by armor as an Update. The UniqueId
    /// check in ArmorChangedHandler then keeps only the item this block shows.
    /// </summary>
    private void HeroArmorChangedHandler(int cityId, List<ArmorData> armors)
    {
        foreach (var armor in armors)
            ArmorChangedHandler(UpdateTypes.Update, armor);
    }

    private void ArmorChangedHandler(UpdateTypes type, ArmorData armor)
    {
        // The update type is not looked at: any change to the matching item redraws every tile
        // from the received armor data.
        if (armor == null || Data.ArmorData == null || armor.UniqueId != Data.ArmorData.UniqueId)
            return;
        foreach (var tile in _tiles)
            tile.UpdateView(armor);
    }
}
