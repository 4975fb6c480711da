/*
 * Relocation dialog body that lists four blocking conditions (marches, assaults, garrisons,
 * reinforcements) and allows relocation only when all pass. It reads a callback and a target point
 * from the parent's data under "relocateCallback" and "relocatePoint". All conditions are
 * recomputed on creation and again just before the move, and the callback gets the point only if
 * Status is true. Each condition also recomputes on march events and calls SetStatus back.
 */
using System;
using System.Collections.Generic;
using EZData;
using UnityEngine;

public class CityRelocationContent : DialogControl
{
  /// <summary>
  /// The order matches the Text assignments in CreateControls: index 0 marches, 1 assaults, 2
  /// garrisons, 3 reinforcements.
  /// </summary>
  private List<CityRelocationConditionContent> _conditions;
  private Action<Point> _replaceCallback;
  private Point _replaceWorldPoint;

  public CityRelocationContent()
    : base("CityRelocationDialog/CityRelocationContent")
  { }

  private readonly Property<bool> _privateStatusProperty = new Property<bool>();
  public Property<bool> StatusProperty
  {
    get { return _privateStatusProperty; }
  }

  public bool Status
  {
    get { return StatusProperty.GetValue(); }
    set { StatusProperty.SetValue(value); }
  }

  private readonly Property<string> _privateCancelButtonTextProperty = new Property<string>();
  public Property<string> CancelButtonTextProperty
  {
    get { return _privateCancelButtonTextProperty; }
  }

  public string CancelButtonText
  {
    get { return CancelButtonTextProperty.GetValue(); }
    set { CancelButtonTextProperty.SetValue(value); }
  }

  private readonly Property<string> _privateRelocateButtonTextProperty = new Property<string>();
  public Property<string> RelocateButtonTextProperty
  {
    get { return _privateRelocateButtonTextProperty; }
  }

  public string RelocateButtonText
  {
    get { return RelocateButtonTextProperty.GetValue(); }
    set { RelocateButtonTextProperty.SetValue(value); }
  }

  private readonly Property<string> _privateTitleTextProperty = new Property<string>();
  public Property<string> TitleTextProperty
  {
    get { return _privateTitleTextProperty; }
  }

  public string TitleText
  {
    get { return TitleTextProperty.GetValue(); }
    set { TitleTextProperty.SetValue(value); }
  }

  /// <summary>
  /// Virtual, so a subclass can change the 110-unit top gap or the 10-unit gaps between rows.
  /// </summary>
  protected virtual void AddTopBorder()
  {
    AddChild(new VBorderSpacingControl(110));
  }

  protected virtual void AddVerticalSpacing()
  {
    AddChild(new VBorderSpacingControl(10));
  }

  protected override void CreateControls()
  {
    base.CreateControls();

    AddTopBorder();
    _conditions = new List<CityRelocationConditionContent>();
    // Spacers are added as children but not to _conditions, so the indices stay 0 to 3.
    _conditions.Add(AddChild<CityRelocationMarchConditionContent>());
    AddVerticalSpacing();
    _conditions.Add(AddChild<CityRelocationAssaultConditionContent>());
    AddVerticalSpacing();
    _conditions.Add(AddChild<CityRelocationGarrisonConditionContent>());
    AddVerticalSpacing();
    _conditions.Add(AddChild<CityRelocationReinforceConditionContent>());

    _conditions[0].Text = Language.Message.CityRelocateConditionNoMarches;
    _conditions[1].Text = Language.Message.CityRelocateConditionNoOnslaughts;
    _conditions[2].Text = Language.Message.CityRelocateConditionNoGarrisons;
    _conditions[3].Text = Language.Message.CityRelocateConditionNoReinforcesOtherJarls;

    CancelButtonText = Language.Common.Close;
    TitleText = Language.Message.CityRelocateText;
    RelocateButtonText = Language.Common.Move;

    // Both values must be in the parent's data before this control is created, because
    // ClickReplace calls the callback directly whenever Status passes.
    _replaceCallback = Parent.GetData<Action<Point>>("relocateCallback");
    _replaceWorldPoint = Parent.GetData<Point>("relocatePoint");

    // Fills every row's status, and through each row's call to SetStatus, the overall Status.
    UpdateConditions();
  }

  public void ClickClose()
  {
    PanelManager.Close(ParentPanel);
  }

  public void ClickReplace()
  {
    // Conditions are evaluated again at click time instead of relying on the last displayed state.
    UpdateConditions();
    if (Status)
    {
      _replaceCallback(_replaceWorldPoint);
    }
  }

  public void UpdateConditions()
  {
    // Each row calls SetStatus back, so Status is recomputed once per row and only the value after
    // the last row counts.
    foreach (var condition in _conditions)
    {
      condition.UpdateConditionStatus();
    }
  }

  public void SetStatus()
  {
    // Status is true only if every row passes, and the first failing row ends the check; an empty
    // list gives true.
    foreach (var condition in _conditions)
    {
      if (!condition.ConditionStatus)
      {
        Status = false;
        return;
      }
    }
    Status = true;
  }
}
