using EZData;
using UnityEngine;

/// <summary>
/// One tile of an AllianceCrestsContainer row: the image of an emblem icon, a form or a colour.
/// A tap tells the row's AllianceUIListBox (Clicked, with the tile's widget), which centres and
/// selects it.
/// </summary>
public class AllianceCrestItem : DynamicControl
{
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    public Property<Texture2D> ImageProperty { get { return _privateImageProperty; } }
    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    public event ParameterHandler<UIWidget> Clicked;

    private string _asset;

    public AllianceCrestItem(string asset) : base("AlliancePanel/AllianceCrestItem")
    {
        _asset = asset;
    }

    /// <summary>Shows another asset in the tile (the forms of another colour).</summary>
    public void SetAsset(string asset)
    {
        _asset = asset;
        if (IsCreated && !string.IsNullOrEmpty(asset))
            SetImage(ImageProperty, asset);
    }

    public void Click()
    {
        if (Clicked != null)
            Clicked(UIWidget);
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        SetAsset(_asset);
    }
}
