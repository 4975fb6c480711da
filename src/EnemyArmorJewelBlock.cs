/*
 * Lays out four jewel slot tiles side by side for the armor in Data.ArmorData.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyArmorJewelBlock : DynamicControl
{
    private Data.ArmorData _armorData;
    private readonly List<EnemyArmorJewelTile> _tiles = new List<EnemyArmorJewelTile>();

    public EnemyArmorJewelBlock()
        : base("BuildingsPanel/Jewelry/Inlay/EnemyJewelBlock")
    {
        _layoutType = LayoutType.Horizontal;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        _armorData = Data.ArmorData;

        for (int i = 0; i < 4; i++)
        {
            // _tiles.Count + 1 gives the ids 1 to 4, the 1-based slot numbers that each tile
            // compares against SlotId and StoneSlotCount.
            var _tile = new EnemyArmorJewelTile(_tiles.Count + 1, _armorData);
            _tiles.Add(_tile);
            AddChild(_tile);
        }
    }
}
