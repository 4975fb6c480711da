/*
 * Builds the price rows of the improve block. One holder shows a widget for each resource with a
 * positive amount; another shows one widget for each item price. Each resource widget compares its
 * amount with the city's stock and turns red when short. Clicking a short resource widget raises
 * its OpenResourceHandler, which the holder passes on as OpenResource. Item widgets are coloured
 * against the user's item count. Setting prices on either holder clears its child widgets and
 * builds them again.
 */
using System.Collections.Generic;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class BuildingImproveBlockPriceHolder : DynamicControl
{
    public EmptyHandler OpenResource;
    protected string _prefab;
    protected long _food;
    protected long _wood;
    protected long _metal;
    protected long _stone;
    protected long _silver;

    public BuildingImproveBlockPriceHolder()
        : base("Blocks/ImprovePriceInfoHolder")
    {
        // Price widgets are laid out in a row.
        _layoutType = LayoutType.Horizontal;
    }

    public void SetPrices(long food, long wood, long metal, long stone, long silver, string prefab = null)
    {
        // A null or empty prefab falls back to the default value prefab.
        if (string.IsNullOrEmpty(prefab))
        {
            prefab = "Blocks/ImprovePriceInfoValue";
        }
        _prefab = prefab;
        _food = food;
        _wood = wood;
        _metal = metal;
        _stone = stone;
        _silver = silver;
        // The stored amounts feed RebuildItems, which replaces all children.
        RebuildItems();
    }

    protected virtual void RebuildItems()
    {
        CleanChilds();

        // Zero or negative amounts get no widget, and the order is food, wood, metal, stone,
        // silver. For example, (500, 0, 200, 0, 0) gives two widgets: food and metal.
        if (_food > 0)
        {
            AddPriceWidget(_food, ResourceType.Food, _prefab);
        }

        if (_wood > 0)
        {
            AddPriceWidget(_wood, ResourceType.Wood, _prefab);
        }

        if (_metal > 0)
        {
            AddPriceWidget(_metal, ResourceType.Metal, _prefab);
        }

        if (_stone > 0)
        {
            AddPriceWidget(_stone, ResourceType.Stone, _prefab);
        }

        if (_silver > 0)
        {
            AddPriceWidget(_silver, ResourceType.Silver, _prefab);
        }
        Update();
    }

    protected void AddPriceWidget(long value, ResourceType resourceType, string prefab)
    {
        BuildingImproveBlockPriceWidget improveBlockPriceWidget = new BuildingImproveBlockPriceWidget(resourceType, value, prefab);

        // Every widget's click reaches OpenResource through this holder's OpenResourceHandler.
        improveBlockPriceWidget.OpenResourceHandler += OpenResourceHandler;

        AddChild(improveBlockPriceWidget);
    }

    public void OpenResourceHandler()
    {
        if (OpenResource != null)
            OpenResource();
    }
}

public class BuildingImproveBlockPriceItemWidget : DynamicControl
{
    public EmptyHandler OpenResourceHandler;
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    private readonly Property<string> _privateValueTextProperty = new Property<string>();
    private readonly Property<string> _privateCaptionTextProperty = new Property<string>();

    public BuildingImproveBlockPriceItemWidget()
        : base("Blocks/ImprovePriceItemInfoValue")
    {
    }

    public Property<Texture2D> ImageProperty
    {
        get
        {
            return _privateImageProperty;
        }
    }

    public Texture2D Image
    {
        get
        {
            return ImageProperty.GetValue();
        }
        set
        {
            ImageProperty.SetValue(value);
        }
    }

    public Property<string> ValueTextProperty
    {
        get
        {
            return _privateValueTextProperty;
        }
    }

    public string ValueText
    {
        get
        {
            return ValueTextProperty.GetValue();
        }
        set
        {
            ValueTextProperty.SetValue(value);
        }
    }

    public Property<string> CaptionTextProperty
    {
        get
        {
            return _privateCaptionTextProperty;
        }
    }

    public string CaptionText
    {
        get
        {
            return CaptionTextProperty.GetValue();
        }
        set
        {
            CaptionTextProperty.SetValue(value);
        }
    }

    public void OnClick()
    {
    }

    public void SetValues(int itemId, long value)
    {
        SetImage(ImageProperty, CoreBase.Game.Dictionary.Items[itemId].IconURL);
        // A user without the item counts as owning 0.
        int currentItemValue = 0;
        if (DataHelper.GetUserItem(itemId) != null)
            currentItemValue = DataHelper.GetUserItem(itemId).Count;
        // The amount is prefixed with "x" and shown in red when it exceeds the owned count; for
        // example, 5 needed with 3 owned is red.
        ValueText = string.Format("[{1}]{0}[-]", "x" + Helper.ConvertIntNumberToString(value), value > currentItemValue ? "FF0000" : "FFE49C");
        CaptionText = string.Format("[{1}]{0}[-]", Language.Items.Name[itemId], "FFE49C");
    }
}

public class BuildingImproveBlockPriceItemsHolder : DynamicControl
{
    public EmptyHandler OpenResource;
    protected Dictionary<int, long> _items;

    public BuildingImproveBlockPriceItemsHolder()
        : base("Blocks/ImprovePriceInfoHolder")
    {
        _layoutType = LayoutType.Horizontal;
    }

    public void SetPrices(Dictionary<int, long> items)
    {
        // The holder keeps the caller's dictionary itself, not a copy.
        _items = items;
        RebuildItems();
    }

    protected virtual void RebuildItems()
    {
        CleanChilds();

        // Widgets follow the dictionary's enumeration order.
        foreach (KeyValuePair<int, long> itemPrice in _items)
        {
            AddPriceWidget(itemPrice.Key, itemPrice.Value);
        }
        Update();
    }

    protected void AddPriceWidget(int itemId, long value)
    {
        BuildingImproveBlockPriceItemWidget improveBlockPriceWidget = new BuildingImproveBlockPriceItemWidget();

        improveBlockPriceWidget.OpenResourceHandler += OpenResourceHandler;
        improveBlockPriceWidget.SetValues(itemId, value);

        AddChild(improveBlockPriceWidget);
    }

    public void OpenResourceHandler()
    {
        if(OpenResource != null)
            OpenResource();
    }
}

public class BuildingImproveBlockPriceWidget : DynamicControl
{
    public EmptyHandler OpenResourceHandler;
    private readonly ResourceType _type;
    private long _value;
    private bool _isResourceRequired;
    private readonly Property<string> _privatePriceResourceIconProperty = new Property<string>();
    private readonly Property<string> _privateValueProperty = new Property<string>();

    public BuildingImproveBlockPriceWidget(ResourceType type, long value, string prefabPath)
        : base(prefabPath)
    {
        _type = type;
        _value = value;
        // The icon sprite name depends on the resource type; any other type leaves the icon unset.
        switch (_type)
        {
            case ResourceType.Food:
                PriceResourceIcon = "resource_food";
                break;
            case ResourceType.Wood:
                PriceResourceIcon = "resource_wood";
                break;
            case ResourceType.Metal:
                PriceResourceIcon = "resource_iron";
                break;
            case ResourceType.Stone:
                PriceResourceIcon = "resource_stone";
                break;
            case ResourceType.Silver:
                PriceResourceIcon = "serebro";
                break;
        }
    }

    public Property<string> PriceResourceIconProperty
    {
        get
        {
            return _privatePriceResourceIconProperty;
        }
    }

    public string PriceResourceIcon
    {
        get
        {
            return PriceResourceIconProperty.GetValue();
        }
        set
        {
            PriceResourceIconProperty.SetValue(value);
        }
    }

    public Property<string> ValueProperty
    {
        get
        {
            return _privateValueProperty;
        }
    }

    public string Value
    {
        get
        {
            return ValueProperty.GetValue();
        }
        set
        {
            ValueProperty.SetValue(value);
        }
    }

    public void OnClick()
    {
        // A click is passed on only when the city lacks this resource.
        if (!_isResourceRequired)
            return;

        if (OpenResourceHandler != null)
            OpenResourceHandler();
    }

    public void SetValue(string newValue)
    {
        Value = newValue;
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.CityManager.ResourcesChanged -= ResourcesChangedHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Each resource change in the city refreshes the amount and colour; Clean removes this
        // handler.
        CoreBase.Game.CityManager.ResourcesChanged += ResourcesChangedHandler;

        UpdateValue();
    }

    private void ResourcesChangedHandler()
    {
        UpdateValue();
    }

    private void UpdateValue()
    {
        // A negative amount is clamped to 0 before the comparison.
        if (_value < 0)
            _value = 0;
        // Strict comparison: holding exactly the amount counts as enough, so the widget stays
        // normally coloured and clicks are ignored.
        _isResourceRequired = _value > DataHelper.GetResourceCount(_type, Data.CityId);
        Value = string.Format("[{1}]{0}[-]", Helper.ConvertIntNumberToString(_value), _isResourceRequired ? "FF0000" : "FFE49C");
    }
}
