/*
 * Confirmation dialog shown when a city skin is already active, asking whether to activate
 * another. On creation it fills its texts from localization and starts a once-per-second coroutine
 * on PanelManager that refreshes the remaining time; Clean stops it. Yes raises YesClicked and
 * then goes back, while No goes back and plays a cancel sound.
 */
using System;
using System.Collections;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class HasAlreadyActivatedCitySkinControl : DynamicControl
{
  /// <summary>
  /// Raised from YesClick before the panel goes back.
  /// </summary>
  public event Action YesClicked;
  /// <summary>
  /// Kept so that Clean can stop the same enumerator instance that was started.
  /// </summary>
  private IEnumerator _updateCoroutine;

  public HasAlreadyActivatedCitySkinControl()
    : base("CityBoostSkinInfo")
  { }

  private readonly Property<string> _privateDescriptionProperty = new Property<string>();
  public Property<string> DescriptionProperty
  {
    get { return _privateDescriptionProperty; }
  }

  public string Description
  {
    get { return DescriptionProperty.GetValue(); }
    set { DescriptionProperty.SetValue(value); }
  }

  private readonly Property<string> _privateQuestionProperty = new Property<string>();
  public Property<string> QuestionProperty
  {
    get { return _privateQuestionProperty; }
  }

  public string Question
  {
    get { return QuestionProperty.GetValue(); }
    set { QuestionProperty.SetValue(value); }
  }

  private readonly Property<string> _privateTitleProperty = new Property<string>();
  public Property<string> TitleProperty
  {
    get { return _privateTitleProperty; }
  }

  public string Title
  {
    get { return TitleProperty.GetValue(); }
    set { TitleProperty.SetValue(value); }
  }

  private readonly Property<string> _privateYesButtonTextProperty = new Property<string>();
  public Property<string> YesButtonTextProperty
  {
    get { return _privateYesButtonTextProperty; }
  }

  public string YesButtonText
  {
    get { return YesButtonTextProperty.GetValue(); }
    set { YesButtonTextProperty.SetValue(value); }
  }

  private readonly Property<string> _privateNoButtonTextProperty = new Property<string>();
  public Property<string> NoButtonTextProperty
  {
    get { return _privateNoButtonTextProperty; }
  }

  public string NoButtonText
  {
    get { return NoButtonTextProperty.GetValue(); }
    set { NoButtonTextProperty.SetValue(value); }
  }

  private readonly Property<string> _privateTimeTextProperty = new Property<string>();
  public Property<string> TimeTextProperty
  {
    get { return _privateTimeTextProperty; }
  }

  public string TimeText
  {
    get { return TimeTextProperty.GetValue(); }
    set { TimeTextProperty.SetValue(value); }
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    _updateCoroutine = UpdateCoroutine();
    // The coroutine runs on PanelManager rather than on this control, so it keeps running until
    // Clean stops it. Unity runs its first step, and so the first UpdateData, right away.
    PanelManager.Instance.StartCoroutine(_updateCoroutine);

    // This relies on the current city having an active skin; the skin's id selects the localized
    // name that goes into the title format.
    Title = string.Format(Language.Message.YouveAlreadyActivatedSkin, Language.Boosts.ActiveBoostsCitySkins[CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Id].Value);
    Description = Language.Message.YouveAlreadyActivatedSkin1;
    Question = Language.Message.YouveAlreadyActivatedSkin2;
    YesButtonText = Language.Common.Activate;
    NoButtonText = Language.Common.Cancel;
  }

  private IEnumerator UpdateCoroutine()
  {
    // Endless loop that ends only when Clean stops the coroutine.
    while (true)
    {
      UpdateData();
      yield return new WaitForSeconds(1);
    }
  }

  public void UpdateData()
  {
    // Takes the first user boost whose dictionary category is CitySkin and shows its remaining
    // seconds. If there is none, TimeText keeps its previous value.
    foreach (var eachBoost in CoreBase.Game.User.Boosts)
    {
      // This is an indexer lookup, so every boost type the user holds is expected to be in
      // BoostCategories.
      var category = CoreBase.Game.Dictionary.BoostCategories[eachBoost.Key];
      if (category == BoostCategory.CitySkin)
      {
        var boost = CoreBase.Game.User.Boosts[eachBoost.Key];
        TimeText = Helper.SecondsToString(boost.RemainingTime);
        break;
      }
    }
  }

  public override void Clean()
  {
    base.Clean();
    // Stops the enumerator stored in CreateControls, so Clean relies on CreateControls having run
    // first.
    PanelManager.Instance.StopCoroutine(_updateCoroutine);
    _updateCoroutine = null;
  }

  protected virtual void OnYesClicked()
  {
    if (YesClicked != null)
      YesClicked();
  }

  public void YesClick()
  {
    // Listeners run before Back, while this panel is still open.
    OnYesClicked();
    PanelManager.Back();
  }

  public void NoClick()
  {
    PanelManager.Back();
    SoundManager.Instance.PlaySoundByName("action_canceled");
  }
}
