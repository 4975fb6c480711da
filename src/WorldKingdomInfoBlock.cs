/*
 * Block with a fixed opponent title, set in the constructor.
 */
using EZData;
using UnityEngine;

public class WorldKingdomInfoBlock : DynamicControl
{
	#region TitleProperty

	private readonly Property<string> _privateTitleProperty = new Property<string>();

	public Property<string> TitleProperty
	{
		get { return _privateTitleProperty; }
	}

	public string Title
	{
		get { return TitleProperty.GetValue(); }
		set { TitleProperty.SetValue(value); }
	}

	#endregion

	public WorldKingdomInfoBlock() : base("World/KingdomsBattle/WorldKingdomInfoBlock")
	{
		Title = Language.KingdomsWar.YourOpponentInCompetition;
	}

    /// <summary>
    /// Reports the "Title" widget's truncated height to the size controller as "messageHeight", so
    /// the block grows with the title's rendered height.
    /// </summary>
    public override Point PreferableSize
    {
		get
		{
			Transform messageTransform = Instance.transform.Find("Title");
			var bounds = NGUIMath.CalculateRelativeWidgetBounds(messageTransform);
			var bodyHeight = (int)bounds.size.y;
			_preferableSizeController.SetParameter("messageHeight", bodyHeight);
			return base.PreferableSize;
		}
	}
}
