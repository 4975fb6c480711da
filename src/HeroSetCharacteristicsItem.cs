/*
 * One row of the set characteristics table. The base class receives the saved value. This class
 * formats that saved value with NGUI color tags and shows the current value as Value. When the two
 * differ, the difference is appended in green if saved is higher and red if lower. The sign shown
 * depends on whether a higher value counts as better for that skill.
 */
using System;
using JetBrains.Annotations;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

[UsedImplicitly]
public class HeroSetCharacteristicsItem : HeroCharacteristicsItem
{
  private const string BonusColor = "dca563";
  private const string BonusPlusColor = "199B0F";
  private const string BonusMinusColor = "ff1301";

  private readonly EZData.Property<string> _privateValueFromSaveProperty = new EZData.Property<string>();
  public EZData.Property<string> ValueFromSaveProperty { get { return _privateValueFromSaveProperty; } }
  public string ValueFromSave { get { return ValueFromSaveProperty.GetValue(); } set { ValueFromSaveProperty.SetValue(value); } }

  public HeroSetCharacteristicsItem(Enum keyEnum, string text, double value, double valueCurrent,
    string prefab = "Hero/HeroSets/HeroSetCharacteristicsItem")
    : base(keyEnum, text, value, prefab)
  {
    // The difference is saved minus current, taken as a float, and is treated as zero when
    // Mathf.Approximately says so.
    float difference = (float)(value - valueCurrent);
    
    if (Mathf.Approximately(difference, 0))
    {
      ValueFromSave = string.Format("[{0}]{1}[-]", BonusColor, FormatValue(_value));
    }
    else
    {
      bool isPositiveValue;
      if (keyEnum is HeroSkillsType)
      {
        isPositiveValue = DataHelper.IsPositiveHeroSkillValue((HeroSkillsType)keyEnum);
      }
      else
      {
        isPositiveValue = true;
      }
      // For example, saved 12 and current 10 give a difference of 2: green, "+2" when
      // IsPositiveHeroSkillValue is true and "-2" when it is false. Saved 8 and current 10 give
      // red with the magnitude 2. CharacterType keys always count as positive.
      ValueFromSave = difference > 0
        ? string.Format("[{0}]{2} ([-][{1}]{3}{4}[-][{0}])[-]", BonusColor, BonusPlusColor, FormatValue(_value), 
              isPositiveValue ? "+" : "-", Helper.FormatNumberWithSeparator(difference, ","))
        : string.Format("[{0}]{2} ([-][{1}]{3}{4}[-][{0}])[-]", BonusColor, BonusMinusColor, FormatValue(_value),
              isPositiveValue ? "-" : "+", Helper.FormatNumberWithSeparator(-difference, ","));
    }

    Value = FormatValue(valueCurrent);
  }

  public override Point PreferableSize
  {
    get
    {
      // The height of the "Text" child is passed to the size controller as messageHeight before
      // the base size is computed, so the row fits its label.
      Transform controlTransform = Instance.transform.Find("Text");
      Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(controlTransform);

      var messageHeight = (int)bounds.size.y;
      _preferableSizeController.SetParameter("messageHeight", messageHeight);

      return base.PreferableSize;
    }
  }
}
