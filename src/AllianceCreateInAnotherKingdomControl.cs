/*
 * Info control shown when a clan cannot be created in another kingdom. CreateControls sets the
 * title, description and map-button texts. It also fills the kingdom id, name and wonder icon for
 * the kingdom whose id matches the Z coordinate of the user's current city. The button switches
 * the GUI to the kingdoms map and closes all panels.
 */
using Data;
using EZData;
using UnityEngine;

public class AllianceCreateInAnotherKingdomControl : DynamicControl
{
	/// <summary>
	/// Bindable backing values. Each public wrapper property of the same name reads and writes
	/// through one of these.
	/// </summary>
	private readonly Property<string> _privateTitleProperty = new Property<string>();

	private readonly Property<string> _privateDescriptionProperty = new Property<string>();

	private readonly Property<Texture2D> _privateKingdomIconProperty = new Property<Texture2D>();

	private readonly Property<string> _privateKingdomNameProperty = new Property<string>();

	private readonly Property<string> _privateKingdomIdProperty = new Property<string>();

	private readonly Property<string> _privateKingdomsMapBtnTextProperty = new Property<string>();

	public string Description
	{
		get
		{
			return this.DescriptionProperty.GetValue();
		}
		set
		{
			this.DescriptionProperty.SetValue(value);
		}
	}

	public Property<string> DescriptionProperty
	{
		get
		{
			return this._privateDescriptionProperty;
		}
	}

	public Texture2D KingdomIcon
	{
		get
		{
			return this.KingdomIconProperty.GetValue();
		}
		set
		{
			this.KingdomIconProperty.SetValue(value);
		}
	}

	public string KingdomId
	{
		get
		{
			return this.KingdomIdProperty.GetValue();
		}
		set
		{
			this.KingdomIdProperty.SetValue(value);
		}
	}

	public Property<string> KingdomIdProperty
	{
		get
		{
			return this._privateKingdomIdProperty;
		}
	}

	public Property<Texture2D> KingdomIconProperty
	{
		get
		{
			return this._privateKingdomIconProperty;
		}
	}

	public string KingdomName
	{
		get
		{
			return this.KingdomNameProperty.GetValue();
		}
		set
		{
			this.KingdomNameProperty.SetValue(value);
		}
	}

	public Property<string> KingdomNameProperty
	{
		get
		{
			return this._privateKingdomNameProperty;
		}
	}

	public string KingdomsMapBtnText
	{
		get
		{
			return this.KingdomsMapBtnTextProperty.GetValue();
		}
		set
		{
			this.KingdomsMapBtnTextProperty.SetValue(value);
		}
	}

	public Property<string> KingdomsMapBtnTextProperty
	{
		get
		{
			return this._privateKingdomsMapBtnTextProperty;
		}
	}

	public string Title
	{
		get
		{
			return this.TitleProperty.GetValue();
		}
		set
		{
			this.TitleProperty.SetValue(value);
		}
	}

	public Property<string> TitleProperty
	{
		get
		{
			return this._privateTitleProperty;
		}
	}

	public AllianceCreateInAnotherKingdomControl() : base("AlliancePanel/AllianceCreateInAnotherKingdomControl")
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		this.Title = Language.KingdomsWar.YouCannotCreateClanInAnotherKingdom;
		this.Description = Language.KingdomsWar.YouCannotCreateClanInAnotherKingdom_Text;
		// The kingdom fields are filled only when the city's Z coordinate is a known kingdom id.
		// Otherwise the id, name and icon stay unset, while the title, description and button text
		// are still shown.
		if (CoreBase.Game.KingdomManager.KingdomsById.ContainsKey(CoreBase.Game.User.CurrentCity.Point.Z))
		{
			this.KingdomId = CoreBase.Game.User.CurrentCity.Point.Z.ToString();
			KingdomData item = CoreBase.Game.KingdomManager.KingdomsById[CoreBase.Game.User.CurrentCity.Point.Z];
			this.KingdomName = item.Name;
			// The icon comes from the wonder data looked up by the kingdom's WonderType, not from
			// the kingdom record itself.
			this.SetImage(this.KingdomIconProperty, DataHelper.GetWonderById(item.WonderType).WonderMapIcon, false);
		}
		this.KingdomsMapBtnText = Language.Common.KingdomsMapBtn;
	}

	public void KingdomsMapBtnClick()
	{
		// The switch is skipped only when no panel is visible and either a panel is still opening
		// or the view is already the kingdoms map. If any panel is visible, it always proceeds,
		// even when that view is already current.
		if (!PanelManager.Instance.IsAnyPanelVisible && (PanelManager.Instance.IsPanelOpening || ViewSwitcher.Instance.CurrentViewType == GUILocationType.Kingdoms))
		{
			return;
		}
		CoreBase.GuiManager.ChangeLocation(GUILocationType.Kingdoms);
		// Every open panel is closed, including the one holding this control.
		PanelManager.CloseAll();
	}
}
