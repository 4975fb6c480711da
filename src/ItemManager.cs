/*
 * Mirrors server item changes into the user's item dictionary and re-raises them as a list of
 * affected ids. Add stores the item, Update merges it into the existing entry, and Remove deletes
 * the entry.
 */
using System.Collections.Generic;
using Data;

public class ItemManager
{
    public event Parameter2Handler<UpdateTypes, List<int>> ItemsChanged;

    public ItemManager()
    {
        CoreBase.Server.Item.ItemsChanged += ItemsChangedHandler;
    }

    private void ItemsChangedHandler(UpdateTypes type, ItemEventData data)
    {
        List<int> ids = new List<int>();
        foreach (ItemData item in data.List)
        {
            switch (type)
            {
                case UpdateTypes.Add:
                    CoreBase.Game.User.Items[item.Id] = item;
                    break;
                case UpdateTypes.Update:
                    CoreBase.Game.User.Items[item.Id].Update(item);
                    break;
                case UpdateTypes.Remove:
                    CoreBase.Game.User.Items.Remove(item.Id);
                    break;
            }
            // Every item's id is listed whatever the change type. An UpdateTypes value without a
            // case therefore still reaches subscribers without touching the items.
            ids.Add(item.Id);
        }
        if(ItemsChanged != null)
            ItemsChanged(type, ids);
    }
}
