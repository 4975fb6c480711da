/*
 * Builds the list of city-skin bonuses between two 20-unit spacers. When a "presentData" entry
 * exists, the bonuses come from the dictionary skin referenced by that item. Otherwise they come
 * from the skin active on the current city, and with neither only the spacers remain.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class CurrentCitySkinBonusBlockControl : DynamicControl
{
  public CurrentCitySkinBonusBlockControl()
    : base("CitySkin/CitySkinBonusBlock")
  { }

  protected override void CreateControls()
  {
    base.CreateControls();
    AddChild(new VBorderSpacingControl(20));
    PresentData presentData = Data.Get<PresentData>("presentData");
    if (presentData != null)
    {
      DictionaryInfo.Item item;
      // First the item is looked up, then the skin keyed by item.Value; a miss at either step
      // leaves the list empty.
      if (CoreBase.Game.Dictionary.Items.TryGetValue(presentData.ItemId, out item))
      {
        DictionaryInfo.CityBoostSkin skin;
        if (CoreBase.Game.Dictionary.CitySkins.TryGetValue(item.Value, out skin))
        {
          foreach (var pair in skin.Boosts)
          {
            AddChild(new CityBoostSkinBonusItem(pair.Key, pair.Value));
          }
        }
      }
    }
    else
    {
      if (CoreBase.Game.User.CurrentCity.BoostSkin != null)
      {
        foreach (var pair in CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Boosts)
        {
          AddChild(new CityBoostSkinBonusItem(pair.Key, pair.Value));
        }
      }
    }

    AddChild(new VBorderSpacingControl(20));
  }
}
