/*
 * Info popup for the gold mine in the kingdoms battle. CreateControls sets its localized speed and
 * description texts, and a close button goes back one panel. Its preferred size depends on the
 * rendered height of the description widget.
 */
using EZData;

public class WorldGoldMineKvKInfoBlock : DynamicControl
{
	#region TextProperty

	private readonly Property<string> _privateTextProperty = new Property<string>();

	public Property<string> TextProperty
	{
		get { return _privateTextProperty; }
	}

	public string Text
	{
		get { return TextProperty.GetValue(); }
		set { TextProperty.SetValue(value); }
	}

	#endregion

	#region DescriptionProperty

	private readonly Property<string> _privateDescriptionProperty = new Property<string>();

	public Property<string> DescriptionProperty
	{
		get { return _privateDescriptionProperty; }
	}

	public string Description
	{
		get { return DescriptionProperty.GetValue(); }
		set { DescriptionProperty.SetValue(value); }
	}

	#endregion

	public WorldGoldMineKvKInfoBlock() : base("World/KingdomsBattle/WorldGoldMineKvKInfoBlock")
	{
	}

	public void CloseClick()
	{
		PanelManager.Back();
	}

    /// <summary>
    /// Measures the "description" child's widget bounds and hands the rounded height to the size
    /// controller before base computes the size, so a longer text gives a taller block. Example: a
    /// height of 183.6 becomes 184.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
	        const string descriptionName = "description";
	        UnityEngine.Transform descriptionTransform = ContentTransform.Find(descriptionName);

	        int calculatedDescriptionSize = UnityEngine.Mathf.RoundToInt(NGUIMath.CalculateRelativeWidgetBounds(descriptionTransform).size.y);

	        _preferableSizeController.SetParameter(descriptionName, calculatedDescriptionSize);

			return base.PreferableSize;
        }
    }

	protected override void CreateControls()
	{
		base.CreateControls();
		
		Text = Language.Locations_Dialog.InfoGoldOfGodsMine_SpeedText;
		Description = Language.Locations_Dialog.InfoGoldOfGodsMine_Text;
	}
}
