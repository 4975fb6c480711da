/*
 * Builds the scroll list of XP items for the current city's hero, and rebuilds it only when the
 * item best suited to the XP still needed changes.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using DictionaryInfo;
using UnityEngine;
using Item = DictionaryInfo.Item;

namespace Veltelix
{
    // ReSharper disable once InconsistentNaming
    public class HeroXpItemsPanel : global::HeroXpItemsPanel
    {
        protected override void FillList()
        {
            if(_itemList == null)
                _itemList = GetXpItems();        
            Data.HeroData hero = CoreBase.Game.User.CurrentCity.Hero;
            Dictionary<int, HeroLevel> heroLevels = CoreBase.Game.Dictionary.HeroLevels;
            // XP still needed is the next level's threshold, or the threshold of the level keyed
            // by the count when there is no next level, minus the hero's XP rounded up; for
            // example, 5000 - ceil(1200.4) = 3799.
            int xp = heroLevels.ContainsKey(hero.Level + 1) ? heroLevels[hero.Level + 1].Xp : heroLevels[heroLevels.Count].Xp;
            xp -= (int)Math.Ceiling(hero.Xp);
            Item xpItem = DataHelper.FindSuitableItem(_itemList, xp);

            // If the suitable item is the same as last time, the existing list is kept.
            if (_suitableItem == xpItem)
                return;
            _suitableItem = xpItem;

            _scroll.CleanChilds();

            // Sorts a copy, so the cached list keeps its order.
            var sortedList = new List<Item>(_itemList);
            sortedList.Sort((item0, item1) => item1.Value.CompareTo(item0.Value));
            foreach (Item item in sortedList)
            {
                ResourceItem resItem = new ResourceItem("GameItem");                
                resItem.SetItem(item);
                resItem.UseClick += ItemOnUseClick;
                _scroll.AddChild(new SpacingControl(0, 3));
                _scroll.AddChild(resItem);
                resItem.LoadImage();
            }

            _scroll.Update();
        }
    }
}
