/*
 * Message panel on the World/EmptyLocationMoveKingdom prefab that explains why the kingdom move
 * cannot happen. CreateControls picks one localized sentence from the item type given at
 * construction, and the button goes back one panel.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class EmptyLocationMoveKingdom : DynamicControl
{
    private readonly ItemType _itemType;
    private readonly EZData.Property<string> _textProperty = new EZData.Property<string>();

    public EmptyLocationMoveKingdom() : base("World/EmptyLocationMoveKingdom")
    {
    }

    public EmptyLocationMoveKingdom(ItemType itemType) : base("World/EmptyLocationMoveKingdom")
    {
        _itemType = itemType;
    }

    public EZData.Property<string> TextProperty { get { return _textProperty; } }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    public void ButtonClick()
    {
        PanelManager.Back();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Any item type other than Unknown selects the item sentence; Unknown selects the
        // town-level sentence.
        if (_itemType != ItemType.Unknown)
        {
            var itemInfo = DataHelper.GetItemInfo(_itemType);
            SetCannotUseItemText(itemInfo);
        }
        else
        {
            SetLevelAboveText();
        }
    }

    protected virtual void SetLevelAboveText()
    {
        Text = "[DCA563]" + Language.Locations_Dialog.NotCapturedCantMoveTownTownLevelIsAbove5 + "[-]";
    }

    protected virtual void SetCannotUseItemText(DictionaryInfo.Item item)
    {
        // The item's localized name, looked up by its dictionary id and wrapped in bold markup,
        // fills the sentence's single format slot.
        Text = string.Format("[dca563]" + Language.KingdomsWar.YouCannotUseItemWhileAnotherKingdom + "[-]",
            "[ffe49c][b]" + (string) Language.Items.Name[item.Id] + "[/b][-]");
    }
}
