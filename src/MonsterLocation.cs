/*
 * Builds the sentinel row content for a monster location. CreateControls looks up the monster,
 * shows its localized name and remaining health, and finds the user's event competition whose
 * timer matches the monster's timer. If the user has a march at the location, it starts a march
 * countdown and adds a withdraw button. Otherwise it starts the event countdown and adds an info
 * button. Both countdowns reschedule themselves through Helper.Wait under string keys, and Clean
 * stops those keys, so Clean has to run before the row is dropped or the polling continues.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Data;
using EZData;
using UnityEngine;
using Braredex.Vikings.Server.API.Dictionary;

public class MonsterLocation : SentinelLocation
{
    #region Variables

    /// <summary>
    /// Set only when CreateControls finds a matching event competition. While it is null,
    /// SetMonsterTime does nothing and Clean skips stopping the event countdown.
    /// </summary>
    private CompetitionData _monsterCompetitionData;
    /// <summary>
    /// Each backing Property is created once and never replaced. Its paired XProperty getter
    /// exposes the same instance, and the plain accessor reads and writes through GetValue and
    /// SetValue.
    /// </summary>
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    private readonly Property<bool> _privateInLocationProperty = new Property<bool>();
    private readonly Property<float> _privateProgressValueProperty = new Property<float>();
    private readonly Property<string> _privateProgressStringProperty = new Property<string>();
    private readonly Property<string> _privateTitleProperty = new Property<string>();
    private readonly Property<string> _privateTimeLeftProperty = new Property<string>();
    private readonly Property<string> _privateMarchTimeLeftProperty = new Property<string>();

    #endregion

    #region Properties

    public Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set
        {
            ImageProperty.SetValue(value);
        }
    }

    public Property<bool> InLocationProperty
    {
        get { return _privateInLocationProperty; }
    }

    public bool InLocation
    {
        get { return InLocationProperty.GetValue(); }
        set
        {
            InLocationProperty.SetValue(value);
        }
    }

    public Property<float> ProgressValueProperty
    {
        get { return _privateProgressValueProperty; }
    }

    public float ProgressValue
    {
        get { return ProgressValueProperty.GetValue(); }
        set
        {
            ProgressValueProperty.SetValue(value);
        }
    }

    public Property<string> ProgressStringProperty
    {
        get { return _privateProgressStringProperty; }
    }

    public string ProgressString
    {
        get { return ProgressStringProperty.GetValue(); }
        set
        {
            ProgressStringProperty.SetValue(value);
        }
    }

    public Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set
        {
            TitleProperty.SetValue(value);
        }
    }

    public Property<string> TimeLeftProperty
    {
        get { return _privateTimeLeftProperty; }
    }

    public string TimeLeft
    {
        get { return TimeLeftProperty.GetValue(); }
        set
        {
            TimeLeftProperty.SetValue(value);
        }
    }

    public Property<string> MarchTimeLeftProperty
    {
        get { return _privateMarchTimeLeftProperty; }
    }

    public string MarchTimeLeft
    {
        get { return MarchTimeLeftProperty.GetValue(); }
        set
        {
            MarchTimeLeftProperty.SetValue(value);
        }
    }

    #endregion

    #region Construct/Destroy

    /// <summary>
    /// Only hands the prefab path to the base. All controls are built later, in CreateControls.
    /// </summary>
    public MonsterLocation(WorldLocationData worldLocationData) : base(worldLocationData, "BuildingsPanel/Sentinel/SearchTab/Item/Locations/MonsterLocation")
    {

    }

    /// <summary>
    /// The event wait key is this object's hash code, matching SetMonsterTime. The march key is
    /// built from the march that GetMarch returns now. If the march has gone, nothing is stopped,
    /// and MarchWaitHandler ends on its next tick because GetMarch returns null.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        if (_monsterCompetitionData != null)
        {
            Helper.StopWait(GetHashCode().ToString(CultureInfo.InvariantCulture));
        }

        var march = GetMarch();

        if (march != null)
        {
            Helper.StopWait("march" + march.GetHashCode());
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // The monster row is always marked as an enemy location, whether or not a march is
        // present.
        State = LocationState.EnemyLocationState;

        var monster = CoreBase.Game.CompetitionsManager.GetMonsterInformation(WorldLocationData.Data.MonsterId,
                                                                              WorldLocationData.Data.MonsterTimeId);
        string title;
        // TryGetValue leaves title null when the current language has no entry, so Title becomes
        // null rather than throwing.
        monster.Names.TryGetValue(LanguageInitializer.currentLang, out title);
        Title = title;

        // The loop does not break, so if several event competitions share the timer id, the last
        // one enumerated wins.
        foreach (KeyValuePair<int, CompetitionData> competitionData in CoreBase.Game.User.Competitions)
        {

            if (competitionData.Value.CompetitionsType == CompetitionsType.Event && competitionData.Value.TimerId == WorldLocationData.Data.MonsterTimeId)
            {
                _monsterCompetitionData = competitionData.Value;
            }
        }

        // Health is turned into a 0 to 1 fraction. With health 2500 and max 10000: 10000/100.0 =
        // 100, 2500/100 = 25 percent, and 25/100 = 0.25. A MaxHealth of 0 makes the double
        // division give infinity or NaN instead of throwing.
        ProgressValue = (float)(WorldLocationData.Data.MonsterHealth / (monster.MaxHealth / 100.0) / 100.0);
        // The same percentage, rounded to two decimals, is turned into text, so 3333 of 10000
        // gives "33.33". ToString has no culture argument, so the decimal separator follows the
        // current culture.
        ProgressString = Helper.FormatPercent(Math.Round(WorldLocationData.Data.MonsterHealth / (monster.MaxHealth / 100.0), 2).ToString());

        var march = this.GetMarch();

        // A march at the location takes priority: it shows the march countdown. With no march, the
        // event timer is shown instead.
        if (march != null)
        {
            InLocation = true;
            MarchWaitHandler();
            Buttons.AddButton(Language.Common.Withdraw, Recall, true);
        }
        else
        {
            InLocation = false;
            SetMonsterTime();
            Buttons.AddButton(Language.Common.Info, Info, true);
        }

    }

    /// <summary>
    /// Runs every 0.2 s while the event still has time left. The next tick is scheduled before the
    /// label is written, and the call that sees zero or less writes the final value and schedules
    /// nothing. The result goes into MarchTimeLeft.
    /// </summary>
    private void SetMonsterTime()
    {
        if (_monsterCompetitionData == null)
        {
            return;
        }

        if (_monsterCompetitionData.RemainingTime > 0)
        {
            Helper.Wait(0.2f, SetMonsterTime, GetHashCode().ToString(CultureInfo.InvariantCulture));
        }
        MarchTimeLeft = Helper.SecondsToString(_monsterCompetitionData.RemainingTime, " ");
    }


    /// <summary>
    /// Polls every 0.3 s and stops once remaining time is 1 s or less. A march at 1.2 s is still
    /// rescheduled, and at 0.9 s the label keeps "0.9 s" as its last value. It also stops when Data
    /// or the march is gone.
    /// </summary>
    private void MarchWaitHandler()
    {
        if (Data == null)
        {
            return;
        }

        var march = GetMarch();

        if (march == null)
        {
            return;
        }

        TimeLeft = Helper.SecondsToString(march.RemainingTime, " ");

        if (march.RemainingTime > 1.0f)
        {
            Helper.Wait(0.3f, MarchWaitHandler, "march" + march.GetHashCode());
        }
    }
    #endregion

}
