/*
 * The title being given in the confirmation alert (PanelData "dignityId"): its picture and name.
 */
using Braredex.Vikings.Server.API.Dictionary;
using EZData;
using UnityEngine;

public class DignityAlertControl : DynamicControl
{
    private readonly Property<string> _privateNameProperty = new Property<string>();
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();

    public DignityAlertControl() : base("AlertDialog/DignityAlertControl")
    {
    }

    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    public Property<Texture2D> ImageProperty { get { return _privateImageProperty; } }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Data falls back to the nearest parent's PanelData, so the id comes from the panel that
        // holds this control.
        var dignityId = Data.Get<DignityId>("dignityId");
        // The name is read from the language table by the id's numeric value, whether or not the
        // dictionary lookup below finds the title.
        Name = (string)Language.PlaceOfPower_Title_Dialog.Titles_Name[(int)dignityId];

        DictionaryInfo.Dignity dignity;
        // Without a dictionary entry for the id, no image is set, so ImageProperty keeps its value
        // (null on a new control).
        if (CoreBase.Game.Dictionary.Dignities.TryGetValue(dignityId, out dignity))
            SetImage(ImageProperty, dignity.Image);
    }
}
