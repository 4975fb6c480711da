/*
 * Lists bonus entries under the prefab's "Table" transform, one child per dictionary pair: items
 * with counts or boosts with values. Filling adds to the existing children, so callers clear the
 * block first.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopItemBonusBlock : DynamicControl
{
	public ShopItemBonusBlock(): base("GameItemBonus")
	{
	}

	public override Transform ContentTransform
	{
		get
		{
			return Instance.transform.Find("Table");
		}
	}
	
	protected virtual void AddSeparator()
	{
	}
	
	public void FillItems(Dictionary<int, int> bonusItems, bool autoLoadImage)
	{
		int itemCount = bonusItems.Count;
		int index = 0;
		foreach (KeyValuePair<int, int> current in bonusItems)
		{
			ShopItemBonusItem child = new ShopItemBonusItem("GameItemBonusItem")
			{
				AutoLoadImage = autoLoadImage
			};
			child.SetItem(current.Key, current.Value);
			AddChild(child);
			// Separators go only between entries, so 3 items get 2; AddSeparator does nothing here
			// unless a subclass overrides it.
			if (index < itemCount - 1)
			{
				AddSeparator();
			}
			index++;
		}
	}

	public void FillBoosts(Dictionary<int, double> boosts, bool autoLoadImage)
	{
		foreach (KeyValuePair<int, double> current in boosts)
		{
			ShopItemBonusItem child = new ShopItemBonusItem("GameItemBonusBoostItem")
			{
				AutoLoadImage = autoLoadImage
			};
			child.SetBoost(current.Key, current.Value);
			AddChild(child);
		}
	}
	
	public void LoadImage()
	{
		// Loads the images of every bonus child, for use when AutoLoadImage is false.
		List<ShopItemBonusItem> childs = GetChilds<ShopItemBonusItem>();
		for (int i = 0; i < childs.Count; i++)
		{
			childs[i].LoadImage();
		}
	}
}
