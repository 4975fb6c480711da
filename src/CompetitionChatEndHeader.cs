/*
 * Shows the header for a finished competition: the header prefab without a time field gets its
 * name label set to the completed-competition text when its controls are built. Nothing in this
 * class changes that text later.
 */
using Data;
using EZData;
using Veltelix;
using Newtonsoft.Json;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CompetitionChatEndHeader : DynamicControl
{
    private CompetitionData _competitionData;
    private readonly Property<string> _privateNameProperty = new Property<string>();
    public CompetitionChatEndHeader() : base("ChatPanel/CompetitionChatHeaderWithoutTime")
    {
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

    protected override void CreateControls()
    {
        base.CreateControls();

        Name = Language.DailyCompetitions_Dialog.CompetitionCompleted;
    }
}
