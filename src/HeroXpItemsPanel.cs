/*
 * Lists the items that add hero experience under an experience bar, and sends a use request to the
 * server when one is clicked. CreateControls builds the layout through overridable spacing hooks,
 * resolves the bar from IoCSetup, fills the list, then subscribes to both experience and level
 * changes, each of which refills it. FillList picks the item best fitting the experience still
 * needed for the next level and rebuilds the scroll only when that choice changes. Clean
 * unsubscribes both handlers and forgets the last choice so a later fill rebuilds.
 */
using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class HeroXpItemsPanel : CaptionPanel
{
  /// <summary>
  /// Item whose use request is pending; set on click and cleared when a non-Wait server
  /// notification arrives.
  /// </summary>
  protected DictionaryInfo.Item _item;
  /// <summary>
  /// Last item chosen by FillList; compared by reference to avoid rebuilding unchanged rows.
  /// </summary>
  protected DictionaryInfo.Item _suitableItem;
  protected List<DictionaryInfo.Item> _itemList;
  protected DynamicControl _background;
  protected Scroll _scroll;

  public override void Clean()
  {
    base.Clean();
    CoreBase.Game.HeroManager.HeroXpChanged -= HeroXpChangedHandler;
    CoreBase.Game.HeroManager.HeroLevelChanged -= HeroLevelChangedHandler;
    // Clearing the choice forces the next FillList to rebuild.
    _suitableItem = null;
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    Caption = Language.PalaceWarrior_BuyHeroExperience_Screen.Win_Name;
    TopBorder();
    _background = new BackgroundControl();
    AddChild(_background);
    AddTopSpacing();
    // The bar comes from the IoC container rather than being constructed here.
    _background.AddChild(IoCSetup.Resolve<HeroExpBarControl>());
    AddSpacing();
    _scroll = _background.AddChild<Scroll>();
    AddBottomSpacing();
    FillList();
    CoreBase.Game.HeroManager.HeroXpChanged += HeroXpChangedHandler;
    CoreBase.Game.HeroManager.HeroLevelChanged += HeroLevelChangedHandler;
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
      _itemList = GetXpItems();
    }

    HeroData hero = CoreBase.Game.User.CurrentCity.Hero;
    IDictionary<int, DictionaryInfo.HeroLevel> heroLevels = CoreBase.Game.Dictionary.HeroLevels;
    // Uses the next level's threshold; when no entry exists for Level + 1 it falls back to the
    // entry keyed by the level count. With levels keyed 1 to 30 and the hero at 30, key 31 is
    // missing and entry 30 is used.
    int xp = heroLevels.ContainsKey(hero.Level + 1) ? heroLevels[hero.Level + 1].Xp : heroLevels[heroLevels.Count].Xp;
    // Current experience is rounded up before subtracting, e.g. next level at 1000 and 250.4
    // current gives 1000 - 251 = 749 needed.
    xp -= (int)Math.Ceiling(hero.Xp);
    DictionaryInfo.Item suitableItem = DataHelper.FindSuitableItem(_itemList, xp);
    if (_suitableItem == suitableItem)
    {
      return;
    }

    _suitableItem = suitableItem;

    _scroll.CleanChilds();

    List<DictionaryInfo.Item> items = new List<DictionaryInfo.Item>();

    // Same ordering as the spell power panel: lower values reversed to the front, higher values
    // appended from the end, chosen item first; items equal in value to the chosen one are left
    // out.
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

    foreach (var item in items)
    {
      ResourceItem resItem = new ResourceItem();
      resItem.SetItem(item);
      resItem.UseClick += ItemOnUseClick;
      _scroll.AddChild(new SpacingControl());
      _scroll.AddChild(resItem);
      // Images load immediately for each row.
      resItem.LoadImage();
    }

    // Refreshes the scroll once all rows are added.
    _scroll.Update();
  }

  protected List<DictionaryInfo.Item> GetXpItems()
  {
    var items = new List<DictionaryInfo.Item>();

    foreach (var dictItem in CoreBase.Game.Dictionary.Items)
    {
      // Unlike the spell power list, items are filtered by type only, with no access type check.
      if (dictItem.Value.Type == ItemType.HeroXp)
        items.Add(dictItem.Value);
    }

    return items;
  }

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

  private void WaitUseCommandHandler(string v1, CommandWaitingType type, int error)
  {
    if (type == CommandWaitingType.Wait)
    {
      return;
    }
    if (_item != null)
    {
      // Only the non-Wait notification reaches here; the handler then detaches so each click
      // listens for one result.
      Debug.Log(string.Format("Item used: '{0}'", _item.Name));
    }
    _item = null;
    Server.BasePlugin.Waiting -= WaitUseCommandHandler;
  }

  private void HeroXpChangedHandler()
  {
    FillList();
  }

  /// <summary>
  /// The new level value is not used; a level change changes the next threshold, so the list is
  /// rechecked.
  /// </summary>
  private void HeroLevelChangedHandler(int v)
  {
    FillList();
  }
}
