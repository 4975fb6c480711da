/*
 * Shows one bank present as a list entry. The constructor only stores the PresentData, and
 * CreateControls later fills the bound name, info text, count and icon from it. The info button
 * plays a click sound and opens ActiveCitySkinBoostDialog with the same present. The press start
 * and end handlers switch ClickEffectEnable on and off, so the bound click effect shows only while
 * the button is held.
 */
using Assets.Scripts.Panels.Dialogs.CityRelocation;
using System.Collections.Generic;
using Data;
using EZData;
using UnityEngine;
using Dictionary = Braredex.Vikings.Server.API.Dictionary;
using Helper = Client.Utils.Helper;

public class BankSpecialItemControl : DynamicControl
{
    /// <summary>
    /// Each bound value uses the same pattern: a private EZData property object that the view binds
    /// to, exposed read-only, plus a plain wrapper that reads and writes through it.
    /// </summary>
    private readonly EZData.Property<Texture2D> _privateIconTextureProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> IconTextureProperty { get { return _privateIconTextureProperty; } }
    public Texture2D IconTexture
    {
        get { return IconTextureProperty.GetValue(); }
        set { IconTextureProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateItemNameProperty = new EZData.Property<string>();
    public EZData.Property<string> ItemNameProperty { get { return _privateItemNameProperty; } }
    public string ItemName
    {
        get { return ItemNameProperty.GetValue(); }
        set { ItemNameProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateDetailInfoTextProperty = new EZData.Property<string>();
    public EZData.Property<string> DetailInfoTextProperty { get { return _privateDetailInfoTextProperty; } }
    public string DetailInfoText
    {
        get { return DetailInfoTextProperty.GetValue(); }
        set { DetailInfoTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateCountTextProperty = new EZData.Property<string>();
    public EZData.Property<string> CountTextProperty { get { return _privateCountTextProperty; } }
    public string CountText
    {
        get { return CountTextProperty.GetValue(); }
        set { CountTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();
    public EZData.Property<bool> ClickEffectEnableProperty { get { return _privateClickEffectEnableProperty; } }
    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    private readonly PresentData _presentData;

    public BankSpecialItemControl(PresentData present)
        : base("BankPanel/BankSpecialItemControl")
    {
        _presentData = present;
    }

    public void InfoBtnClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
        var data = new PanelData();
        // The present is handed to the dialog inside PanelData under the "presentData" key.
        data.Set("presentData", _presentData);
        PanelManager.Instance.OpenPanel(typeof(ActiveCitySkinBoostDialog), data);
    }

    public void InfoBtnOnPressStart()
    {
        ClickEffectEnable = true;
    }

    public void InfoBtnOnPressEnd()
    {
        ClickEffectEnable = false;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        ItemName = (string)Language.Items.Name[_presentData.ItemId];
        DetailInfoText = Language.Bank_Dialog.MoreInfoOnItemBonuses;
        // The count label is an "x" prefix followed by the present's Value formatted with
        // digit-group separators by Helper.FormatNumberWithSeparator.
        CountText = "x" + Helper.FormatNumberWithSeparator(_presentData.Value);
        // The icon is requested only when the item dictionary has this ItemId; otherwise
        // IconTexture keeps its default while the name and texts above are still set.
        if (CoreBase.Game.Dictionary.Items.ContainsKey(_presentData.ItemId))
        {
            SetImage(IconTextureProperty, CoreBase.Game.Dictionary.Items[_presentData.ItemId].IconURL);
        }
    }
}
