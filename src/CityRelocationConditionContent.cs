/*
 * Base for one relocation precondition row, holding a pass/fail flag, a text and an info-button
 * label. It subscribes to four march-manager events in its constructor and removes them in Clean.
 * Any of these events recomputes the status through the subclass's UpdateStatus, then asks the
 * parent relocation dialog to recompute its overall status.
 */
using System.Collections.Generic;
using EZData;

public abstract class CityRelocationConditionContent : DialogControl
{
  private readonly Property<bool> _privateConditionStatusProperty = new Property<bool>();
  public CityRelocationConditionContent()
    : base("CityRelocationDialog/CityRelocationCondition")
  {
    // Subscriptions are made on construction, so every instance must reach Clean or the march
    // manager keeps referencing and calling it.
    CoreBase.Game.MarchManager.QueueChanged += this.MarchQueueChangeHandler;
    CoreBase.Game.MarchManager.ReinforceChanged += this.MarchQueueChangeHandler;
    CoreBase.Game.MarchManager.ForeignMarchChanged += this.MarchManagerOnForeignMarchChanged;
    CoreBase.Game.MarchManager.DefenceChanged += this.MarchQueueChangeHandler;

    InfoButtonText = Language.Common.GoTo;
  }

  /// <summary>
  /// Subclasses set ConditionStatus here; true means the condition does not block relocation.
  /// </summary>
  protected abstract void UpdateStatus();
  public Property<bool> ConditionStatusProperty
  {
    get { return _privateConditionStatusProperty; }
  }

  public bool ConditionStatus
  {
    get { return ConditionStatusProperty.GetValue(); }
    set { ConditionStatusProperty.SetValue(value); }
  }

  private readonly Property<string> _privateTextProperty = new Property<string>();
  public Property<string> TextProperty
  {
    get { return _privateTextProperty; }
  }

  public string Text
  {
    get { return TextProperty.GetValue(); }
    set { TextProperty.SetValue(value); }
  }

  private readonly Property<string> _privateInfoButtonTextProperty = new Property<string>();
  public Property<string> InfoButtonTextProperty
  {
    get { return _privateInfoButtonTextProperty; }
  }

  public string InfoButtonText
  {
    get { return InfoButtonTextProperty.GetValue(); }
    set { InfoButtonTextProperty.SetValue(value); }
  }

  public abstract void ClickInfo();

  /// <summary>
  /// The row's own status must be refreshed before the parent combines all rows.
  /// </summary>
  public virtual void UpdateConditionStatus()
  {
    UpdateStatus();
    CityRelocationContent parent = Parent as CityRelocationContent;
    // A row whose parent is not a CityRelocationContent only updates itself.
    if (parent != null)
    {
      parent.SetStatus();
    }
  }

  public override void Clean()
  {
    base.Clean();
    CoreBase.Game.MarchManager.DefenceChanged -= this.MarchQueueChangeHandler;
    CoreBase.Game.MarchManager.QueueChanged -= this.MarchQueueChangeHandler;
    CoreBase.Game.MarchManager.ReinforceChanged -= this.MarchQueueChangeHandler;
    CoreBase.Game.MarchManager.ForeignMarchChanged -= this.MarchManagerOnForeignMarchChanged;
  }

  /// <summary>
  /// Event arguments are ignored; any change triggers a full recheck.
  /// </summary>
  private void MarchQueueChangeHandler(UpdateTypes v1, int v2, List<string> v3)
  {
    UpdateConditionStatus();
  }
  private void MarchManagerOnForeignMarchChanged(UpdateTypes v1, List<string> v2)
  {
    UpdateConditionStatus();
  }
}
