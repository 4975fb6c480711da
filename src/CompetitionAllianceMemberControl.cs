/*
 * Shows one competition participant as a list row with name, rating, avatar and an own-row
 * highlight. The row is built from either a competition member record or an alliance member
 * record. The constructor stores one of the two, and CreateControls fills the properties from
 * whichever is set; only the competition record supplies points. Tapping the row plays a sound and
 * asks the enemy manager for that user's statistics. The one-shot handler then unsubscribes and
 * opens the enemy player panel, and Clean drops any subscription still pending.
 */
using System;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CompetitionAllianceMemberControl : DynamicControl
{
    /// <summary>
    /// Only one of these two is set, by whichever constructor ran. Every method picks the non-null
    /// one with the same ternary, so checks must test _member first.
    /// </summary>
    private readonly UserCompetitionMemberData _member;
    private readonly Data.AllianceMemberData _allianceMember;

    #region NicknameProperty

    /// <summary>
    /// Each region pairs a Property&lt;T&gt; object with a plain accessor that reads and writes its
    /// value through GetValue and SetValue.
    /// </summary>
    private readonly Property<string> _privateNicknameProperty = new Property<string>();

    public Property<string> NicknameProperty
    {
        get { return _privateNicknameProperty; }
    }

    public string Nickname
    {
        get { return NicknameProperty.GetValue(); }
        set { NicknameProperty.SetValue(value); }
    }

    #endregion

    #region RatingProperty

    private readonly Property<string> _privateRatingProperty = new Property<string>();

    public Property<string> RatingProperty
    {
        get { return _privateRatingProperty; }
    }

    public string Rating
    {
        get { return RatingProperty.GetValue(); }
        set { RatingProperty.SetValue(value); }
    }

    #endregion

    #region SelectedProperty

    private readonly Property<bool> _privateSelectedProperty = new Property<bool>();

    public Property<bool> SelectedProperty
    {
        get { return _privateSelectedProperty; }
    }

    public bool Selected
    {
        get { return SelectedProperty.GetValue(); }
        set { SelectedProperty.SetValue(value); }
    }

    #endregion

    #region ClickEffectEnableProperty

    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();

    public Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }

    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    #endregion

    #region AvatarProperty

    private readonly Property<Texture2D> _privateAvatarProperty = new Property<Texture2D>();

    public Property<Texture2D> AvatarProperty
    {
        get { return _privateAvatarProperty; }
    }

    public Texture2D Avatar
    {
        get { return AvatarProperty.GetValue(); }
        set { AvatarProperty.SetValue(value); }
    }

    #endregion

    public CompetitionAllianceMemberControl(UserCompetitionMemberData member)
        : base("Competitions/CompetitionAllianceMemberControl")
    {
        _member = member;
    }

    public CompetitionAllianceMemberControl(Data.AllianceMemberData member)
        : base("Competitions/CompetitionAllianceMemberControl")
    {
        _allianceMember = member;
    }

    public void ShowInfoClick()
    {
        // With neither record set there is no user id to request, so the tap does nothing and
        // plays no sound.
        if (_member == null && _allianceMember == null)
        {
            return;
        }

        SoundManager.Instance.PlaySoundByName("kb_player_info", false, "click_base");

        // Removing before adding keeps a single subscription when the row is tapped again before a
        // reply arrives, so one reply opens one panel.
        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
        CoreBase.Game.EnemyManager.StatisticReceived += UserStatisticReceivedHandler;
        CoreBase.Game.EnemyManager.RequestStatistic(_member != null ? _member.User.Id : _allianceMember.User.Id);
    }

    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    public override void Clean()
    {
        base.Clean();
        // A request may still be pending when the row is cleaned; unsubscribing here stops the
        // reply from reaching a cleaned control.
        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Same guard as ShowInfoClick: without a record the row keeps its empty default values.
        if (_member == null && _allianceMember == null)
        {
            return;
        }

        Nickname = _member != null ? _member.User.Name : _allianceMember.User.Name;
        // Only competition records carry points, so an alliance-member row always shows a
        // formatted 0. For a competition record, 1234.6 points rounds to 1235 before formatting.
        Rating = Helper.FormatNumberWithSeparator(Math.Round(_member != null ? _member.Points : 0));
        // The helper receives the AvatarProperty object rather than a texture.
        Helper.LoadUserAvatar(_member != null ? _member.User.Photo : _allianceMember.User.Photo, AvatarProperty);
        // True only for the signed-in player's own row.
        Selected = _member != null ? _member.User.Id == CoreBase.Game.User.Id : _allianceMember.User.Id == CoreBase.Game.User.Id;
    }

    private void UserStatisticReceivedHandler(Data.UserStatistic user)
    {
        // One-shot: after the first reply this row no longer reacts to statistics from other
        // requests.
        CoreBase.Game.EnemyManager.StatisticReceived -= UserStatisticReceivedHandler;

        var data = new PanelData();
        // The statistics are passed to EnemyPlayerPanel under the key "user".
        data.Set("user", user);

        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data);
    }
}
