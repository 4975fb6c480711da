/*
 * Holds the fixed introduction text of the VIP screen: the constructor loads the prefab and puts
 * the localized explanation of VIP points and levels into the single bound description property.
 */
using EZData;

public class VipDescriptionBlock : DynamicControl
{
	private readonly Property<string> _privateDescriptionTextProperty = new Property<string>();

	public Property<string> DescriptionTextProperty
	{
		get
		{
			return _privateDescriptionTextProperty;
		}
	}

	public string DescriptionText
	{
		get
		{
			return DescriptionTextProperty.GetValue();
		}
		set
		{
			DescriptionTextProperty.SetValue(value);
		}
	}

	public VipDescriptionBlock()
		: base("BuyVipAccount/TopDescriptionBlock")
	{
		DescriptionText = Language.Vip_Dialog.UseAdvantagesOfVipStatusByActivatingItWithVipPointsEachNextLevelOfVipStatusGivesNewBonuses;
	}
}
