/*
 * Draws one row of the purchase history from the AllianceMarketHistoryData record given to the
 * constructor. When its controls are built, it writes the record's date, user name, item name with
 * count, and price into bound string properties. It also picks an arrow sprite and a point icon
 * from the record's Action value. SetItemName is virtual, so a subclass can change how the item
 * cell is written.
 */
using System;
public class AllianceMarketHistoryItem : DynamicControl {
    public AllianceMarketHistoryItem(global::Data.AllianceMarketHistoryData data) : base("AlliancePanel/AllianceMarket/AllianceMarketHistoryItem") {
        HistoryData = data;
    }

    /// <summary>
    /// Set once by the constructor; CreateControls reads it, so it must be non-null by then.
    /// </summary>
    public global::Data.AllianceMarketHistoryData HistoryData { get; protected set; }
    /// <summary>
    /// Sprite names for the two arrow states, protected so subclasses can swap them.
    /// </summary>
    protected string GreenIconName = "arrow_green";
    protected string RedIconName = "arrow_yellow_right";

    //Start Difine Property 
    private readonly EZData.Property<string> _privateDateLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateUserNameLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateItemNameLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privatePriceLabelProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateArrowImageProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privatePointsIconProperty = new EZData.Property<string>();
    public EZData.Property<string> DateLabelProperty { get { return _privateDateLabelProperty; } }
    public string DateLabel {
        get { return DateLabelProperty.GetValue(); }
        set { DateLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> UserNameLabelProperty { get { return _privateUserNameLabelProperty; } }
    public string UserNameLabel {
        get { return UserNameLabelProperty.GetValue(); }
        set { UserNameLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> ItemNameLabelProperty { get { return _privateItemNameLabelProperty; } }
    public string ItemNameLabel {
        get { return ItemNameLabelProperty.GetValue(); }
        set { ItemNameLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> PriceLabelProperty { get { return _privatePriceLabelProperty; } }
    public string PriceLabel {
        get { return PriceLabelProperty.GetValue(); }
        set { PriceLabelProperty.SetValue(value); }
    }
    public EZData.Property<string> ArrowImageProperty { get { return _privateArrowImageProperty; } }
    public string ArrowImage {
        get { return ArrowImageProperty.GetValue(); }
        set { ArrowImageProperty.SetValue(value); }
    }
    public EZData.Property<string> PointsIconProperty { get { return _privatePointsIconProperty; } }
    public string PointsIcon {
        get { return PointsIconProperty.GetValue(); }
        set { PointsIconProperty.SetValue(value); }
    }
    //End Define Property

    protected override void CreateControls() {
        base.CreateControls();
        // Date is a string parsed with DateTime.Parse, which uses the current culture and throws
        // on text it cannot read.
        DateTime date = DateTime.Parse(HistoryData.Date);
        // Every part below 10 gets a leading zero, so day 5 and month 3 show as 05 and 03. Day,
        // month and year go on the first line, split by slashes, and hour, minute and second go on
        // the second line, split by colons.
        DateLabel = string.Format("{0}/{1}/{2}\n{3}:{4}:{5}", date.Day < 10 ? "0" + date.Day : date.Day.ToString(), date.Month < 10 ? "0" + date.Month : date.Month.ToString(), date.Year < 10 ? "0" + date.Year : date.Year.ToString(), date.Hour < 10 ? "0" + date.Hour : date.Hour.ToString(), date.Minute < 10 ? "0" + date.Minute : date.Minute.ToString(), date.Second < 10 ? "0" + date.Second : date.Second.ToString());
        UserNameLabel = HistoryData.User.Name;
        SetItemName();

        PriceLabel = Helper.ConvertIntNumberToString(HistoryData.Price);

        // Action 1 gets the green arrow and the doblest icon; any other value gets the other arrow
        // and loyalnost.
        if (HistoryData.Action == 1) {
            ArrowImage = GreenIconName;
            PointsIcon = "doblest";
        } else {
            ArrowImage = RedIconName;
            PointsIcon = "loyalnost";
        }
    }

    protected virtual void SetItemName() {
        // The item's localized name, looked up by ItemId, is followed by the count in parentheses,
        // grouped with a comma separator, all inside colour tags.
        ItemNameLabel = "[DCA563]" + (string)Language.Items.Name[HistoryData.ItemId] + " [FFE49C](x" + Helper.FormatNumberWithSeparator(HistoryData.Count, 0, ",") + ")[-][-]";
    }
}
