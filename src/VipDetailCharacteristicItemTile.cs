/*
 * A variant of the bonus row built on a different prefab, adding a bound IsDark flag for shading;
 * the row text and icon logic come unchanged from VipCharacteristicItemTile.
 */
using EZData;

public class VipDetailCharacteristicItemTile : VipCharacteristicItemTile
{
	private readonly Property<bool> _privateIsDarkProperty = new Property<bool>();

	public Property<bool> IsDarkProperty
	{
		get
		{
			return _privateIsDarkProperty;
		}
	}

	public bool IsDark
	{
		get
		{
			return IsDarkProperty.GetValue();
		}
		set
		{
			IsDarkProperty.SetValue(value);
		}
	}

	public VipDetailCharacteristicItemTile(string prefab = "BuyVipAccount/CharacteristicItem", VipLevelBoostData data = null)
		: base(prefab)
	{
		VipLevelBoostData = data;
	}
}
