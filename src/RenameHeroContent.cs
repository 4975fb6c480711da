/*
 * Fills the hero rename dialog and sends the rename request, either by spending an owned rename
 * item (Use) or by paying the item's real-money price (BuyAndUse). UpdateControls must run before
 * either action: it stores the current city, finds the name input under "TopContent", shows the
 * current name, finds the rename bonus item, reads how many the user owns and sets the bindable
 * price, image, count text, description and buy button visibility. Both actions trim the input,
 * pass it through Helper.stripMultipleSpaces, validate it with IsCorrectName and only then send
 * RenameHero with a flag telling whether to buy, before going back.
 */
using System;
using EZData;
using Server;
using UnityEngine;

public class RenameHeroContent : DynamicControl
{
  private readonly EZData.Property<string> _privateCountTextProperty           = new EZData.Property<string>();
  private readonly EZData.Property<int>    _privatePriceProperty               = new EZData.Property<int>();
  private readonly EZData.Property<Texture2D>    _privateImageProperty               = new EZData.Property<Texture2D>();
  private readonly EZData.Property<string> _privateItemDescriptionProperty     = new EZData.Property<string>();
  private readonly EZData.Property<bool>   _privateBuyButtonVisibleProperty = new EZData.Property<bool>();

  /// <summary>
  /// Rename item found in UpdateControls; its Id, RealMoney and IconURL drive the price, owned
  /// count, image and description.
  /// </summary>
  protected DictionaryInfo.Item item;
  private CityData city;
  /// <summary>
  /// Name input transform found in UpdateControls; both actions read their text from it.
  /// </summary>
  private Transform inputLabel;
  /// <summary>
  /// Number of rename items the user owns; 0 when the user has no entry for the item.
  /// </summary>
  private int Count;

  public RenameHeroContent() : base("RenameHeroControl")
  {
  }

  public EZData.Property<string> CountTextProperty
  {
    get { return _privateCountTextProperty; }
  }

  public string CountText
  {
    get { return CountTextProperty.GetValue(); }
    set { CountTextProperty.SetValue(value); }
  }

  public EZData.Property<int> PriceProperty
  {
    get { return _privatePriceProperty; }
  }

  public int Price
  {
    get { return PriceProperty.GetValue(); }
    set { PriceProperty.SetValue(value); }
  }

  public EZData.Property<Texture2D> ImageProperty
  {
    get { return _privateImageProperty; }
  }

  public Texture2D Image
  {
    get { return ImageProperty.GetValue(); }
    set { ImageProperty.SetValue(value); }
  }

  public EZData.Property<string> ItemDescriptionProperty
  {
    get { return _privateItemDescriptionProperty; }
  }

  public string ItemDescription
  {
    get { return ItemDescriptionProperty.GetValue(); }
    set { ItemDescriptionProperty.SetValue(value); }
  }

  public EZData.Property<bool> BuyButtonVisibleProperty
  {
    get { return _privateBuyButtonVisibleProperty; }
  }

  public bool BuyButtonVisible
  {
    get { return BuyButtonVisibleProperty.GetValue(); }
    set { BuyButtonVisibleProperty.SetValue(value); }
  }

  #region Actions

  public virtual void Use()
  {
    // The text is read from the UIInputEx component, not from the UILabel that was also set in
    // UpdateControls.
    var input = inputLabel.GetComponent<UIInputEx>().value;
    // Validation runs on this normalized text, so the length limits apply after trimming.
    input = Helper.stripMultipleSpaces(input.Trim());
    if (!IsCorrectName(input))
    {
      return;
    }

    // The false flag sends the rename without buying; the city id comes from the control's Data
    // rather than from the city field.
    CoreBase.Server.Hero.RenameHero(Data.CityId, input, false);
    SoundManager.Instance.PlaySoundByName("window_close", false, String.Empty);
    PanelManager.Back();
  }

  public virtual void BuyAndUse()
  {
    var input = inputLabel.GetComponent<UIInputEx>().value;
    input = Helper.stripMultipleSpaces(input.Trim());
    if (!IsCorrectName(input))
    {
      return;
    }

    // With too little money nothing is sent: the deposit trigger is recorded and an alert offers
    // the bank (Yes) or closing (No).
    if (CoreBase.Game.User.Money < item.RealMoney)
    {
      BillingStatistics.SetTriggerType(DepositTriggerType.RenameHero, item.Id.ToString());
      PanelManager.OpenAlertDialog(Language.Message.Attention
        , Language.Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold, OpenBankClick, Language.Common.Yes
        , () =>
        {
          SoundManager.Instance.PlaySoundByName("window_close", false, String.Empty);
          PanelManager.Back();
        }, Language.Common.Noo, false);
      return;
    }

    SoundManager.Instance.PlaySoundByName("purchase", String.Empty);
    // The true flag asks the server to buy the item as part of the rename.
    CoreBase.Server.Hero.RenameHero(Data.CityId, input, true);
    PanelManager.Back();
  }

  /// <summary>
  /// Goes back one panel before opening the bank.
  /// </summary>
  public void OpenBankClick()
  {
    PanelManager.Back();
    PanelManager.OpenBank();
  }

  #endregion

  /// <summary>
  /// Checks run in order: unchanged name, empty name, then length. Each failure opens an alert
  /// whose button plays the close sound and goes back, and returns false so no request is sent.
  /// </summary>
  private bool IsCorrectName(string input)
  {
    if (input.Equals(city.Hero.Name))
    {
      PanelManager.OpenAlertDialog(Language.Message.Attention
        , Language.Message.YouHaventMadeAnyChangesToHeroName, () =>
        {
          SoundManager.Instance.PlaySoundByName("window_close", false, String.Empty);
          PanelManager.Back();
        }, Language.Common.Back);
      return false;
    }

    if (String.IsNullOrEmpty(input))
    {
      PanelManager.OpenAlertDialog(Language.Message.Attention
        , Language.Message.SuchHeroNameIsUnacceptable, () =>
        {
          SoundManager.Instance.PlaySoundByName("window_close", false, String.Empty);
          PanelManager.Back();
        }, Language.Common.Back);
      return false;
    }

    // Accepted lengths are 3 to 12 inclusive, so "Al" (2) and a 13-character name both fail with
    // the same message.
    if (input.Length < 3 || input.Length > 12)
    {
      PanelManager.OpenAlertDialog(Language.Message.Attention
        , Language.Message.YouHaveToEnterAtLeast3Symbols, () =>
        {
          SoundManager.Instance.PlaySoundByName("window_close", false, String.Empty);
          PanelManager.Back();
        }, Language.Common.Close);
      return false;
    }

    return true;
  }

  protected override void UpdateControls()
  {
    base.UpdateControls();
    city = CoreBase.Game.User.CurrentCity;

    // Child lookups by name; the prefab must contain "TopContent" with a "HeroNameInput" child.
    Transform topContent = UIWidget.transform.FindChild("TopContent");
    
    inputLabel = topContent.FindChild("HeroNameInput");
    // Both the label and the input get the current name, so an untouched input fails the
    // unchanged-name check.
    inputLabel.GetComponent<UILabel>().text = city.Hero.Name;
    inputLabel.GetComponent<UIInputEx>().value = city.Hero.Name;

    // Scans every dictionary item; if several are rename bonuses, the last one found is kept.
    foreach (var dictItem in CoreBase.Game.Dictionary.Items)
    {
      if (dictItem.Value.ItemGroup != Braredex.Vikings.Server.API.Dictionary.ItemGroup.Bonus) continue;
      if(dictItem.Value.Type != Braredex.Vikings.Server.API.Dictionary.ItemType.HeroChangeNameBonus) continue;
      item = dictItem.Value;
    }

    // The owned entry may be null, which the next lines turn into a count of 0.
    var data = DataHelper.GetUserItem(item.Id);
    Price = item.RealMoney;
    Count = data != null ? data.Count : 0;

    SetImage(ImageProperty, item.IconURL);
    CountText = Language.PalaceWarrior_ChangeHeroAppearance_Screen.PlayerHas 
      + " x" + Helper.FormatNumberWithSeparator(Count, 0, ",");
    // The buy button shows only when none are owned.
    BuyButtonVisible = Count < 1;

    SetItemDescription();
  }

  protected virtual void SetItemDescription()
  {
    // Wraps the localized sentence and the bold item name in NGUI colour markup, each closed by
    // its own "[-]".
    ItemDescription = "[dca563]" + string.Format(Language.PalaceWarrior_Dialog.WithHelpOfItemRenamingHeroYouCanAtAnyMomentChangeNameOfYourHero,
                        "[ffe49c][b]" + (string) Language.Items.Name[item.Id] + "[/b][-]") + "[-]";
  }
}
