/*
 * Builds one bonus row with an icon, a label, and current and next values as colored markup
 * strings, all held in bindable properties that the "Blocks/BonusItem" prefab displays. The
 * constructor resolves a helper from the IoC container, and that helper supplies the colors, the
 * plus sign, the distance suffix and the preferred size, so the row's look depends on whichever
 * helper is registered. Subclasses turn raw numbers into value strings with GetStringByValueType.
 * The IsScrollBar flag is read during formatting, so it must be set before formatting to get the
 * right color.
 */
using System.Text;
using UnityEngine;

public class BonusBlockItem : DynamicControl
{
    /// <summary>
    /// Resolved once in the constructor and never replaced. Every formatting and sizing call goes
    /// through it, so it must be registered in the container before any row is created.
    /// </summary>
    protected IBonusBlockItemHelper _helper;
    /// <summary>
    /// Lets the helper adjust or replace the size the base control computes, so layout code asking
    /// this row for its size gets the helper's answer.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            return _helper.PreferableSize(this, base.PreferableSize);
        }
    }
    /// <summary>
    /// Selects how GetStringByValueType formats a number. General shows only the next value with no
    /// difference part. Km appends the helper's distance text and always starts in the default
    /// color. Percentage changes the formatter's last argument.
    /// </summary>
    protected enum BonusValueType
    {
        None,
        Number,
        Percentage,
        Km,
        General,
        Text,
        Plain
    }
    protected BonusBlockItem() : base("Blocks/BonusItem")
    {
        _helper = IoCSetup.Resolve<IBonusBlockItemHelper>();
    }
    /// <summary>
    /// Returns markup for a value and, when it changes, the step to the next value. Example with
    /// Number, value 10, nextValue 15 and needPlus: the difference 5 and the next value are both
    /// non-zero, so the result is the default color tag, the plus sign and the formatted 10, a
    /// closing [-], then the improve color tag, " + " and the formatted 5, closed again. With
    /// General, the same input gives only the formatted 15 in the without-progress color, unless
    /// IsScrollBar is set.
    /// </summary>
    protected virtual string GetStringByValueType(float value, float nextValue, BonusValueType valueType, bool needPlus,
        bool needX = false)
    {
        // Any negative current value yields an empty string, so nothing shows even if nextValue is
        // valid.
        if (value < 0f)
        {
            return string.Empty;
        }
        string plusSign = needPlus ? _helper.PlusSign : string.Empty;
        // A falling value gets a single space instead of " + ", so the negative difference is
        // printed as the formatter renders it.
        string plusNextSign = nextValue > value ? " + " : " ";
        string xSign = needX ? "x" : string.Empty;

        float nextBonus = nextValue - value;
        // The next part is skipped for General rows, when the two values are approximately equal,
        // and when the next value is approximately zero. Mathf.Approximately tolerates only tiny
        // float error, so small real changes still count.
        bool isNextBoni = valueType != BonusValueType.General && !Mathf.Approximately(nextBonus, 0f) && !Mathf.Approximately(nextValue, 0f);

        StringBuilder stringBuilder = new StringBuilder();
        // Rows that show a change, distance rows and scroll-bar rows start in the default color.
        // Everything else uses the color meant for a value without progress.
        stringBuilder.AppendFormat("[{0}]", isNextBoni || valueType == BonusValueType.Km || IsScrollBar
            ? _helper.DefaultColor
            : _helper.ImproveColorWithoutProgress);
        stringBuilder.AppendFormat("{0}{1}{2}", xSign, plusSign,
            Helper.FormatNumberWithSeparator(valueType == BonusValueType.General ? nextValue : value, 0, ",",
                valueType == BonusValueType.Percentage));
        if (valueType == BonusValueType.Km)
        {
            stringBuilder.Append(_helper.Distance);
        }
        // Closes the color tag opened above, so the optional next part starts its own color.
        stringBuilder.Append("[-]");
        if (isNextBoni)
        {
            stringBuilder.AppendFormat("[{0}]", _helper.ImproveColor);
            stringBuilder.AppendFormat(plusNextSign + "{0}",
                Helper.FormatNumberWithSeparator(nextBonus, 0, ",", valueType == BonusValueType.Percentage));
            if (valueType == BonusValueType.Km)
            {
                stringBuilder.Append(_helper.Distance);
            }
            stringBuilder.Append("[-]");
        }
        return stringBuilder.ToString();
    }

    #region Bindable fields

    /// <summary>
    /// Each bindable field follows one pattern: a readonly property object that bindings attach to,
    /// and a plain accessor that reads and writes its value. Assigning the accessor therefore
    /// reaches the bound views, and the object itself is never swapped out.
    /// </summary>
    private readonly EZData.Property<Texture2D> _privateBonusIconProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> BonusIconProperty
    {
        get { return _privateBonusIconProperty; }
    }

    public Texture2D BonusIcon
    {
        get { return BonusIconProperty.GetValue(); }
        set { BonusIconProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateBonusIconNameProperty = new EZData.Property<string>();

    public EZData.Property<string> BonusIconNameProperty
    {
        get { return _privateBonusIconNameProperty; }
    }

    public string BonusIconName
    {
        get { return BonusIconNameProperty.GetValue(); }
        set { BonusIconNameProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateBonusTextProperty = new EZData.Property<string>();

    public EZData.Property<string> BonusTextProperty
    {
        get { return _privateBonusTextProperty; }
    }

    public string BonusText
    {
        get { return BonusTextProperty.GetValue(); }
        set { BonusTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateCurrentBonusValueProperty = new EZData.Property<string>();

    public EZData.Property<string> CurrentBonusValueProperty
    {
        get { return _privateCurrentBonusValueProperty; }
    }

    public string CurrentBonusValue
    {
        get { return CurrentBonusValueProperty.GetValue(); }
        set { CurrentBonusValueProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateNextBonusValueProperty = new EZData.Property<string>();

    public EZData.Property<string> NextBonusValueProperty
    {
        get { return _privateNextBonusValueProperty; }
    }

    public string NextBonusValue
    {
        get { return NextBonusValueProperty.GetValue(); }
        set { NextBonusValueProperty.SetValue(value); }
    }

    private readonly EZData.Property<float> _privateCurrentBonusScrollValueProperty = new EZData.Property<float>();

    public EZData.Property<float> CurrentBonusScrollValueProperty
    {
        get { return _privateCurrentBonusScrollValueProperty; }
    }

    public float CurrentBonusScrollValue
    {
        get { return CurrentBonusScrollValueProperty.GetValue(); }
        set { CurrentBonusScrollValueProperty.SetValue(value); }
    }

    private readonly EZData.Property<float> _privateNextBonusScrollValueProperty = new EZData.Property<float>();

    public EZData.Property<float> NextBonusScrollValueProperty
    {
        get { return _privateNextBonusScrollValueProperty; }
    }

    public float NextBonusScrollValue
    {
        get { return NextBonusScrollValueProperty.GetValue(); }
        set { NextBonusScrollValueProperty.SetValue(value); }
    }

    /// <summary>
    /// Besides any binding, this flag decides the opening color chosen in GetStringByValueType.
    /// </summary>
    private readonly EZData.Property<bool> _privateIsScrollBarProperty = new EZData.Property<bool>();

    public EZData.Property<bool> IsScrollBarProperty
    {
        get { return _privateIsScrollBarProperty; }
    }

    public bool IsScrollBar
    {
        get { return IsScrollBarProperty.GetValue(); }
        set { IsScrollBarProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsCheckMarkProperty = new EZData.Property<bool>();

    public EZData.Property<bool> IsCheckMarkProperty
    {
        get { return _privateIsCheckMarkProperty; }
    }

    public bool IsCheckMark
    {
        get { return IsCheckMarkProperty.GetValue(); }
        set { IsCheckMarkProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateMarkEnableProperty = new EZData.Property<bool>();

    public EZData.Property<bool> MarkEnableProperty
    {
        get { return _privateMarkEnableProperty; }
    }

    public bool MarkEnable
    {
        get { return MarkEnableProperty.GetValue(); }
        set { MarkEnableProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateBottomLineVisibleProperty = new EZData.Property<bool>();

    public EZData.Property<bool> BottomLineVisibleProperty
    {
        get { return _privateBottomLineVisibleProperty; }
    }

    public bool BottomLineVisible
    {
        get { return BottomLineVisibleProperty.GetValue(); }
        set { BottomLineVisibleProperty.SetValue(value); }
    }
    #endregion
}
