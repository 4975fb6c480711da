/*
 * Builds a clan emblem by picking from three containers: icon, shape (form) and colour. It
 * previews the result as a crest texture over a background texture. CreateControls restores an
 * existing "icon;form;color;x" string from the dialog data, or falls back to the containers'
 * default selections. It then attaches ItemSelectedHandler to all three containers. The form list
 * depends on the chosen colour, so a colour pick refreshes the forms and redraws the background.
 * In save mode it also loads the IncreasedGerb item for the apply and buy-and-apply buttons. These
 * send the emblem string to the server, while Create only selects it locally.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;

public class AllianceCrestEditDialogContent : AllianceChangeInfoControl
{
    #region Properties
    private readonly EZData.Property<Texture2D> _privateCrestProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> CrestProperty
    {
        get { return _privateCrestProperty; }
    }
    public Texture2D Crest
    {
        get { return CrestProperty.GetValue(); }
        set { CrestProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateBackgroundProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> BackgroundProperty
    {
        get { return _privateBackgroundProperty; }
    }
    public Texture2D Background
    {
        get { return BackgroundProperty.GetValue(); }
        set { BackgroundProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateCreateButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> CreateButtonTextProperty
    {
        get { return _privateCreateButtonTextProperty; }
    }
    public string CreateButtonText
    {
        get { return CreateButtonTextProperty.GetValue(); }
        set { CreateButtonTextProperty.SetValue(value); }
    }



    private readonly EZData.Property<int> _privateItemCountProperty = new EZData.Property<int>();
    public EZData.Property<int> ItemCountProperty
    {
        get { return _privateItemCountProperty; }
    }
    public int ItemCount
    {
        get { return ItemCountProperty.GetValue(); }
        set { ItemCountProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateItemCountTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ItemCountTextProperty
    {
        get { return _privateItemCountTextProperty; }
    }
    public string ItemCountText
    {
        get { return ItemCountTextProperty.GetValue(); }
        set { ItemCountTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateItemBlockTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ItemBlockTextProperty
    {
        get { return _privateItemBlockTextProperty; }
    }
    public string ItemBlockText
    {
        get { return ItemBlockTextProperty.GetValue(); }
        set { ItemBlockTextProperty.SetValue(value); }
    }



    private readonly EZData.Property<string> _privateItemPriceTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ItemPriceTextProperty
    {
        get { return _privateItemPriceTextProperty; }
    }
    public string ItemPriceText
    {
        get { return ItemPriceTextProperty.GetValue(); ; }
        set { ItemPriceTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateApplytButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ApplytButtonTextProperty
    {
        get { return _privateApplytButtonTextProperty; }
    }
    public string ApplytButtonText
    {
        get { return ApplytButtonTextProperty.GetValue(); }
        set { ApplytButtonTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateBuyAndApplyButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> BuyAndApplyButtonTextProperty
    {
        get { return _privateBuyAndApplyButtonTextProperty; }
    }
    public string BuyAndApplyButtonText
    {
        get { return BuyAndApplyButtonTextProperty.GetValue(); }
        set { BuyAndApplyButtonTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateItemIconProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> ItemIconProperty
    {
        get { return _privateItemIconProperty; }
    }
    public Texture2D ItemIcon
    {
        get { return ItemIconProperty.GetValue(); }
        set { ItemIconProperty.SetValue(value); }
    }
    #endregion

    /// <summary>
    /// SelectedId is -1 when a container has no selection. Every submit path refuses to continue in
    /// that case.
    /// </summary>
    private AllianceCrestsContainer _icons;
    private AllianceCrestsContainer _forms;
    private AllianceCrestsContainer _colors;
    private Data.ItemData _item;
    /// <summary>
    /// Picks the prefab with the item block and turns on the item setup in CreateControls.
    /// </summary>
    private bool _saveGerb;
    /// <summary>
    /// The first dictionary item of type IncreasedGerb, filled only in save mode. It stays null
    /// otherwise.
    /// </summary>
    protected DictionaryInfo.Item _dictionaryItem;

    public AllianceCrestEditDialogContent(bool saveGerb) :
        base(saveGerb ? "AlliancePanel/AllianceCrestEditDialogWithSaveContent" : "AlliancePanel/AllianceCrestEditDialogContent")
    {
        _saveGerb = saveGerb;
    }

    #region EventHandlers
    public void CreateButtonClick()
    {
        if (_icons.SelectedId == -1 || _forms.SelectedId == -1 || _colors.SelectedId == -1)
            return;

        SoundManager.Instance.PlaySoundByName("window_close", string.Empty);

        // The emblem string is icon, form and colour ids joined by ';' with a trailing 0. For
        // example, icon 2, form 5 and colour 1 give "2;5;1;0". This is the same four-part shape
        // that CreateControls parses.
        string gerb = _icons.SelectedId + ";" + _forms.SelectedId + ";" + _colors.SelectedId + ";0";
        CoreBase.Game.AllianceManager.SelectGerb(gerb);
        PanelManager.Back();
    }

    #region BUYGERB

    public void ApplytButtonClick()
    {
        if (_icons.SelectedId == -1 || _forms.SelectedId == -1 || _colors.SelectedId == -1)
            return;

        // The unchanged check compares against the alliance's stored emblem string. A request is
        // sent only when they differ, and the dialog stays open.
        string gerb = _icons.SelectedId + ";" + _forms.SelectedId + ";" + _colors.SelectedId + ";0";
        if (gerb.Equals(CoreBase.Game.User.Alliance.Gerb))
        {
            PanelManager.OpenAlertDialog(
                Language.Message.Attention,
                Language.Message.YouHaventMadeAnyChangesToEmblemOfYourClan,
                PanelManager.Back,
                Language.Common.Close);
            return;
        }

        CoreBase.Server.Alliance.ChangeGerb(gerb, false);
    }

    public void BuyAndApplyButtonClick()
    {
        if (_dictionaryItem == null)
            return;

        // As in the name editor, money is checked before the selection. With money below
        // RealMoney, the currency prompt opens with that price.
        if (CoreBase.Game.User.Money < _dictionaryItem.RealMoney)
        {
            int price = _dictionaryItem.RealMoney;
            PanelManager.OpenNotEnoughtMoneyDialog(null, null, price);
            return;
        }

        if (_icons.SelectedId == -1 || _forms.SelectedId == -1 || _colors.SelectedId == -1)
            return;

        string gerb = _icons.SelectedId + ";" + _forms.SelectedId + ";" + _colors.SelectedId + ";0";
        if (gerb.Equals(CoreBase.Game.User.Alliance.Gerb))
        {
            PanelManager.OpenAlertDialog(
                Language.Message.Attention,
                Language.Message.YouHaventMadeAnyChangesToEmblemOfYourClan,
                PanelManager.Back,
                Language.Common.Close);
            return;
        }

        CoreBase.Server.Alliance.ChangeGerb(gerb, true);
    }

    #endregion

    #endregion

    public override void Clean()
    {
        base.Clean();

        if (_icons != null)
            _icons.ItemSelected -= ItemSelectedHandler;
        if (_forms != null)
            _forms.ItemSelected -= ItemSelectedHandler;
        if (_colors != null)
            _colors.ItemSelected -= ItemSelectedHandler;
    }

    protected virtual void AddTopSpacing()
    {
        // Virtual, so a subclass can change the gap of 286 above the containers.
        AddChild(new VBorderSpacingControl(286));
    }

    protected virtual void SetItemDescription()
    {
        ItemBlockText = string.Format("[dca563]" + Language.Alliance_PlayerIn_Dialog.WithHelpOfItemChangeClanEmblemYouCanChangeYourClanEmblem + "[-]", "[fff5bb]" + (string)Language.Items.Name[_dictionaryItem.Id] + "[-]");
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleHeight = IsFlexibleWidth = true;

        AddTopSpacing();

        CreateButtonText = Language.Common.Save;

        _icons = (AllianceCrestsContainer)AddChild(new AllianceCrestsContainer(CrestColor.ContainerType.Icons, 0));
        _forms = (AllianceCrestsContainer)AddChild(new AllianceCrestsContainer(CrestColor.ContainerType.Forms, 0));
        _colors = (AllianceCrestsContainer)AddChild(new AllianceCrestsContainer(CrestColor.ContainerType.Colors, 0));

        string gerb = Data.Get<string>("gerb");
        // The stored string must split into exactly four parts. Any other non-empty string leaves
        // the containers unset, and no preview image is drawn, since the else branch is skipped.
        // Convert.ToInt32 throws on a part that is not a number.
        if (gerb.Length > 0)
        {
            var parts = gerb.Split(';');
            if (parts.Length == 4)
            {
                string iconId = parts[0];
                string formId = parts[1];
                string colorId = parts[2];

                _icons.SelectItem(Convert.ToInt32(iconId));
                // The colour is selected before the form list is refreshed for it, because the
                // form ids are only valid within that colour's list.
                _colors.SelectItem(Convert.ToInt32(colorId));
                _forms.Refresh(Convert.ToInt32(colorId));
                _forms.SelectItem(Convert.ToInt32(formId));

                // The preview textures are set by calling the handler directly, before it is
                // attached to the containers below.
                ItemSelectedHandler(CrestColor.ContainerType.Icons, Convert.ToInt32(iconId));
                ItemSelectedHandler(CrestColor.ContainerType.Forms, Convert.ToInt32(formId));
            }
        }

        else
        {
            ItemSelectedHandler(CrestColor.ContainerType.Icons, _icons.SelectedId);
            // The forms are refreshed for the default colour before the default form's background
            // is drawn.
            _forms.Refresh(_colors.SelectedId);
            ItemSelectedHandler(CrestColor.ContainerType.Forms, _forms.SelectedId);
        }

        _icons.ItemSelected += ItemSelectedHandler;
        _forms.ItemSelected += ItemSelectedHandler;
        _colors.ItemSelected += ItemSelectedHandler;

        AddChild(IoCSetup.Resolve<AllianceSelectedCrestsBorder>());

        //BuyGerb
        if (_saveGerb)
        {
            foreach (var item in CoreBase.Game.Dictionary.Items)
            {
                if (item.Value.Type == global::Braredex.Vikings.Server.API.Dictionary.ItemType.IncreasedGerb)
                {
                    _dictionaryItem = item.Value;
                    break;
                }
            }
            // Without the item, the method returns before the item block is filled and before
            // Update() runs.
            if (_dictionaryItem == null)
            {
                return;
            }

            SetItemDescription();

            ItemPriceText = Helper.FormatNumberWithSeparator(_dictionaryItem.RealMoney, 0, ",", false);
            ApplytButtonText = Language.Common.Apply;
            BuyAndApplyButtonText = Language.Common.BuyAndApply;
            _item = DataHelper.GetUserItem(_dictionaryItem.Id);
            SetImage(ItemIconProperty, _dictionaryItem.IconURL);
            // A missing stack counts as 0, so the text reads the PlayerHas prefix plus " x0".
            ItemCount = (_item == null || _item.Count == 0) ? 0 : _item.Count;
            ItemCountText = Language.Items_Store_Dialog.PlayerHas + " x" + ItemCount;
        }

        Update();
    }

    private void ItemSelectedHandler(CrestColor.ContainerType type, int id)
    {
        string asset = string.Empty;
        if (type == CrestColor.ContainerType.Icons)
        {
            // The container ids start at 0, while the dictionary keys start one higher. Icon id 0
            // reads AllianceCrestsIcons[1].
            asset = CoreBase.Game.Dictionary.AllianceCrestsIcons[id + 1].AssetId;
        }
        else if (type == CrestColor.ContainerType.Colors)
        {
            asset = CoreBase.Game.Dictionary.AllianceCrestsColors[id + 1].AssetId;
        }
        else if (type == CrestColor.ContainerType.Forms)
        {
            // A form's asset depends on the selected colour. With colour 2 and form 4, the lookup
            // reads AllianceCrestsColors[3].Forms[5]. When the colour entry is missing, nothing
            // changes.
            var colorItem = (CrestColor)CoreBase.Game.Dictionary.AllianceCrestsColors[_colors.SelectedId + 1];
            if (colorItem == null)
                return;

            asset = colorItem.Forms[id + 1].AssetId;
            if (asset == null)
            {
                CoreBase.LogWarning("Asset is null for form id: " + (id + 1) + " of color " + (_colors.SelectedId + 1));
                return;
            }
        }

        // An entry with no asset name leaves the preview as it was.
        if (asset.Length == 0)
            return;

        if (type == CrestColor.ContainerType.Icons)
        {
            SetImage(CrestProperty, asset);
        }
        else if (type == CrestColor.ContainerType.Colors)
        {
            // A new colour rebuilds the form list and reselects the current form index within it.
            // It then recurses with Forms to redraw the background. The colour's own asset name is
            // used only for the empty check above.
            _forms.Refresh(id);
            _forms.SelectItem(_forms.SelectedId);

            ItemSelectedHandler(CrestColor.ContainerType.Forms, _forms.SelectedId);
        }
        else if (type == CrestColor.ContainerType.Forms)
        {
            SetImage(BackgroundProperty, asset);
        }
    }
}
