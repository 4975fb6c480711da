/*
 * Message block whose text comes from a caller-supplied localization format, filled with the bold,
 * colored name of the slow castle relocation item. It offers buttons to open the alliance panel or
 * go back. It reports its text height for sizing.
 */
using System;
using System.Collections.Generic;
using EZData;
using UnityEngine;

using Dictionary = Braredex.Vikings.Server.API.Dictionary;

public class WorldKingdomsBattleAllianceBlock : DynamicControl
{
	/// <summary>
	/// Protected so derived blocks can reuse the same colors.
	/// </summary>
	protected const string TextColor = "[dca563]";
	protected const string ItemColor = "[ffe49c]";

	private string _localizationText;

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
	
	public WorldKingdomsBattleAllianceBlock(string localizationText) : base("World/KingdomsBattle/WorldKingdomsBattleAllianceBlock")
	{
		_localizationText = localizationText;
	}

    /// <summary>
    /// Opens AlliancePanel with tabIndex set to 1 in its panel data.
    /// </summary>
    public void AlliancesBtnClick()
    {
        var data = new PanelData();

		data.Set("tabIndex", 1);
        PanelManager.Instance.OpenPanel(typeof(AlliancePanel), data, -1f);
    }

	public void CloseBtnClick()
	{
		PanelManager.Back();
	}
	
    public override Point PreferableSize
    {
        get
        {
			Transform messageTransform = Instance.transform.Find("Text");
			var bounds = NGUIMath.CalculateRelativeWidgetBounds(messageTransform);
			var bodyHeight = (int)bounds.size.y;
			_preferableSizeController.SetParameter("messageHeight", bodyHeight);
			return base.PreferableSize;
        }
    }

	protected override void CreateControls()
	{
		base.CreateControls();
		DictionaryInfo.Item item = DataHelper.GetItemInfo(Dictionary.ItemType.MoveCastleItemSlowly);

		// The supplied text is the format string, so its {0} receives the name; a text without {0}
		// shows no name.
		Text = String.Format(TextColor + _localizationText + "[-]", ItemColor + "[b]" + Language.Items.Name[item.Id] + "[/b][-]");
	}
}
