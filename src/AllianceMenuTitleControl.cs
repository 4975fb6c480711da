/*
 * Header of the alliance menu that sets its bound caption to the localized clan-menu title once
 * its controls are created.
 */
using EZData;


public class AllianceMenuTitleControl : DynamicControl
{
    #region Public full properties

	/// <summary>
	/// Backing property for the prefab binding. MenuCaption reads and writes through it.
	/// </summary>
	private readonly Property<string> _privateMenuCaptionProperty = new Property<string>();
	public Property<string> MenuCaptionProperty { get { return _privateMenuCaptionProperty; } }
	public string MenuCaption { get { return MenuCaptionProperty.GetValue(); } set { MenuCaptionProperty.SetValue(value); } }
	#endregion

	#region Constructor

	public AllianceMenuTitleControl()
		: base("AlliancePanel/AllianceMenuTitleControl")
	{

	}

	#endregion

	#region Public methods

	#endregion

	#region Protected methods

	protected override void CreateControls()
	{
		base.CreateControls();
		MenuCaption = Language.Alliance_PlayerIn_Dialog.MenuOfClan;
	}

	#endregion

	#region Private methods

	#endregion
}
