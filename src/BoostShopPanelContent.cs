/*
 * Builds the scrollable list of boost offers for a panel. The boost type read from the panel's
 * data decides whether the list holds city skin items or dictionary items of the matching item
 * type, and each appears as a buyable item whose use click is handled here. A use that is not paid
 * with money sends a use request to the server and listens to the server waiting event. When that
 * command ends, the list is rebuilt one frame later through FillContent.
 */
using System.Linq;
using Data;
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class BoostShopPanelContent : VerticalDynamicContent
{
  private Scroll _scroll;
  private IBoostShopPanelContentHelper _helper;

  public BoostShopPanelContent( string prefab = "EmptyControlWithBackground" )
    : base( prefab, 768 )
  {
  }

  /// <summary>
  /// The helper must be resolved before FillContent, because FillContent uses it to create item
  /// renderers. The borders are added in top, scroll, bottom order so the scroll sits between them.
  /// </summary>
  protected override void CreateControls()
  {
    base.CreateControls();
    
    _helper = IoCSetup.Resolve<IBoostShopPanelContentHelper>();
    
    _scroll = new Scroll();
    _helper.AddTopBorder( this );
    AddChild( _scroll );
    _helper.AddBottomBorder( this );

    FillContent();
  }

  /// <summary>
  /// Clears and refills the scroll. It does nothing while the panel is being cleaned, while a
  /// buyable item is waiting for use, or before the scroll exists.
  /// </summary>
  private void FillContent()
  {
    CoreBase.LogVerbose( "Boost shop: fill content: waiting={0}", BuyableItem.WaitingForUse );

    if( IsPanelCleaning )
      return;

    if( BuyableItem.WaitingForUse )
      return;

    if( _scroll == null )
      return;

    _scroll.CleanChilds();
    _scroll.ResetPosition();

    // NONE lists city skins, starting with the active skin item when the city has one. Any other
    // type lists the active boost item when the user has that boost, then the dictionary items of
    // its item type.
    var boostType = Data.Get<BoostType>( "BoostType" );
    if( boostType == BoostType.NONE )
    {
      if( CoreBase.Game.User.CurrentCity.BoostSkin != null )
        _scroll.AddChild( new ActiveSkinBoostItem() );

      AddCityBoostItems();
    }
    else
    {
      Data.BoostData boostData;
      if( CoreBase.Game.User.Boosts.TryGetValue( boostType, out boostData ) )
        _scroll.AddChild( new ActiveBoostItem( boostType ) );

      if( CoreBase.Game.Dictionary != null )
        AddBoostItems( boostType );
    }

    Update();
  }

  private void AddCityBoostItems()
  {
    var items = ResourcesHalper.GetResourceItems( ItemType.BoostCitySkin, ResourcesHalper.CitySkinsComparison );
    
    foreach( var item in items )
    {
      var itemRenderer = _helper.CreateBuyableItem( item );
      itemRenderer.SetItem( item );
      itemRenderer.UseClick += ItemUseClickHandler;
      itemRenderer.State = BuyableItem.ItemState.Gray | BuyableItem.ItemState.UseByMoney;
      _scroll.AddChild( itemRenderer );
    }
  }

  private void AddBoostItems( BoostType boostType )
  {
    var boostItemType = DataHelper.BoostTypeToItemType( boostType );
    var items = from i in CoreBase.Game.Dictionary.Items.Select( i => i.Value ) where i.Type == boostItemType select i;
    
    foreach( var item in items )
    {
      // Items that can only be consumed are listed only when the user already owns them.
      if( item.AccessType == ItemAccessTypes.OnlyConsumeable && !CoreBase.Game.User.Items.ContainsKey( item.Id ) )
        continue;

      var itemRenderer = _helper.CreateBuyableItem( item );
      itemRenderer.SetItem( item );
      itemRenderer.UseClick += ItemUseClickHandler;
      itemRenderer.State = BuyableItem.ItemState.Gray | BuyableItem.ItemState.UseByMoney;
      _scroll.AddChild( itemRenderer );
    }
  }

  /// <summary>
  /// A money click returns before using the item and leaves Result unset. Otherwise the item is
  /// used at once and Result is set to true.
  /// </summary>
  private void ItemUseClickHandler( BaseItem.UseItemData data )
  {
    Server.BasePlugin.Waiting += WaitUseCommandHandler;
    
    // пользователь ткнул на вещь, которую требуется купить, рассчитывая, что вернётся покупка
    if( data.Money )
      return;

    ForceUse( data.Item, data.Count );
    data.Result = true;
  }

  private void ForceUse( DictionaryInfo.Item item, int count )
  {
    SoundManager.Instance.PlaySoundByName( "acceleration" );
    CoreBase.Server.Item.UseItem( CoreBase.Game.User.CurrentCityId, item.Id, count );
    Server.BasePlugin.Waiting += WaitUseCommandHandler;
  }

  /// <summary>
  /// None events are ignored. Any other command ends the subscription, and only End schedules the
  /// rebuild.
  /// </summary>
  private void WaitUseCommandHandler( string message, CommandWaitingType command, int error )
  {
    if( command == CommandWaitingType.None )
      return;

    Server.BasePlugin.Waiting -= WaitUseCommandHandler;

    if( command != CommandWaitingType.End )
      return;

    Helper.Wait1Frame( FillContent );
  }
}
