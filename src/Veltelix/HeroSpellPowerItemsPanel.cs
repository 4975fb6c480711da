/*
 * Builds the scroll list of spell power items with the largest Value first, routes each item's use
 * click to ItemOnUseClick, and loads each image through Helper.WaitFrame with 5.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using DictionaryInfo;
using UnityEngine;
using Item = DictionaryInfo.Item;

namespace Veltelix
{
    // ReSharper disable once InconsistentNaming
    public class HeroSpellPowerItemsPanel : global::HeroSpellPowerItemsPanel
    {
        protected override void FillList()
        {
            // The item list is fetched once and reused on later refills.
            if(_itemList == null)
                _itemList = GetSpellPowerItems();

            _scroll.CleanChilds();

            // Sorts the cached list itself in descending order; for example, values 10, 50, 20
            // become 50, 20, 10.
            _itemList.Sort((it1, it2) => it2.Value - it1.Value);
            for (int i = 0; i < _itemList.Count; i++)
            {
                Item item = _itemList[i];
                ResourceItem spellPowerItem = new ResourceItem("GameItem");
                spellPowerItem.SetItem(item);
                spellPowerItem.UseClick += ItemOnUseClick;
                _scroll.AddChild(new SpacingControl(0, 3));
                _scroll.AddChild(spellPowerItem);
                Helper.WaitFrame(5, spellPowerItem.LoadImage);
            }
        }
    }
}
