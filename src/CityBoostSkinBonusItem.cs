/*
 * One row of a city-skin bonus list. It stores a boost id and value when constructed and fills its
 * two bound texts when the control is created.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class CityBoostSkinBonusItem : DynamicControl
{
  private int _id;
  private double _value;
  public CityBoostSkinBonusItem(int id, double value)
    : base("CitySkin/CitySkinBonusItem")
  {
    _id = id;
    _value = value;
  }

  private readonly Property<string> _privateBonusTextProperty = new Property<string>();
  public Property<string> BonusTextProperty
  {
    get { return _privateBonusTextProperty; }
  }

  public string BonusText
  {
    get { return BonusTextProperty.GetValue(); }
    set { BonusTextProperty.SetValue(value); }
  }

  private readonly Property<string> _privateCurrentBonusValueProperty = new Property<string>();
  public Property<string> CurrentBonusValueProperty
  {
    get { return _privateCurrentBonusValueProperty; }
  }

  public string CurrentBonusValue
  {
    get { return CurrentBonusValueProperty.GetValue(); }
    set { CurrentBonusValueProperty.SetValue(value); }
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    // The same int is used as the index into localized boost names and, cast to BoostType, to
    // format the value.
    BonusText = Language.Boosts.BoostsName[_id];
    CurrentBonusValue = DataHelper.FormatCitySkinBonusValue((BoostType)_id, _value);
  }
}
