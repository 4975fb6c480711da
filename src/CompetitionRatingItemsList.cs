/*
 * Shows one leaderboard row for a competition entrant. The entrant is a single player for
 * PrivatePvpDonate, or an alliance for Alliance and AllianceCumulative, as set by the type passed
 * at construction. CreateControls fills the kingdom text, name, points, place and highlight, and
 * SetImages adds the player avatar or alliance crest. Expand toggles the row: expanding adds one
 * reward item per present listed for the member's place, collapsing clears them, and the parent
 * then relays out. PreferableSize measures the child content for the row's height, reusing the
 * last measurement while the content is hidden.
 */
using System;
using EZData;
using UnityEngine;
using Braredex.Vikings.Server.API.Dictionary;

public class CompetitionRatingItemsList : RatingListItem
{
    private readonly CompetitionMemberData _member;
    private readonly CompetitionData _competitionData;
    /// <summary>
    /// Decides which subclass _member is cast to. AddAvatar and AddInfo cast without a null check,
    /// so the type and the member's class must agree.
    /// </summary>
    private readonly Braredex.Vikings.Server.API.Dictionary.CompetitionsType _type;

    /// <summary>
    /// Last computed row size; returned unchanged while the content is inactive.
    /// </summary>
    protected Point _oldSize;

    #region ExpandedProperty

    private readonly Property<bool> _privateExpandedProperty = new Property<bool>();

    public Property<bool> ExpandedProperty
    {
        get { return _privateExpandedProperty; }
    }

    public bool Expanded
    {
        get { return ExpandedProperty.GetValue(); }
        set { ExpandedProperty.SetValue(value); }
    }

    #endregion

    #region ClickIconEffectEnableProperty

    private readonly Property<bool> _privateClickIconEffectEnableProperty = new Property<bool>();

    public Property<bool> ClickIconEffectEnableProperty
    {
        get { return _privateClickIconEffectEnableProperty; }
    }

    public bool ClickIconEffectEnable
    {
        get { return ClickIconEffectEnableProperty.GetValue(); }
        set { ClickIconEffectEnableProperty.SetValue(value); }
    }

    #endregion

    public CompetitionRatingItemsList(CompetitionMemberData member, CompetitionData competitionData, Braredex.Vikings.Server.API.Dictionary.CompetitionsType type)
        : base("Competitions/CompetitionRatingItemsList")
    {
        _member = member;
        _competitionData = competitionData;
        _type = type;
    }

    public void Expand()
    {
        Expanded = !Expanded;
        SoundManager.Instance.PlaySoundByName("kb_click_board", false, string.Empty);
        // Rebuilds the reward children for the new Expanded state and relays out the parent.
        UpdateElements();
    }

    public override void ShowInfoClick()
    {
        // No statistics or alliance request is started while the server plugin reports it is
        // waiting on a command.
        if (Server.BasePlugin.IsWaitCommand)
        {
            return;
        }

        // Competition types other than the three handled here fall through with no action.
        switch (_type)
        {
            case CompetitionsType.PrivatePvpDonate:
                var userMember = _member as UserCompetitionMemberData;
                if (userMember == null || userMember.User == null)
                {
                    return;
                }

                ShowUserStatistics(userMember.User.Id);
                break;
            case CompetitionsType.Alliance:
            case CompetitionsType.AllianceCumulative:
                var allianceMember = _member as AllianceCompetitionMemberData;
                if (allianceMember == null || allianceMember.Alliance == null)
                {
                    return;
                }

                ShowAlliancePanel(allianceMember.Alliance.Id);
                break;
        }
    }

    public void IconOnPressStart()
    {
        ClickIconEffectEnable = true;
    }

    public void IconOnPressEnd()
    {
        ClickIconEffectEnable = false;
    }

    public override Transform ContentTransform
    {
        // The reward items added by UpdateElements are measured under this child path of the row's
        // prefab.
        get { return Instance.transform.Find("Content/childs"); }
    }

    public override Point PreferableSize
    {
        get
        {
            // The first call always measures because _oldSize starts null. Afterwards, a hidden
            // content node returns the cached size.
            if (ContentTransform.gameObject.activeInHierarchy || _oldSize == null)
            {
                Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform);
                var height = Mathf.RoundToInt(bounds.size.y);
                // Height is the content bounds plus 90, and width is 0. For example, content
                // bounds 140 high give a row height of 230.
                _oldSize = new Point(0, height + 90, 0);
            }

            return _oldSize;
        }
    }

    protected virtual void SetInformationText(string kingdomName)
    {
        // Uses NGUI colour markup: [rrggbb] starts a colour and [-] ends it, so the label and the
        // kingdom name get different colours.
        Information = "[553615]" + Language.DailyCompetitions_Dialog.KingdomN + "[-] [8E0802]" + kingdomName + "[-]";
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddInfo();
    }

    private void AddAvatar()
    {
        switch (_type)
        {
            case CompetitionsType.PrivatePvpDonate:
                var userMember = _member as UserCompetitionMemberData;
                InitAvatar(userMember.User.Photo);
                break;
            case CompetitionsType.Alliance:
            case CompetitionsType.AllianceCumulative:
                var allianceMember = _member as AllianceCompetitionMemberData;
                InitGerb(allianceMember.Alliance);
                break;
        }

    }

    private void AddInfo()
    {
        string kingdomName = string.Empty;
        string nickname = string.Empty;

        switch (_type)
        {
            case CompetitionsType.PrivatePvpDonate:
                var userMember = _member as UserCompetitionMemberData;

                // The kingdom id is the Z of the user's location point. If KingdomManager does not
                // know it, the location's own name is shown.
                var userKingdomId = userMember.User.Location.Point.Z;
                if (CoreBase.Game.KingdomManager.KingdomsById.ContainsKey(userKingdomId))
                {
                    var userKingdom = CoreBase.Game.KingdomManager.KingdomsById[userKingdomId];
                    kingdomName = userKingdom.Name;
                }
                else
                {
                    kingdomName = userMember.User.Location.Name;
                }

                // Prefixes the alliance tag when present, e.g. tag ABC and name Bob give "[ABC]
                // Bob".
                if (userMember.User.Alliance != null && userMember.User.Alliance.Tag != string.Empty)
                {
                    nickname = "[" + userMember.User.Alliance.Tag + "] " + userMember.User.Name;
                }
                else
                {
                    nickname = userMember.User.Name;
                }

                Selected = userMember.User.Id == CoreBase.Game.User.Id;
                break;
            case CompetitionsType.Alliance:
            case CompetitionsType.AllianceCumulative:
                var allianceMember = _member as AllianceCompetitionMemberData;

                // Without a leader, kingdomName stays empty and the information line shows only
                // the label.
                if (allianceMember.Alliance.Leader != null)
                {
                    // The leader's CityPhantom point is preferred over the leader's location for
                    // finding the kingdom.
                    var userKingdomIdAlliance = allianceMember.Alliance.Leader.CityPhantom != null
                        ? allianceMember.Alliance.Leader.CityPhantom.Point.Z
                        : allianceMember.Alliance.Leader.Location.Point.Z;

                    if (CoreBase.Game.KingdomManager.KingdomsById.ContainsKey(userKingdomIdAlliance))
                    {
                        var userKingdom = CoreBase.Game.KingdomManager.KingdomsById[userKingdomIdAlliance];
                        kingdomName = userKingdom.Name;
                    }
                    else
                    {
                        kingdomName = allianceMember.Alliance.Leader.Location.Name;
                    }
                }

                nickname = "[" + allianceMember.Alliance.Tag + "] " + allianceMember.Alliance.Name;
                // An alliance row is highlighted when the signed-in user belongs to that alliance.
                Selected = CoreBase.Game.User.Alliance != null && CoreBase.Game.User.Alliance.Id == allianceMember.Alliance.Id;
                break;
        }

        SetInformationText(kingdomName);
        Nickname = nickname;
        // Points are rounded before formatting. Top3 is true for places 1, 2 and 3.
        Rating = Helper.FormatNumberWithSeparator(Math.Round(_member.Points), 0);
        PlaceValue = _member.Place.ToString();
        Top3 = _member.Place <= 3;
    }

    private void UpdateElements()
    {
        if (!Expanded)
        {
            // Collapsing removes every reward child added by an earlier expand.
            CleanChilds();
        }
        else
        {
            // The list is indexed by place minus one, so place 3 reads index 2. The guards below
            // return with a warning when that index does not exist.
            var places = _competitionData.WinnersSortedByPlaces();

            if (places.Count == 0)
            {
                CoreBase.LogWarning("places count is 0");
                return;
            }

            if (places.Count < _member.Place)
            {
                CoreBase.LogWarning("places count is " + places.Count + " member place is " + _member.Place);
                return;
            }

            var competitionPresents = places[_member.Place - 1].Presents;

            // Without a present list for the place, nothing is added and the parent is not
            // updated.
            if (competitionPresents == null)
            {
                return;
            }

            for (var i = 0; i < competitionPresents.Count; i++)
            {
                var presentContainer = new CompetitionRatingItem(competitionPresents[i]);
                AddChild(presentContainer);
            }
        }

        // The row's height changes with its children, so the parent must relay out through
        // PreferableSize.
        Parent.Update();
    }

    protected override void SetImages()
    {
        base.SetImages();
        // The avatar or crest is added after the base images are set.
        AddAvatar();
    }
}
