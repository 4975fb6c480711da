/*
 * Shows one gift granted for the next building level as a bonus row. Only item gifts are filled
 * in, with the item's localized name, its count and a fixed chest icon.
 */
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;

public class BuildingBonusPresentItem : BonusBlockItem
{
	private BuildingLevelPresent _present;

	public BuildingBonusPresentItem(BuildingLevelPresent present)
	{
		_present = present;
		BottomLineVisible = true;
	}

	protected override void UpdateControls()
	{
		base.UpdateControls();
		if (Data == null)
		{
			return;
		}
		if (_present.Type == PresentType.Item)
		{
			DictionaryInfo.Item item = CoreBase.Game.Dictionary.Items[_present.ItemId];
			CurrentBonusValue = GetStringByValueType(_present.Count, 0.0f, BonusValueType.None, false, true);
			BonusText = Language.Items.Name[item.Id];
			BonusIconName = "icon_58_sunduk";
		}
	}
}
