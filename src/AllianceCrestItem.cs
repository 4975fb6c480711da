using EZData;
using UnityEngine;

/// <summary>
/// One crest part (an icon, a form or a colour) in a crest container's list; a tap on it asks the
/// list (AllianceUIListBox) to bring it to the middle and select it.
/// </summary>
public class AllianceCrestItem : DynamicControl
{
    public event ParameterHandler<UIWidget> Clicked;

    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    public Property<Texture2D> ImageProperty { get { return _privateImageProperty; } }
    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    private readonly string _asset;

    public AllianceCrestItem(string asset)
        : base("Alliance/Crest/CrestItem")
    {
        _asset = asset;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        SetImage(ImageProperty, _asset);
    }

    public void Click()
    {
        if (Clicked != null)
            Clicked(UIWidget);
    }
}
