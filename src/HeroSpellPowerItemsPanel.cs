/*
 * Lists the items that refill the hero's spell power under a spell power bar, and sends a use
 * request to the server when one is clicked. CreateControls builds the layout through overridable
 * spacing hooks, fills the list, then subscribes to HeroSpellPowerChanged. FillList asks
 * DataHelper.FindSuitableItem for the item that best fits the missing spell power and rebuilds the
 * scroll only when that choice changes. On each spell power change the panel goes back once power
 * reaches a dictionary threshold, otherwise it refills. Clean unsubscribes and forgets the last
 * choice.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

public class HeroSpellPowerItemsPanel : CaptionPanel
{
  /// <summary>
  /// Item whose use request is pending; set in ItemOnUseClick and cleared in WaitUseCommandHandler.
  /// </summary>
  protected DictionaryInfo.Item _item;
  protected DynamicControl _background;
  protected Scroll _scroll;
  /// <summary>
  /// Last item chosen by FillList; compared by reference to skip rebuilding rows that are already
  /// shown.
  /// </summary>
  protected DictionaryInfo.Item _suitableItem;
  /// <summary>
  /// Filled from the dictionary on the first FillList and reused after that.
  /// </summary>
  protected List<DictionaryInfo.Item> _itemList;

  public override void Clean()
  {
    base.Clean();
    CoreBase.Game.HeroManager.HeroSpellPowerChanged -= HeroSpellPowerChanged;
    // Clearing the choice makes the next FillList differ from it and rebuild the rows.
    _suitableItem = null;
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    Caption = Language.ItemsOfResourseReplenishment_Dialog.Win_Name_Hero_Energy;
    TopBorder();
    _background = AddChild<BackgroundControl>();
    AddTopSpacing();
    _background.AddChild(new HeroSpellPowerBarControl());
    AddSpacing();
    _scroll = _background.AddChild<Scroll>();
    AddBottomSpacing();
    FillList();
    CoreBase.Game.HeroManager.HeroSpellPowerChanged += HeroSpellPowerChanged;
  }

  protected virtual void AddTopSpacing()
  {
    _background.AddChild(new VBorderSpacingControl(14));
  }

  protected virtual void AddBottomSpacing()
  {
    _background.AddChild(new VBottomBorderSpacingControl(12));
  }

  protected virtual void AddSpacing()
  {
    _background.AddChild(new VBorderSpacingControl(6));
  }

  /// <summary>
  /// Empty hook so subclasses can add a border before the background.
  /// </summary>
  protected virtual void TopBorder()
  {
  }

  protected virtual void FillList()
  {
    if (_itemList == null)
    {
      _itemList = GetSpellPowerItems();
    }

    // Missing spell power, e.g. maximum 100 and current 40 gives 60 for the item search.
    int spellPower = CoreBase.Game.User.CurrentCity.Hero.SpellPowerMax - CoreBase.Game.User.CurrentCity.Hero.SpellPower;
    DictionaryInfo.Item suitableItem = DataHelper.FindSuitableItem(_itemList, spellPower);
    if (_suitableItem == suitableItem)
    {
      return;
    }

    _suitableItem = suitableItem;
    _scroll.CleanChilds();
    List<DictionaryInfo.Item> items = new List<DictionaryInfo.Item>();
    // Lower-valued items are each inserted at the front, so they end up in reverse list order;
    // higher-valued ones are appended walking the list backwards. For values [10, 20, 50, 100]
    // with 50 chosen this gives [20, 10, 100], then the chosen item goes first: [50, 20, 10, 100].
    // Other items with the same value as the chosen one are left out.
    for (int i = 0; i < _itemList.Count; i++)
    {
      if (_itemList[i].Value < _suitableItem.Value)
      {
        items.Insert(0, _itemList[i]);
      }
    }
    for (int i = _itemList.Count - 1; i >= 0; i--)
    {
      if (_itemList[i].Value > _suitableItem.Value)
      {
        items.Insert(items.Count, _itemList[i]);
      }
    }
    items.Insert(0, _suitableItem);

    for (int i = 0; i < items.Count; i++)
    {
      DictionaryInfo.Item item = items[i];
      ResourceItem resItem = new ResourceItem();
      resItem.SetItem(item);
      resItem.UseClick += ItemOnUseClick;
      _scroll.AddChild(new SpacingControl());
      _scroll.AddChild(resItem);
      // Image loading is handed to Helper.WaitFrame with a count of 5 instead of being run at
      // once.
      Helper.WaitFrame(5, resItem.LoadImage);
    }
  }

  protected List<DictionaryInfo.Item> GetSpellPowerItems()
  {
    // The capacity of 5 is only a starting size; the list grows if more items match.
    var items = new List<DictionaryInfo.Item>(5);
    foreach (var dictItem in CoreBase.Game.Dictionary.Items)
    {
      // Only items of the spell power type that are account objects are kept.
      if (dictItem.Value.Type != ItemType.IncreaseSpellPower) continue;
      if (dictItem.Value.AccessType != ItemAccessTypes.AccountObject) continue;
      items.Add(dictItem.Value);
    }
    return items;
  }

  /// <summary>
  /// Clicks marked as money purchases return without setting Result; otherwise the use request is
  /// sent, the waiting handler attached and Result set to true.
  /// </summary>
  protected void ItemOnUseClick(BaseItem.UseItemData data)
  {
    if (data.Money)
    {
      return;
    }

    _item = data.Item;
    SoundManager.Instance.PlaySoundByName("apply_subject", String.Empty);
    CoreBase.Server.Item.UseItem(CoreBase.Game.User.CurrentCity.Id, _item.Id, data.Count);
    Server.BasePlugin.Waiting += WaitUseCommandHandler;
    data.Result = true;
  }

  /// <summary>
  /// Wait notifications are ignored; the first notification of any other type logs the item and
  /// detaches the handler, so each click listens for one result. The error code is not read.
  /// </summary>
  private void WaitUseCommandHandler(string v1, CommandWaitingType type, int error)
  {
    if (type == CommandWaitingType.Wait)
    {
      return;
    }
    if (_item != null)
    {
      CoreBase.Log(string.Format("Item used: '{0}'", _item.Name));
    }
    _item = null;
    Server.BasePlugin.Waiting -= WaitUseCommandHandler;
  }
  private void HeroSpellPowerChanged()
  {
    var data = CoreBase.Game.User.CurrentCity.Hero;
    // The close threshold comes from the common constants dictionary, not from SpellPowerMax.
    float maxEnergyForPanel =
      CoreBase.Game.Dictionary.Commons[Braredex.Vikings.Server.API.Dictionary.CommonConstants.HeroMaxSpellPowerDivisionForBuyClient]
        .Value;
    // Reaching the threshold leaves the panel; below it FillList runs, which returns early if the
    // best item is unchanged.
    if (data.SpellPower >= maxEnergyForPanel)
      PanelManager.Back();
    else
      FillList();
  }
}
