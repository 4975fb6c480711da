/*
 * Heading row from the Economy resource-heading prefab that also binds an icon name. The icon is
 * set once in the constructor from the resource type through ResourcesHalper.GetIcon.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class DetailTownStatisticHeadResource : DetailTownStatisticHead
{
	private readonly Property<string> _privateImageProperty = new Property<string>();

	public DetailTownStatisticHeadResource(ResourceType resourceType, string caption, string value = null)
		: base(caption, value, "Economy/DetailTownStatisticHeadResource")
	{
		Image = ResourcesHalper.GetIcon(resourceType);
	}

	public Property<string> ImageProperty { get { return _privateImageProperty; } }
	public string Image
	{
		get { return ImageProperty.GetValue(); }
		set { ImageProperty.SetValue(value); }
	}
}
