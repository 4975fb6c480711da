/*
 * Shows the closing banner of a competition chat: an "ended at" title, a note that messages can no
 * longer be sent, and the finish time. All three labels are filled once, in CreateControls, from
 * the stored CompetitionData. UpdateCompetitionData only replaces the stored data, so the labels
 * show the new data only if CreateControls runs afterwards.
 */
using Data;
using EZData;
using Veltelix;
using Newtonsoft.Json;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CompetitionOverChatControl : DynamicControl
{
    private CompetitionData _competitionData;
    private readonly Property<string> _privateNameProperty = new Property<string>();
    private readonly Property<string> _privateTimeValueProperty = new Property<string>();
    private readonly Property<string> _privateOverValueProperty = new Property<string>();
    public CompetitionOverChatControl(CompetitionData competitionData) : base("ChatPanel/CompetitionOverChatControl")
    {
        _competitionData = competitionData;
    }

    public Property<string> NameProperty
    {
        get { return _privateNameProperty; }
    }

    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }

    public Property<string> TimeValueProperty
    {
        get { return _privateTimeValueProperty; }
    }

    public string TimeValue
    {
        get { return TimeValueProperty.GetValue(); }
        set { TimeValueProperty.SetValue(value); }
    }

    public Property<string> OverValueProperty
    {
        get { return _privateOverValueProperty; }
    }

    public string OverValue
    {
        get { return OverValueProperty.GetValue(); }
        set { OverValueProperty.SetValue(value); }
    }

    public void UpdateCompetitionData(CompetitionData competitionData)
    {
        _competitionData = competitionData;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // The finish time is written only for Closed status, as hours:minutes followed by
        // day/month/two-digit year; for other statuses TimeValue is left unset.
        if (_competitionData.CompetitionStatus == CompetitionStatus.Closed)
        {
            TimeValue = string.Format("{0:HH}:{0:mm} {0:dd}/{0:MM}/{0:yy}", _competitionData.FinishTime);
        }
        Name = Language.KingdomsWar.CompetitionEndedAt;
        OverValue = Language.KingdomsWar.YouCantLongerSendMessagesChat;
    }
}
