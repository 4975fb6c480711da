/*
 * A category heading control whose bindable Title text is set once from the constructor argument.
 */
using Ninject;

public class CraftCategoryTitle : DynamicControl
{
	/// <summary>
	/// The title is only stored in the bound property; nothing else in this control reads it.
	/// </summary>
	public CraftCategoryTitle(string title)
		:base("BuildingsPanel/Blacksmith/Craft/CraftItemsCategoryTitle")
	{
		Title = title;
	}

	private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();

	public EZData.Property<string> TitleProperty
	{
		get { return _privateTitleProperty; }
	}

	public string Title
	{
		get { return TitleProperty.GetValue(); }
		set { TitleProperty.SetValue(value); }
	}
}
