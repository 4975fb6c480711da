/*
 * Builds the icon block for one jewel at one material class: the class-level icon, the jewel name,
 * the class label, and a count whose colour depends on how many the player holds. The constructor
 * fills the bindings. CreateControls later colours the class sprite from the stored class.
 * PreferableSize passes HideCountBlock to the size controller, so the layout can take the hidden
 * count into account.
 */
using DictionaryInfo;
using static Language;
using Helper = Client.Utils.Helper;
using Braredex.Vikings.Server.API.Dictionary;

public class JewelryInformationIcon : DynamicControl
{
    #region Instance Fields

    private readonly EZData.Property<bool> _privateHideCountBlockProperty = new EZData.Property<bool>();
    private readonly EZData.Property<UnityEngine.Texture2D> _privateImageProperty = new EZData.Property<UnityEngine.Texture2D>();
    private readonly EZData.Property<string> _privateStoneCountProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateStoneNameProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateStoneTypeProperty = new EZData.Property<string>();
    /// <summary>
    /// Found inside the prefab during CreateControls, so it is only set after that method has run.
    /// </summary>
    private UISprite _classSprite;

    /// <summary>
    /// Stored for CreateControls, which runs after the constructor and needs the class to choose
    /// the sprite colour.
    /// </summary>
    protected MaterialClassType _classType;

    #endregion Instance Fields

    #region Constructors

    public JewelryInformationIcon(Jewel jewel, MaterialClassType classType, bool countEnabled, int count = 0)
        : base("BuildingsPanel/Jewelry/JewelInfo/JewelryStoneDetailsIconBlock")
    {
        _classType = classType;
        // The class enum's integer value is used both as the icon level here and as the index into
        // Material_Types below.
        SetImage(ImageProperty, jewel.GetIconByLevel((int)classType));
        StoneName = jewel.Name;
        StoneType = (string)Forge_Dialog.Material_Types[(int)classType];
        // Counts of 4 or more, and any Legendary stone, get the [FFE49C] colour tag; lower counts
        // get [FF0000]. For example, count 3 of a non-Legendary class is tagged [FF0000], then
        // "x", then the number formatted by Helper with "," as separator. The threshold of 4 is
        // the same stock that JewleryCombineButtons requires before enabling fusion.
        if (count >= 4 || classType == MaterialClassType.Legendary)
            StoneCount = string.Format("[FFE49C]x{0}", Helper.FormatNumberWithSeparator(count, 0, ",", false));
        else
           StoneCount = string.Format("[FF0000]x{0}", Helper.FormatNumberWithSeparator(count, 0, ",", false));
        // Passing false for countEnabled hides the count block, but the count string is still
        // built above.
        HideCountBlock = !countEnabled;
    }

    #endregion Constructors

    #region Public Instance Methods

    /// <summary>
    /// Gets access to HideCountBlockProperty.
    /// </summary>
    public EZData.Property<bool> HideCountBlockProperty
    {
        get { return _privateHideCountBlockProperty; }
    }

    /// <summary>
    /// Gets or sets HideCountBlock.
    /// </summary>
    public bool HideCountBlock
    {
        get { return HideCountBlockProperty.GetValue(); }
        set { HideCountBlockProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to ImageProperty.
    /// </summary>
    public EZData.Property<UnityEngine.Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    /// <summary>
    /// Gets or sets Image.
    /// </summary>
    public UnityEngine.Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to StoneCountProperty.
    /// </summary>
    public EZData.Property<string> StoneCountProperty
    {
        get { return _privateStoneCountProperty; }
    }

    /// <summary>
    /// Gets or sets StoneCount.
    /// </summary>
    public string StoneCount
    {
        get { return StoneCountProperty.GetValue(); }
        set { StoneCountProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to StoneNameProperty.
    /// </summary>
    public EZData.Property<string> StoneNameProperty
    {
        get { return _privateStoneNameProperty; }
    }

    /// <summary>
    /// Gets or sets StoneName.
    /// </summary>
    public string StoneName
    {
        get { return StoneNameProperty.GetValue(); }
        set { StoneNameProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to StoneTypeProperty.
    /// </summary>
    public EZData.Property<string> StoneTypeProperty
    {
        get { return _privateStoneTypeProperty; }
    }

    /// <summary>
    /// Gets or sets StoneType.
    /// </summary>
    public string StoneType
    {
        get { return StoneTypeProperty.GetValue(); }
        set { StoneTypeProperty.SetValue(value); }
    }

    #endregion Public Instance Methods

    #region  Instance Methods

    /// <summary>
    /// Pushes the current HideCountBlock value into the size controller before every read, so
    /// toggling the flag changes the reported size.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            _preferableSizeController.SetParameter("HideCountBlock", HideCountBlock);
            return base.PreferableSize;
        }
    }
    
    protected override void CreateControls()
    {
        base.CreateControls();
        // Needs Instance, so it follows base.CreateControls; if the prefab lacks this path,
        // Unity's Find returns null.
        _classSprite = Instance.transform.Find("BackUp/IconBack/MaterialClass").GetComponent<UISprite>();
        UnityEngine.Color color;
        // DataHelper supplies the class colour as a hex string, which is converted into a Unity
        // Color for the sprite.
        NguiColorBinding.HexToColor(DataHelper.GetMaterialClassTypeColor(_classType), out color);
        _classSprite.color = color;
    }
    #endregion Instance Methods
}
