/*
 * Info block that shows a fixed localized notice. Its preferred size grows with the rendered
 * height of that text.
 */
using EZData;
using UnityEngine;

public class CompetitionPointsAchieveInfoBlock : DynamicControl
{
    private readonly Property<string> _privateTextProperty = new Property<string>();

    public CompetitionPointsAchieveInfoBlock()
      : base("Competitions/CompetitionPointsAchieveInfoBlock")
    {
      Text = Language.DailyCompetitions_Dialog.PointsJarlsWhoJoinedTheClanAfterCompetitionNotCountTheTotalClanPoints;
    }

    public Property<string> TextProperty
    {
      get
      {
        return _privateTextProperty;
      }
    }

    public string Text
    {
      get
      {
        return TextProperty.GetValue();
      }
      set
      {
        TextProperty.SetValue(value);
      }
    }

    /// <summary>
    /// Measures the bounds of the child widget named "Text" and passes their height, truncated to
    /// an int, as "messageHeight" to the size controller before the base computes the size.
    /// Instance must already exist for this getter to work.
    /// </summary>
    public override Point PreferableSize
    {
      get
      {
        Transform widgetText = Instance.transform.Find("Text");
        Bounds boundsText = NGUIMath.CalculateRelativeWidgetBounds(widgetText);
        var textHeight = (int) boundsText.size.y;
        _preferableSizeController.SetParameter("messageHeight", textHeight);
        return base.PreferableSize;
      }
    }
}
