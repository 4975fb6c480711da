/*
 * Fullscreen unit view that stores a skin name and stretches in both directions. It sets those
 * flags before base setup, then adds a UnitFullScreenBlock resolved with that skin. The Image
 * property is exposed for binding but is not set here.
 */
using EZData;
using UnityEngine;

public class UnitFullscreenContent : DynamicControl
{
    private readonly Property<Texture2D> _imageProperty = new Property<Texture2D>();

    public Property<Texture2D> ImageProperty { get { return _imageProperty; } }

    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    private string _skin;

    public UnitFullscreenContent(string skin) : base(Constant.Prefab.EmptyControlWithBackground)
    {
        _skin = skin;
    }

    protected override void CreateControls()
    {
        IsFlexibleWidth = IsFlexibleHeight = true;
        base.CreateControls();

        AddChild(IoCSetup.Resolve<UnitFullScreenBlock>(_skin));
    }
}
