/*
 * Base for upgrade panels, holding the bindable texts, resource prices, timing, donate option and
 * improve-button state that the "Blocks/Improve" prefab, or another given prefab, displays.
 * Subclasses fill these fields and override the empty click handlers. GetPriceValue turns a
 * resource cost into display text, marking costs above the city's current stock. ContentTransform
 * sends child content to the prefab's Table object.
 */
using Data;
using Veltelix;
using Braredex.Vikings.Server.API;
using UnityEngine;
using Dictionary = Braredex.Vikings.Server.API.Dictionary;

public abstract class ImproveBlock : BaseBlock
{
    protected ImproveBlock(string prefabPath = "Blocks/Improve") : base(prefabPath) { }
    /// <summary>
    /// Empty hooks: a subclass that does not override one leaves that action doing nothing.
    /// </summary>
    public virtual void ImproveClick()
    {
    }
    public virtual void PriceHolderClick()
    {
    }
    public virtual void DonateImproveClick()
    {
    }
    /// <summary>
    /// Child content goes under the instance's child named Table. Unity's Transform.Find returns
    /// null if the prefab has no such child.
    /// </summary>
    public override Transform ContentTransform
    {
        get
        {
            return Instance.transform.Find("Table");
        }
    }
    /// <summary>
    /// Formats a cost for one resource type. Example: a count of 500 with 300 in stock becomes the
    /// formatted 500 wrapped in [FF0000] and [-]. A count of 200 with the same stock is returned
    /// plain.
    /// </summary>
    protected string GetPriceValue(Dictionary.ResourceType type, long count, CityData city = null)
    {
        // Without a city, the user's current city is used, so callers pricing for another city
        // must pass theirs.
        if (city == null)
        {
            city = CoreBase.Game.User.CurrentCity;
        }

        // Negative costs are shown as zero. A clamped zero is marked only when the reported stock
        // is itself below zero.
        if (count < 0)
        {
            count = 0;
        }

        string priceString = Helper.ConvertIntNumberToString(count);
        // A cost equal to the stock counts as affordable, since only a strictly greater cost is
        // marked.
        if (count > DataHelper.GetResourceCount(type, city.Id))
        {
            priceString = string.Format("[FF0000]{0}[-]", priceString);
        }

        return priceString;
    }
    #region Bindable fields

    private readonly EZData.Property<string> _privateImproveTextProperty = new EZData.Property<string>();

    public EZData.Property<string> ImproveTextProperty
    {
        get { return _privateImproveTextProperty; }
    }

    public string ImproveText
    {
        get { return ImproveTextProperty.GetValue(); }
        set { ImproveTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Prices are strings so they can carry color markup such as the text GetPriceValue returns.
    /// </summary>
    private readonly EZData.Property<string> _privateFoodPriceProperty = new EZData.Property<string>();

    public EZData.Property<string> FoodPriceProperty
    {
        get { return _privateFoodPriceProperty; }
    }

    public string FoodPrice
    {
        get { return FoodPriceProperty.GetValue(); }
        set { FoodPriceProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateWoodPriceProperty = new EZData.Property<string>();

    public EZData.Property<string> WoodPriceProperty
    {
        get { return _privateWoodPriceProperty; }
    }

    public string WoodPrice
    {
        get { return WoodPriceProperty.GetValue(); }
        set { WoodPriceProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateMetalPriceProperty = new EZData.Property<string>();

    public EZData.Property<string> MetalPriceProperty
    {
        get { return _privateMetalPriceProperty; }
    }

    public string MetalPrice
    {
        get { return MetalPriceProperty.GetValue(); }
        set { MetalPriceProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateStonePriceProperty = new EZData.Property<string>();

    public EZData.Property<string> StonePriceProperty
    {
        get { return _privateStonePriceProperty; }
    }

    public string StonePrice
    {
        get { return StonePriceProperty.GetValue(); }
        set { StonePriceProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateSilverPriceProperty = new EZData.Property<string>();

    public EZData.Property<string> SilverPriceProperty
    {
        get { return _privateSilverPriceProperty; }
    }

    public string SilverPrice
    {
        get { return SilverPriceProperty.GetValue(); }
        set { SilverPriceProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateLeftTextProperty = new EZData.Property<string>();

    public EZData.Property<string> LeftTextProperty
    {
        get { return _privateLeftTextProperty; }
    }

    public string LeftText
    {
        get { return LeftTextProperty.GetValue(); }
        set { LeftTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateImproveTimeProperty = new EZData.Property<string>();

    public EZData.Property<string> ImproveTimeProperty
    {
        get { return _privateImproveTimeProperty; }
    }

    public string ImproveTime
    {
        get { return ImproveTimeProperty.GetValue(); }
        set { ImproveTimeProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateImproveButtonTextProperty = new EZData.Property<string>();

    public EZData.Property<string> ImproveButtonTextProperty
    {
        get { return _privateImproveButtonTextProperty; }
    }

    public string ImproveButtonText
    {
        get { return ImproveButtonTextProperty.GetValue(); }
        set { ImproveButtonTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateRightTextProperty = new EZData.Property<string>();

    public EZData.Property<string> RightTextProperty
    {
        get { return _privateRightTextProperty; }
    }

    public string RightText
    {
        get { return RightTextProperty.GetValue(); }
        set { RightTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateDonateIconImageProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> DonateIconImageProperty
    {
        get { return _privateDonateIconImageProperty; }
    }

    public Texture2D DonateIconImage
    {
        get { return DonateIconImageProperty.GetValue(); }
        set { DonateIconImageProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateDonatePriceProperty = new EZData.Property<string>();

    public EZData.Property<string> DonatePriceProperty
    {
        get { return _privateDonatePriceProperty; }
    }

    public string DonatePrice
    {
        get { return DonatePriceProperty.GetValue(); }
        set { DonatePriceProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateDonateImproveButtonTextProperty = new EZData.Property<string>();

    public EZData.Property<string> DonateImproveButtonTextProperty
    {
        get { return _privateDonateImproveButtonTextProperty; }
    }

    public string DonateImproveButtonText
    {
        get { return DonateImproveButtonTextProperty.GetValue(); }
        set { DonateImproveButtonTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Plain flag: nothing in this class sets it, so it changes only when assigned from outside.
    /// </summary>
    private readonly EZData.Property<bool> _privateCanImproveProperty = new EZData.Property<bool>();

    public EZData.Property<bool> CanImproveProperty
    {
        get { return _privateCanImproveProperty; }
    }

    public bool CanImprove
    {
        get { return CanImproveProperty.GetValue(); }
        set { CanImproveProperty.SetValue(value); }
    }

    /// <summary>
    /// Exposes the improve button's GameObject as a bindable value, alongside its text.
    /// </summary>
    private readonly EZData.Property<GameObject> _privateImproveButtonGameObjectProperty = new EZData.Property<GameObject>();

    public EZData.Property<GameObject> ImproveButtonGameObjectProperty
    {
        get { return _privateImproveButtonGameObjectProperty; }
    }

    public GameObject ImproveButtonGameObject
    {
        get { return ImproveButtonGameObjectProperty.GetValue(); }
        set { ImproveButtonGameObjectProperty.SetValue(value); }
    }

    /// <summary>
    /// A flag and text pair for a competition bonus time display; neither is set in this class.
    /// </summary>
    private readonly EZData.Property<bool> _privateCompetitionBonusTimeProperty = new EZData.Property<bool>();

    public EZData.Property<bool> CompetitionBonusTimeProperty
    {
        get { return _privateCompetitionBonusTimeProperty; }
    }

    public bool CompetitionBonusTime
    {
        get { return CompetitionBonusTimeProperty.GetValue(); }
        set { CompetitionBonusTimeProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateCompetitionBonusTimeValueProperty = new EZData.Property<string>();

    public EZData.Property<string> CompetitionBonusTimeValueProperty
    {
        get { return _privateCompetitionBonusTimeValueProperty; }
    }

    public string CompetitionBonusTimeValue
    {
        get { return CompetitionBonusTimeValueProperty.GetValue(); }
        set { CompetitionBonusTimeValueProperty.SetValue(value); }
    }
    #endregion
}
