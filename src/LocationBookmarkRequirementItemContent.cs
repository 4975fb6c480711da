/*
 * Fills the requirement list the way its base class does, but with ResourceItem controls in place
 * of shop items. It shows items of the data's "itemType", ordered by SortId, and skips unlockable
 * items the user lacks. HideAll clears the matching control type.
 */
using System;
using System.Collections.Generic;
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;

internal class LocationBookmarkRequirementItemContent : RequirementItemContent
{
	public LocationBookmarkRequirementItemContent():base()
    {}

    protected override void FillItems()
    {
        List.AllowScroll = true;
        var type = Data.Get<ItemType>("itemType");
        var items = new List<Item>();
        foreach (var kvPair in CoreBase.Game.Dictionary.Items)
        {
            if (kvPair.Value.Type != type)
                continue;
			
            items.Add(kvPair.Value);
        }
        items.Sort((def1, def2) => def1.SortId - def2.SortId);
        for (var i = 0; i < items.Count; i++)
        {
            var item = items[i];
            // Unlockable items appear only once the user owns one.
            if (DataHelper.GetUserItem(item.Id) == null &&
                item.AccessType == ItemAccessTypes.Unlockable)
                continue;

            var control = new ResourceItem("GameItem");
            List.AddChild(control);
            control.SetItem(item);
            control.LoadImage();
        }
    }

    protected override void HideAll()
    {
        // Hides every child and detaches its item; RebuildItems then clears the list.
        for (var i = 0; i < List.ChildCount; i++)
        {
            var control = List.GetChild(i);
            control.Visible = false;

            var item = control as ResourceItem;
            if (item != null)
                item.SetItem(null);
        }
    }
}
