/*
 * Shows the hero-set activator item with its icon, title, description, owned count and price, and
 * activates the set named by "setId" in one of two ways. Use spends the item; BuyAndUse pays with
 * real money. Both paths send ActivateSet, set _waitingForUse to block repeat sends, and subscribe
 * to BasePlugin.Waiting. The handler releases that state on any command other than None. Only on
 * End does it switch the building panel to the Set tab and close panels. Clean also unsubscribes,
 * in case the control goes away before a reply arrives.
 */
using Data;
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class HeroSetActivateDialogContent : DynamicControl
{
  public const string DescriptionColor = "dca563";
  public const string DescriptionItemColor = "ffe49c";

  /// <summary>
  /// True from the moment an activation is sent until WaitUseCommandHandler sees a command other
  /// than None; while it is true, both Use and BuyAndUse return at once.
  /// </summary>
  private bool _waitingForUse;

  private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();

  public EZData.Property<string> TitleProperty
  {
    get { return _privateTitleProperty; }
  }

  public string Title
  {
    get { return TitleProperty.GetValue(); }
    set { TitleProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privateItemDescriptionProperty = new EZData.Property<string>();

  public EZData.Property<string> ItemDescriptionProperty
  {
    get { return _privateItemDescriptionProperty; }
  }

  public string ItemDescription
  {
    get { return ItemDescriptionProperty.GetValue(); }
    set { ItemDescriptionProperty.SetValue(value); }
  }

  private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();

  public EZData.Property<Texture2D> ImageProperty
  {
    get { return _privateImageProperty; }
  }

  public Texture2D Image
  {
    get { return ImageProperty.GetValue(); }
    set { ImageProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privateCountProperty = new EZData.Property<string>();

  public EZData.Property<string> CountProperty
  {
    get { return _privateCountProperty; }
  }

  public string Count
  {
    get { return CountProperty.GetValue(); }
    set { CountProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privatePriceProperty = new EZData.Property<string>();

  public EZData.Property<string> PriceProperty
  {
    get { return _privatePriceProperty; }
  }

  public string Price
  {
    get { return PriceProperty.GetValue(); }
    set { PriceProperty.SetValue(value); }
  }

  private readonly EZData.Property<bool> _privatehasItemProperty = new EZData.Property<bool>();

  public EZData.Property<bool> hasItemProperty
  {
    get { return _privatehasItemProperty; }
  }

  public bool hasItem
  {
    get { return hasItemProperty.GetValue(); }
    set { hasItemProperty.SetValue(value); }
  }

  public HeroSetActivateDialogContent() : base("hero/HeroSets/HeroSetActivateDialogContent") { }

  public void BuyAndUse()
  {
    if (_waitingForUse)
    {
      return;
    }

    Item info = DataHelper.GetItemInfo(ItemType.HeroSetActivator);
    // If the user has less money than the activator's RealMoney, nothing is sent. An alert opens
    // instead: Yes goes to OpenBankClick and No calls PanelManager.Back.
    if (CoreBase.Game.User.Money < info.RealMoney)
    {
      PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold,
        OpenBankClick, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
    }
    else
    {
      _waitingForUse = true;
      // The last argument is true here and false in Use; it is the only difference between the two
      // server requests.
      CoreBase.Server.Hero.ActivateSet(CoreBase.Game.User.CurrentCityId, Data.Get<int>("setId"), true);
      Server.BasePlugin.Waiting += WaitUseCommandHandler;
    }
  }

  public void Use()
  {
    if (_waitingForUse)
    {
      return;
    }

    CoreBase.Server.Hero.ActivateSet(CoreBase.Game.User.CurrentCityId, Data.Get<int>("setId"), false);
    // The sound plays as soon as the request is sent, before any reply.
    SoundManager.Instance.PlaySoundByName("construction_destruction");
    _waitingForUse = true;
    Server.BasePlugin.Waiting += WaitUseCommandHandler;
  }

  public override void Clean()
  {
    base.Clean();
    // Removing the handler is harmless if it was never added or was already removed by
    // WaitUseCommandHandler.
    Server.BasePlugin.Waiting -= WaitUseCommandHandler;
  }

  protected override void CreateControls()
  {
    base.CreateControls();

    Item info = DataHelper.GetItemInfo(ItemType.HeroSetActivator);
    ItemData userItem = DataHelper.GetUserItem(ItemType.HeroSetActivator);

    SetImage(ImageProperty, info.IconURL);

    Title = Language.SetHero.ActivationOfSetHeroCaption_ActualSetWillBeReplaced;
    // Uses NGUI color tags: the whole text is wrapped in [dca563]…[-], and the item name inside it
    // is wrapped in [ffe49c][b]name[/b][-]. For example, an item named Key gives
    // "[dca563]…[ffe49c][b]Key[/b][-]…[-]".
    ItemDescription = "[" + DescriptionColor + "]"
      + string.Format(Language.SetHero.ActivationOfSetHeroCaption_IfYouHaveItemCanAlwaysActivateSet,
        "[" + DescriptionItemColor + "][b]" + (string)Language.Items.Name[info.Id] + "[/b][-]")
      + "[-]";

    // If the user owns no activator, userItem is null, the count is 0 and hasItem is false. Count
    // then reads as the PlayerHas text followed by " x0".
    int currentCount = userItem != null ? userItem.Count : 0;
    hasItem = currentCount > 0;
    Count = Language.BuildingInfo.PlayerHas + " x"
      + Helper.FormatNumberWithSeparator(currentCount, 0);
    Price = Helper.FormatNumberWithSeparator(info.RealMoney, 0);
  }

  private void OpenBankClick()
  {
    // Back closes the alert first, so the bank opens on top of this dialog.
    PanelManager.Back();
    PanelManager.OpenBank();
  }

  private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
  {
    // None leaves the handler subscribed and the guard set, so the dialog keeps waiting for a
    // later command.
    if (command == CommandWaitingType.None)
    {
      return;
    }

    _waitingForUse = false;
    Server.BasePlugin.Waiting -= WaitUseCommandHandler;

    // Any command other than None or End releases the guard but keeps the dialog open, so the user
    // can try again.
    if (command != CommandWaitingType.End)
    {
      return;
    }

    BuildingPanel panel = PanelManager.Instance.GetPanel<BuildingPanel>();
    if (panel != null)
      panel.SetTab((int)HeroBuildingTabs.Set);
    // Back is called twice, closing two panels after the building panel has been switched to the
    // Set tab.
    PanelManager.Back();
    PanelManager.Back();
  }
}
