/*
 * Header for the city-skin info panel, made of an image, a title and a fixed description line. It
 * takes its content from the same place as the bonus block: a "presentData" item if present,
 * otherwise the current city's active skin. Image and title are filled per source; the description
 * is the same in every case.
 */
using EZData;
using UnityEngine;

public class CurrentCitySkinDescriptionControl : DynamicControl
{
  private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
  private readonly Property<string> _privateTitleTextProperty = new Property<string>();
  private readonly Property<string> _privateDescriptionTextProperty = new Property<string>();

  public CurrentCitySkinDescriptionControl()
    : base("CitySkin/CurrentCitySkinDescriptionControl")
  { }

  public EZData.Property<Texture2D> ImageProperty
  {
    get { return _privateImageProperty; }
  }

  public Texture2D Image
  {
    get { return ImageProperty.GetValue(); }
    set { ImageProperty.SetValue(value); }
  }

  public EZData.Property<string> TitleTextProperty
  {
    get { return _privateTitleTextProperty; }
  }

  public string TitleText
  {
    get { return TitleTextProperty.GetValue(); }
    set { TitleTextProperty.SetValue(value); }
  }

  public EZData.Property<string> DescriptionTextProperty
  {
    get { return _privateDescriptionTextProperty; }
  }

  public string DescriptionText
  {
    get { return DescriptionTextProperty.GetValue(); }
    set { DescriptionTextProperty.SetValue(value); }
  }

  protected override void CreateControls()
  {
    base.CreateControls();

    // A presentData entry means an item is being previewed rather than the active skin described.
    var presentData = Data.Get<Data.PresentData>("presentData");
    if (presentData != null)
    {
      // The icon is set only when the item is in the dictionary, but the title is looked up by
      // item id either way.
      if (CoreBase.Game.Dictionary.Items.ContainsKey(presentData.ItemId))
      {
        SetImage(ImageProperty, CoreBase.Game.Dictionary.Items[presentData.ItemId].IconURL, false);
      }
      TitleText = Language.Items.Name[presentData.ItemId];
    }
    else
    {
      // With no presentData and no active skin, image and title stay unset and only the
      // description is filled.
      if (CoreBase.Game.User.CurrentCity.BoostSkin != null)
      {
        SetImage(ImageProperty, CoreBase.Game.User.CurrentCity.BoostSkin.Skin.CategoryIcon, false);
        TitleText = Language.Boosts.ActiveBoostsCitySkins[CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Id];
      }
    }
    DescriptionText = Language.Common.ApplyingThisTtemWillGiveYouFollowingBonuses;
  }
}
