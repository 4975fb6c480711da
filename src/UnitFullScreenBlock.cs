/*
 * Shows one picture across the whole panel. The control loads the prefab at the path given to the
 * base constructor and is made flexible in width and height. The skin name given at construction
 * is then passed to SetImage together with ImageProperty.
 */
using EZData;
using UnityEngine;

/// <summary>
/// The unit's picture (its skin) over the whole full-screen panel (UnitFullscreenContent).
/// </summary>
public class UnitFullScreenBlock : DynamicControl
{
    private readonly Property<Texture2D> _imageProperty = new Property<Texture2D>();

    public Property<Texture2D> ImageProperty { get { return _imageProperty; } }

    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    private readonly string _skin;

    public UnitFullScreenBlock(string skin) : base("BuildingsPanel/Barrack/Unit/UnitFullScreenBlock")
    {
        _skin = skin;
    }

    protected override void CreateControls()
    {
        IsFlexibleWidth = IsFlexibleHeight = true;
        base.CreateControls();

        SetImage(ImageProperty, _skin, false);
    }
}
