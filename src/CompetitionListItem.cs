/*
 * Displays one competition as a list row, bound to its prefab through EZData properties. The
 * constructor only stores the competition data. CreateControls then fills the caption, name, icon
 * and status from that data once. FrameUpdate rewrites the remaining-time text on every frame
 * until the competition is completed. PressStart and PressEnd toggle a press highlight, and Click
 * opens the event info panel for the competition's timer id.
 */
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using Coroutine= UnityEngine.Coroutine;

public class CompetitionListItem : DynamicControl
{
    /// <summary>
    /// Source of every value shown in the row. FrameUpdate reads RemainingTime from this same
    /// object on each frame, so changes made to it elsewhere show up without rebuilding the item.
    /// </summary>
    private readonly CompetitionData _competitionData;
    private Coroutine _coroutine;
    /// <summary>
    /// Each Property field backs a pair of public members below: the ...Property getter exposes the
    /// bindable object to the prefab, and the plain property reads or writes its value.
    /// </summary>
    private readonly Property<int> _privateEventTypeProperty = new Property<int>();
    private readonly Property<string> _privateCaptionProperty = new Property<string>();
    private readonly Property<string> _privateNameProperty = new Property<string>();
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    private readonly Property<string> _privateTimeValueProperty = new Property<string>();
    private readonly Property<int> _privateStatusProperty = new Property<int>();
    private readonly Property<string> _privateStatusTextProperty = new Property<string>();
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    private readonly Property<bool> _privateTimerEnabledProperty = new Property<bool>();
    private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();
    private readonly Property<bool> _privateIconPropertyVisibleProperty = new Property<bool>();

    /// <summary>
    /// The prefab path goes to the base. No bound value is set here; they are all filled in
    /// CreateControls.
    /// </summary>
    public CompetitionListItem(CompetitionData competitionData)
      : base("Competitions/CompetitionListItem")
    {
      _competitionData = competitionData;
    }

    public Property<int> EventTypeProperty
    {
      get
      {
        return _privateEventTypeProperty;
      }
    }

    public int EventType
    {
      get
      {
        return EventTypeProperty.GetValue();
      }
      set
      {
        EventTypeProperty.SetValue(value);
      }
    }

    public Property<string> CaptionProperty
    {
      get
      {
        return _privateCaptionProperty;
      }
    }

    public string Caption
    {
      get
      {
        return CaptionProperty.GetValue();
      }
      set
      {
        CaptionProperty.SetValue(value);
      }
    }

    public Property<string> NameProperty
    {
      get
      {
        return _privateNameProperty;
      }
    }

    public string Name
    {
      get
      {
        return NameProperty.GetValue();
      }
      set
      {
        NameProperty.SetValue(value);
      }
    }

    public Property<string> DescriptionProperty
    {
      get
      {
        return _privateDescriptionProperty;
      }
    }

    public string Description
    {
      get
      {
        return DescriptionProperty.GetValue();
      }
      set
      {
        DescriptionProperty.SetValue(value);
      }
    }

    public Property<string> TimeValueProperty
    {
      get
      {
        return _privateTimeValueProperty;
      }
    }

    public string TimeValue
    {
      get
      {
        return TimeValueProperty.GetValue();
      }
      set
      {
        TimeValueProperty.SetValue(value);
      }
    }

    public Property<int> StatusProperty
    {
      get
      {
        return _privateStatusProperty;
      }
    }

    public int Status
    {
      get
      {
        return StatusProperty.GetValue();
      }
      set
      {
        StatusProperty.SetValue(value);
      }
    }

    public Property<string> StatusTextProperty
    {
      get
      {
        return _privateStatusTextProperty;
      }
    }

    public string StatusText
    {
      get
      {
        return StatusTextProperty.GetValue();
      }
      set
      {
        StatusTextProperty.SetValue(value);
      }
    }

    public Property<bool> ClickEffectEnableProperty
    {
      get
      {
        return _privateClickEffectEnableProperty;
      }
    }

    public bool ClickEffectEnable
    {
      get
      {
        return ClickEffectEnableProperty.GetValue();
      }
      set
      {
        ClickEffectEnableProperty.SetValue(value);
      }
    }

    public Property<bool> TimerEnabledProperty
    {
      get
      {
        return _privateTimerEnabledProperty;
      }
    }

    public bool TimerEnabled
    {
      get
      {
        return TimerEnabledProperty.GetValue();
      }
      set
      {
        TimerEnabledProperty.SetValue(value);
      }
    }

    public Property<Texture2D> IconProperty
    {
      get
      {
        return _privateIconProperty;
      }
    }

    public Texture2D Icon
    {
      get
      {
        return IconProperty.GetValue();
      }
      set
      {
        IconProperty.SetValue(value);
      }
    }

    public Property<bool> IconPropertyVisibleProperty
    {
      get
      {
        return _privateIconPropertyVisibleProperty;
      }
    }

    public bool IconPropertyVisible
    {
      get
      {
        return IconPropertyVisibleProperty.GetValue();
      }
      set
      {
        IconPropertyVisibleProperty.SetValue(value);
      }
    }

    public void Click()
    {
            // The panel is looked up by TimerId, not by the data object. The highlight is cleared
            // afterwards so it does not stay on once the panel is requested.
            PanelManager.OpenEventInfoPanel(_competitionData.TimerId);
      ClickEffectEnable = false;
    }

    public void PressStart()
    {
      // While a panel is still opening, a press is ignored and no highlight appears.
      if (PanelManager.Instance.IsPanelOpening)
        return;

      ClickEffectEnable = true;
    }

    public void PressEnd()
    {
      ClickEffectEnable = false;
    }

    /// <summary>
    /// Base cleanup runs first. The coroutine is then stopped on CoreBase.Instance and the field is
    /// nulled, so a repeated Clean skips this block.
    /// </summary>
    public override void Clean()
    {
      base.Clean();

      if (_coroutine != null)
      {
        CoreBase.Instance.StopCoroutine(_coroutine); 
        _coroutine = null;
      }
    }

    protected override void CreateControls()
    {
      base.CreateControls();
      // Stores the enum's integer value so the bound prefab can react to the competition type.
      EventType = (int) _competitionData.CompetitionsType;
      TimerEnabled = true;

      // Personal, Clan and Global each get their localized label wrapped in a color tag closed by
      // [-]. Any other type gets an empty colored tag, so the caption shows no text.
      switch (_competitionData.CompetitionsType)
      {
        case CompetitionsType.Personal:
          Caption = "[355a1d]" + Language.DailyCompetitions_Dialog.Personal + "[-]";
          break;
        case CompetitionsType.Clan:
          Caption = "[0a439a]" + Language.DailyCompetitions_Dialog.Clan + "[-]";
          break;
        case CompetitionsType.Global:
          Caption = "[8b0000]" + Language.DailyCompetitions_Dialog.Global + "[-]";
          break;
        default:
          Caption = "[680a94][-]";
          break;
      }

      // The row name comes from the data's own GetCaption, independent of the type caption above.
      Name = _competitionData.GetCaption();

      // A download starts only for a non-empty URL. The callback makes the icon visible only if a
      // non-null texture arrived. Without a URL, IconPropertyVisible is not set here.
      if (_competitionData.IconUrl.Length > 0)
      {
        Helper.LoadWebTexture(_competitionData.IconUrl, IconProperty,
          (ParameterHandler<Texture2D>) (d => { IconPropertyVisible = d != null; }), this);
      }

      // Status, description and status text are set only here, so a status change after creation
      // is not reflected in them until the item is rebuilt.
      UpdateStatus(_competitionData);
    }

    protected override void FrameUpdate()
    {
      base.FrameUpdate();
      // Once the competition is completed, TimeValue is left alone so the finish timestamp written
      // by UpdateStatus stays visible.
      if (_competitionData == null || _competitionData.CompetitionStatus == CompetitionStatus.Completed)
        return;
      // Remaining seconds are formatted with a single space between the parts.
      TimeValue = Helper.SecondsToString(_competitionData.RemainingTime, " ");
    }

    private void UpdateStatus(CompetitionData competitionData)
    {
      // Stored as the enum's integer value for the prefab's status binding.
      Status = (int) _competitionData.CompetitionStatus;
      if (_competitionData.CompetitionStatus == CompetitionStatus.Completed)
      {
        // Shows the finish time as two-digit hour:minute, then day/month and a two-digit year.
        TimeValue = $"{_competitionData.FinishTime:HH}:{_competitionData.FinishTime:mm} {_competitionData.FinishTime:dd}/{_competitionData.FinishTime:MM}/{_competitionData.FinishTime:yy}";
      }

      // Only Ready, Started and Completed set the description and status text. Any other status
      // leaves both unset.
      if (_competitionData.CompetitionStatus == CompetitionStatus.Ready)
      {
        Description = Language.DailyCompetitions_Dialog.UntilBeginingOfCompetition;
        StatusText = Language.DailyCompetitions_Dialog.Expected;
      }
      else if (_competitionData.CompetitionStatus == CompetitionStatus.Started)
      {
        Description = Language.DailyCompetitions_Dialog.UntilEndOfCompetition;
        StatusText = Language.DailyCompetitions_Dialog.New;
      }
      else if (_competitionData.CompetitionStatus == CompetitionStatus.Completed)
      {
        Description = Language.DailyCompetitions_Dialog.CompetitionCompleted;
        StatusText = Language.DailyCompetitions_Dialog.Completed;
      }
    }
}
