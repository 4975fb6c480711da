/*
 * Row for a special competition, using a prefab chosen by the caller. CreateControls fills two
 * titles for the Kingdom type. For other types it sets the name and, unless the type is Dragon, a
 * signed bonus percentage. It also loads the icon and, for a completed competition, shows the
 * local end time. FrameUpdate rewrites the remaining time and description on each frame until
 * completion. Click plays a sound and opens a dialog chosen by type, passing the competition in
 * PanelData.
 */
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using System.Linq;

public class SpecialCompetitionListItem : DynamicControl
{
    private readonly CompetitionData _competitionData;
    private readonly Property<int> _privateEventTypeProperty = new Property<int>();
    private readonly Property<string> _privateNameProperty = new Property<string>();
    private readonly Property<string> _privateAdditionalValueProperty = new Property<string>();
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    private readonly Property<string> _privateTimeValueProperty = new Property<string>();
    private readonly Property<bool> _privateTimerEnabledProperty = new Property<bool>();
    private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();
    private readonly Property<bool> _privateIconVisibleProperty = new Property<bool>();
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    private readonly Property<string> _privateTitle1Property = new Property<string>();
    private readonly Property<string> _privateTitle2Property = new Property<string>();

    /// <summary>
    /// The prefab path comes from the caller; SpecialCompetitionListItemContainer picks it by
    /// competition type.
    /// </summary>
    public SpecialCompetitionListItem(CompetitionData competitionData, string prefab)
      : base(prefab)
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

    public Property<string> AdditionalValueProperty
    {
      get
      {
        return _privateAdditionalValueProperty;
      }
    }

    public string AdditionalValue
    {
      get
      {
        return AdditionalValueProperty.GetValue();
      }
      set
      {
        AdditionalValueProperty.SetValue(value);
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

    public Property<bool> IconVisibleProperty
    {
      get
      {
        return _privateIconVisibleProperty;
      }
    }

    public bool IconVisible
    {
      get
      {
        return IconVisibleProperty.GetValue();
      }
      set
      {
        IconVisibleProperty.SetValue(value);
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

    public Property<string> Title1Property
    {
      get
      {
        return _privateTitle1Property;
      }
    }

    public string Title1
    {
      get
      {
        return Title1Property.GetValue();
      }
      set
      {
        Title1Property.SetValue(value);
      }
    }

    public Property<string> Title2Property
    {
      get
      {
        return _privateTitle2Property;
      }
    }

    public string Title2
    {
      get
      {
        return Title2Property.GetValue();
      }
      set
      {
        Title2Property.SetValue(value);
      }
    }

    public void Click()
    {
            var data = new PanelData();
            // Dialogs read the competition under the key "competition".
            data.Set("competition", _competitionData);

            SoundManager.Instance.PlaySoundByName("click_base");
        // Dragon resolves its dialog type through IoCSetup, Kingdom opens
        // KingdomsCompetitionWinnersDialog directly, and every other type resolves
        // DailyQuestBonusDialog.
        switch (_competitionData.CompetitionsType)
        {
            case CompetitionsType.Dragon:
                PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<MonsterDailyQuestBonusDialog>(), data);
                break;
            case CompetitionsType.Kingdom:
                PanelManager.Instance.OpenPanel(typeof(KingdomsCompetitionWinnersDialog), data);
                break;
            default:
                    PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<DailyQuestBonusDialog>(), data);
                break;
        }
    }

    public void OnPressStart()
    {
      ClickEffectEnable = true;
    }

    public void OnPressEnd()
    {
      ClickEffectEnable = false;
    }

    protected override void CreateControls()
    {
      base.CreateControls();
      EventType = (int) _competitionData.CompetitionsType;
      TimerEnabled = true;

      // Kingdom rows fill Title1 and Title2 only; Name and AdditionalValue stay unset.
      if (_competitionData.CompetitionsType == CompetitionsType.Kingdom)
      {
        Title1 = _competitionData.GetCaption();
        Title2 = Language.DailyCompetitions_Dialog.VictoryInKingdomsCompetition_Text;
      }
      else
      {
        Name = _competitionData.GetCaption();

        if (_competitionData.CompetitionsType != CompetitionsType.Dragon)
        {
          // The sign defaults to "+"; only the damage bonus types listed below switch it to "-".
          string prefix = "+";

          // Only the first entry of ItemsList decides the sign and the value shown.
          switch (_competitionData.ItemsList.FirstOrDefault().Key)
          {
                case BonusType.DamageToOrkKoySurtur:
                        case BonusType.DamageToOrkBalgur:
                        case BonusType.DamageToOrkMagdur:
                        case BonusType.DamageToOrkMamontor:
                        case BonusType.DamageToNatlanRazmozg:
                        case BonusType.DamageToNatlanDarmosh:
              prefix = "-";
              break;
          }

                // The sign is prepended to Helper.FormatPercent applied to the first entry's value
                // as a string.
                AdditionalValue = $"{prefix}{ Helper.FormatPercent(_competitionData.ItemsList.FirstOrDefault().Value.ToString())}";
        }
      }

      // Visibility is first set from whether a URL exists, then corrected by the load callback
      // once the texture arrives or fails to.
      IconVisible = _competitionData.IconUrl.Length > 0;

      if (_competitionData.IconUrl.Length > 0)
      {
        Helper.LoadWebTexture(_competitionData.IconUrl, IconProperty,
          (ParameterHandler<Texture2D>) (d => { IconVisible = d != null; }), this);
      }

      UpdateStatus(_competitionData);
    }

    protected override void FrameUpdate()
    {
      base.FrameUpdate();
      // A completed row keeps the end time from UpdateStatus and is not overwritten here.
      if (_competitionData == null || _competitionData.CompetitionStatus == CompetitionStatus.Completed)
        return;
      TimeValue = Helper.SecondsToString(_competitionData.RemainingTime, " ");
      // Description is written only in FrameUpdate, so a row that is completed at creation never
      // gets it set.
      Description = Language.DailyCompetitions_Dialog.InvadersDisappear;
    }

    private void UpdateStatus(CompetitionData competitionData)
    {
      if (_competitionData.CompetitionStatus == CompetitionStatus.Completed)
      {
        // EndTime is converted to local time and shown as two-digit hour:minute, then day/month
        // and a two-digit year.
        TimeValue = $"{_competitionData.EndTime.ToLocalTime():HH}:{_competitionData.EndTime.ToLocalTime():mm} {_competitionData.EndTime.ToLocalTime():dd}/{_competitionData.EndTime.ToLocalTime():MM}/{_competitionData.EndTime.ToLocalTime():yy}";
      }
    }
}
