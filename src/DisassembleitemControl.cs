/*
 * Confirmation body that shows the supplied text. Yes asks the server to destroy the armor,
 * choosing the request by whether the item is equipped. No only plays the close sound and pops the
 * panel.
 */
using Data;
using UnityEngine;
using EZData;

public class DisassembleitemControl : DynamicControl
{
    private ArmorData _armorData;
    private readonly string _text;
    private bool _equiped;

    private readonly Property<string> _privateTextProperty = new Property<string>();

    public DisassembleitemControl(ArmorData data, string text, bool isEquiped) : base("DissasembleItemContent")
    {
        _armorData = data;
        _text = text;
        _equiped = isEquiped;
    }

    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string InformationText
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }


    protected override void CreateControls()
    {
        base.CreateControls();
        InformationText = _text;
    }

    public void YesClick()
    {
        // Two Back calls pop two panels, this dialog and the one under it, before the destroy
        // sound plays and the request is sent.
        PanelManager.Back();
        PanelManager.Back();
        SoundManager.Instance.PlaySoundByName("thing_destroyed", false, string.Empty);
        // An equipped item is addressed by its hero slot id and an unequipped one by its armor
        // key, both in the user's current city.
        if(_equiped)
            CoreBase.Server.Craft.DestoryArmorOnHero(CoreBase.Game.User.CurrentCityId, _armorData.SlotId);
        else
            CoreBase.Server.Craft.DestroyArmor(CoreBase.Game.User.CurrentCityId, _armorData.Key);
    }


    public void NoClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
        PanelManager.Back();
    }
}
