/*
 * One slot in the combination view, placed at a fixed position outside automatic layout.
 * CreateControls caches the slot's background sprites and class marker. SetEnabled then redraws
 * the slot in one of three looks: red for disabled, plain white for an empty enabled slot (type
 * 0), or white with the jewel icon, class background and tinted class marker for a filled slot.
 * The class sprite name is set on every SetEnabled call, even before the controls exist.
 */
using EZData;

using UnityEngine;

public class JewelryCombinationTile : DynamicControl
{
    /// <summary>
    /// All sprites under "TileContainer", tinted together to show whether the slot is enabled.
    /// </summary>
    private UISprite[] _tileContainer;
    /// <summary>
    /// Class marker sprite. It is shown only when the slot is enabled and holds a jewel.
    /// </summary>
    private UISprite _classSprite;

    private readonly EZData.Property<Vector3> _privatePositionProperty = new EZData.Property<Vector3>();
    private readonly EZData.Property<string> _privateClassSpriteProperty = new EZData.Property<string>();
    private readonly EZData.Property<Texture2D> _privateClassTextureProperty = new EZData.Property<Texture2D>();
    private readonly EZData.Property<Texture2D> _privateTextureProperty = new EZData.Property<Texture2D>();

    public JewelryCombinationTile(Vector3 position)
        : base("BuildingsPanel/Jewelry/Combination/CombineElement")
    {
        // The position is a bindable property, so the slot is placed by binding rather than by
        // layout, which is why it is excluded from layout.
        Position = position;
        ExcludeFromLayout = true;
    }

    #region Properties

    public Property<Vector3> PositionProperty
    {
        get { return _privatePositionProperty; }
    }

    public Vector3 Position
    {
        get { return PositionProperty.GetValue(); }
        set { PositionProperty.SetValue(value); }
    }

    public Property<string> ClassSpriteProperty
    {
        get { return _privateClassSpriteProperty; }
    }

    public string ClassSprite
    {
        get { return ClassSpriteProperty.GetValue(); }
        set { ClassSpriteProperty.SetValue(value); }
    }

    public Property<Texture2D> ClassTextureProperty
    {
        get { return _privateClassTextureProperty; }
    }

    public Texture2D ClassTexture
    {
        get { return ClassTextureProperty.GetValue(); }
        set { ClassTextureProperty.SetValue(value); }
    }

    public Property<Texture2D> TextureProperty
    {
        get { return _privateTextureProperty; }
    }

    public Texture2D Texture
    {
        get { return TextureProperty.GetValue(); }
        set { TextureProperty.SetValue(value); }
    }
    #endregion

    protected override void CreateControls()
    {
        base.CreateControls();
        _tileContainer = Instance.transform.Find("TileContainer").GetComponentsInChildren<UISprite>();
        _classSprite = Instance.transform.Find("MaterialClass").GetComponent<UISprite>();
    }

    /// <summary>
    /// Redraws the slot for the given state. type 0 means no jewel; any other value must be a key
    /// in the jewel dictionary.
    /// </summary>
    public void SetEnabled(bool enabled, int type, MaterialClassType classType)
    {
        // Textures and the class background are reset first, so a slot that goes from filled to
        // empty or disabled shows no leftover image.
        CleanTextures();
        SetImage(ClassTextureProperty, null, false);
        SetImageFromResource(ClassTextureProperty, null, false);

        // Runs before the null check, so the sprite name is kept up to date even when the controls
        // are not built yet.
        SetJewelClass(classType);

        // Before CreateControls has run, both sprite references are null, so tinting and images
        // are skipped.
        if (_tileContainer == null || _classSprite == null)
        {
            return;
        }

		if (enabled)
		{
			foreach (var tile in _tileContainer)
			{
			
			    tile.color = new Color(1f, 1f, 1f);
			}

			// A non-zero type fills the slot: the class marker is shown and tinted, and the jewel
			// icon and class background are set from the class value.
			if(type != 0)
			{
                _classSprite.gameObject.SetActive(true);

				Color color;
				NguiColorBinding.HexToColor(DataHelper.GetMaterialClassTypeColor(classType), out color);

				_classSprite.color = color;

				SetImage(TextureProperty, CoreBase.Game.Dictionary.Jewels[type].GetIconByLevel((int)classType), false);
                SetImageFromResource(ClassTextureProperty, "materialClassBackground/material_background" + (int)classType, false);

			}else
			{
				_classSprite.gameObject.SetActive(false);
			}
		}
		else
		{
			// A disabled slot is tinted red, shows no class marker and gets no new image, since
			// its textures were cleared above.
			foreach (var tile in _tileContainer)
			{
				tile.color = new Color(1f, 0f, 0f);
			}
			_classSprite.gameObject.SetActive(false);
		}
    }

	/// <summary>
	/// Picks the ClassSprite name from a fixed per-class table. For a class not listed, the
	/// previous name is kept.
	/// </summary>
	private void SetJewelClass(MaterialClassType classType)
	{
		switch (classType)
		{
            case MaterialClassType.Simple:
		        ClassSprite = "Simple";
		        break;
            case MaterialClassType.Usual:
		        ClassSprite = "Usual";
		        break;
            case MaterialClassType.Unusual:
		        ClassSprite = "Unusual";
		        break;
            case MaterialClassType.Magic:
		        ClassSprite = "Magic";
		        break;
            case MaterialClassType.Epic:
		        ClassSprite = "Legendary";
		        break;
            case MaterialClassType.Legendary:
		        ClassSprite = "Epic";
		        break;
		}
	}
}
