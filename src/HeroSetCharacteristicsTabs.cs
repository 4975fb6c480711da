/*
 * Header row of the characteristics table. It sets three column labels in the constructor:
 * bonuses, set bonuses and current. Its PreferableSize measures the three label widgets and passes
 * the tallest height as messageHeight, so the header is sized to its tallest label rather than to
 * the first one.
 */
using JetBrains.Annotations;
using UnityEngine;

[UsedImplicitly]
public class HeroSetCharacteristicsTabs : DynamicControl
{
  private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
  public EZData.Property<string> TextProperty { get { return _privateTextProperty; } }
  public string Text { get { return TextProperty.GetValue(); } set { TextProperty.SetValue(value); } }

  private readonly EZData.Property<string> _privateValueFromSaveProperty = new EZData.Property<string>();
  public EZData.Property<string> ValueFromSaveProperty { get { return _privateValueFromSaveProperty; } }
  public string ValueFromSave { get { return ValueFromSaveProperty.GetValue(); } set { ValueFromSaveProperty.SetValue(value); } }

  private readonly EZData.Property<string> _privateValueCurrentProperty = new EZData.Property<string>();
  public EZData.Property<string> ValueCurrentProperty { get { return _privateValueCurrentProperty; } }
  public string ValueCurrent { get { return ValueCurrentProperty.GetValue(); } set { ValueCurrentProperty.SetValue(value); } }

  /// <summary>
  /// The labels are assigned when the object is created, before CreateControls runs, so the bound
  /// properties already hold their text.
  /// </summary>
  public HeroSetCharacteristicsTabs()
    : base("Hero/HeroSets/HeroSetCharacteristicsTabs")
  {
    Text = Language.Common.Bonuses;
    ValueFromSave = Language.SetHero.BonusesSet;
    ValueCurrent = Language.SetHero.Current;
  }

  public override Point PreferableSize
  {
    get
    {
      // Each height is read from the widget bounds of the named child and cut to an int.
      Transform controlTransform = Instance.transform.Find("Text");
      Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(controlTransform);
      var messageHeight = (int)bounds.size.y;

      controlTransform = Instance.transform.Find("ValueFromSave");
      bounds = NGUIMath.CalculateRelativeWidgetBounds(controlTransform);
      int saveMessageHeight = (int)bounds.size.y;

      controlTransform = Instance.transform.Find("ValueCurrent");
      bounds = NGUIMath.CalculateRelativeWidgetBounds(controlTransform);
      int currentMessageHeight = (int)bounds.size.y;

      // Keeps the largest of the three heights; for example, 20, 34 and 28 give 34.
      if (messageHeight < saveMessageHeight)
        messageHeight = saveMessageHeight;
      if (messageHeight < currentMessageHeight)
        messageHeight = currentMessageHeight;

      _preferableSizeController.SetParameter("messageHeight", messageHeight);

      return base.PreferableSize;
    }
  }
}
