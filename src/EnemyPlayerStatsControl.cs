/*
 * Builds the statistics panel for the player stored under the "user" data key. It adds a header,
 * then a scroll holding a main block and four captioned groups of stat rows taken from _stats.
 * When the viewed player is someone else, it also adds a last-visit row, an invite-to-clan button
 * and a contact block, and listens to blacklist and alliance events. The alliance handlers keep
 * sendedRequests current, so CanInviteIntoAlliance can hide the invite button for players already
 * invited. Clean detaches every handler that CreateControls may attach.
 */
using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class EnemyPlayerStatsControl : DynamicControl
{
    /// <summary>
    /// Stays null when the panel shows the local player's own stats, because the buttons are only
    /// built for other players; UpdatePrivateButton checks for this.
    /// </summary>
    private CommonButton _inviteButton;
    protected Scroll _scroll;
    /// <summary>
    /// Alliance applications already sent. RequestsInfoHandler fills it, RequestByRemoveHandler
    /// trims it, and IsAlreadyInvited scans it by user id. It is created only on the path for other
    /// players.
    /// </summary>
    private List<AllianceRequestData> sendedRequests;
    /// <summary>
    /// Reused for each section: CreateControls resolves a new caption block into it before every
    /// AddCaptionBlock call, so that hook always adds the latest one.
    /// </summary>
    protected EnemyStatisticCaptionBlock captionBlock;

    /// <summary>
    /// Loads the panel from its prefab path and lets it stretch in both directions.
    /// </summary>
    public EnemyPlayerStatsControl() : base("EnemyPlayerPanel/StatisticBackground")
    {
        IsFlexibleWidth = IsFlexibleHeight = true;
    }

    /// <summary>
    /// Four stat groups, where index n is rendered by AddStatsn. Reordering the outer list changes
    /// which caption each group appears under.
    /// </summary>
    protected static readonly List<List<StatisticType>> _stats=new List<List<StatisticType>>
    {
        new List<StatisticType>{StatisticType.statTotalDefeatesCount,StatisticType.statTotalVictoriesCount},
        new List<StatisticType>{StatisticType.statArmyTotalCount,StatisticType.statTotalKilledCount,StatisticType.statDefeatedOrders},
        new List<StatisticType>{StatisticType.statCulture,StatisticType.statWood,StatisticType.statStoneRecources,StatisticType.statIron},
        new List<StatisticType>{StatisticType.statQuantityBuildings,StatisticType.statQuantityLevelBuildings,StatisticType.statQuantityBuildingsF,StatisticType.statQuantityAttractionCenter,StatisticType.statQuantityLevelAttractionCenter}
    }; 
    protected override void CreateControls()
    {
        base.CreateControls();
        AddTopControls();
        // The scroll must exist before the section steps below, since they all add into _scroll.
        AddChild(_scroll=new Scroll());
        //Основной блок
        var mainBlock = IoCSetup.Resolve<StatsMainBlock>();
        _scroll.AddChild(mainBlock);
        AddStatsBackgorund();
        captionBlock = IoCSetup.Resolve<EnemyStatisticCaptionBlock>();
        captionBlock.CaptionText = Language.Information_AboutOtherPlayers_Dialog.MainBlockStats;
        AddCaptionBlock();
        AddBetweenBlocksSpacing();
        var userStat = this.GetData<UserStatistic>("user");
        // For another player a last-visit row goes first, which is why AddStats0 starts its row
        // alternation at 1 in that case.
        if (userStat.User.Id != CoreBase.Game.User.Id)
        {
            AddWasInGameStat(userStat);
        }
        AddStats0(userStat);
        AddBetweenBlocksSpacing();
        captionBlock = IoCSetup.Resolve<EnemyStatisticCaptionBlock>();
        captionBlock.CaptionText = Language.Information_AboutOtherPlayers_Dialog.BattleBlockStats;
        AddCaptionBlock();
        AddBetweenBlocksSpacing();
        AddStats1();
        AddBetweenBlocksSpacing();
        captionBlock = IoCSetup.Resolve<EnemyStatisticCaptionBlock>();
        captionBlock.CaptionText = Language.Information_AboutOtherPlayers_Dialog.ArmyBlockStats;
        AddCaptionBlock();
        AddBetweenBlocksSpacing();
        AddStats2();
        AddBetweenBlocksSpacing();
        captionBlock = IoCSetup.Resolve<EnemyStatisticCaptionBlock>();
        captionBlock.CaptionText = Language.Stronghold_Dialog.Resources;
        AddCaptionBlock();
        AddBetweenBlocksSpacing();
        AddStats3();
        var user = this.GetData<UserStatistic>("user").User;
        // On the own profile there are no buttons or event subscriptions, only bottom spacing, so
        // _inviteButton and sendedRequests stay null.
        if(user.Id == CoreBase.Game.User.Id)
        {
            AddBottomSpacing();
            return;
        }
        CoreBase.Server.BlackList.BlacklistUpdateEvent +=BlacklistUpdateEvent ;
        var impossibleOperationControl = IoCSetup.Resolve<StatsContactBlock>();
        var buttonsContainer = new HorizontalButtonsContainer();
        _inviteButton = new CommonButton("EnemyPlayerPanel/ButtonRed", Language.Common.InviteToClan, true);
        _inviteButton.Clicked+= AskInviteUser;
        buttonsContainer.AddChild(_inviteButton);
        AddButtonsSpacing(buttonsContainer);
        // Replaces the contact block's default spacing of 50.
        impossibleOperationControl.ApplySpacing(10);
        buttonsContainer.AddChild(impossibleOperationControl);
        // Must exist before any alliance handler or UpdatePrivateButton runs, since they read or
        // write it.
        sendedRequests=new List<AllianceRequestData>();
        // Only officers and foremen fetch the request list. Their button is refreshed when the
        // reply reaches RequestsInfoHandler, not here.
        if (CoreBase.Game.User.AllianceRole == AllianceMemberRoleType.AllianceOfficer || CoreBase.Game.User.AllianceRole == AllianceMemberRoleType.AllianceForeman)
        {
            CoreBase.Server.Alliance.RequestsInfo+=RequestsInfoHandler;
            CoreBase.Server.Alliance.RequestsByRemove+=RequestByRemoveHandler;
            CoreBase.Server.Alliance.AllianceMemberRemoved+=AllianceMemberRemovedHanlder;
            CoreBase.Server.Alliance.AllianceAddMember+=AllianceAddMemberHandler;
            CoreBase.Server.Alliance.GetAllianceRequests();
        }
        else
        {
            // Other roles fail the role check in CanInviteIntoAlliance, so this hides the button
            // at once.
            UpdatePrivateButton();
        }
        AddChild(buttonsContainer);
    }
    protected virtual void AddButtonsSpacing(HorizontalButtonsContainer buttonContainer)
    {
        buttonContainer.AddChild(new SpacingControl(15,10));
    }
    /// <summary>
    /// Hook for subclasses; the base panel adds no background.
    /// </summary>
    protected virtual void AddStatsBackgorund()
    {
        return;
    }
    protected virtual void AddCaptionBlock()
    {
        _scroll.AddChild(captionBlock);
    }
    /// <summary>
    /// For other players count starts at 1, so the first stat row is light and the rows keep
    /// alternating after the dark last-visit row. On the own profile count is 0 and the first row
    /// is dark.
    /// </summary>
    protected virtual void AddStats0(UserStatistic userStat)
    {
        var stats = _stats[0];
        int count;
        if (userStat.User.Id != CoreBase.Game.User.Id)
            count = 1;
        else
            count = 0;
        AddStats(stats,count);
    }
    protected virtual void AddWasInGameStat(UserStatistic userStat)
    {
        // The last visit is formatted by Helper.SecondsToString with a space separator and drawn
        // as a dark row.
        AddSingleStat(Language.Information_AboutOtherPlayers_Dialog.WasInGame, Helper.SecondsToString(userStat.LastVisit, " "), false);
    }
    protected virtual void AddStats1()
    {
        AddStats(_stats[1]);
    }
    protected virtual void AddStats2()
    {
        AddStats(_stats[2]);
    }
    protected virtual void AddStats3()
    {
        AddStats(_stats[3]);
    }
    protected virtual void AddBetweenBlocksSpacing()
    {
        _scroll.AddChild(new VBorderSpacingControl(6));
    }
    protected virtual void AddBottomSpacing()
    {
        AddChild(new VBorderSpacingControl(10));
    }
    protected virtual void AddTopControls()
    {
        AddChild(new VBorderSpacingControl(1));
        AddChild(new EnemyStatisticHeaderBlock());
    }
    /// <summary>
    /// A list reply replaces sendedRequests, while any other reply appends to it. Only entries of
    /// type AllianceApplication are kept, and then the button visibility is recomputed.
    /// </summary>
    private void RequestsInfoHandler(AllianceRequestEventData allianceRequestData)
    {
        if (allianceRequestData.IsList)
            sendedRequests.Clear();
        for (int i = 0; i < allianceRequestData.List.Count; i++)
        {
            AllianceRequestData allianceMemberData = allianceRequestData.List[i];
            if (allianceMemberData.Type == MessageType.AllianceApplication)
                sendedRequests.Add(allianceMemberData);
        }
        UpdatePrivateButton();
    }

    /// <summary>
    /// Removes the first stored request whose Key matches the first entry of the event. The break
    /// right after Remove is required, because continuing a foreach over a List after changing it
    /// throws InvalidOperationException.
    /// </summary>
    private void RequestByRemoveHandler(AllianceRequestEventData allianceRequestData)
    {
        foreach (AllianceRequestData data in sendedRequests)
        {
            if (data.Key==allianceRequestData.List[0].Key)
            {
                sendedRequests.Remove(data);
                break;
            }
        }
        UpdatePrivateButton();
    }
    /// <summary>
    /// Reacts only when the added member is the viewed player, and defers the refresh by one frame
    /// through Helper.Wait1Frame instead of running it inside the event.
    /// </summary>
    private void AllianceAddMemberHandler(AllianceMemberEventData data)
    {
        UserData user = this.GetData<UserStatistic>("user").User;
        if (data.List[0].User.Id == user.Id)
        {
            Helper.Wait1Frame(UpdatePrivateButton);
        }
    }

    /// <summary>
    /// Same as AllianceAddMemberHandler, but for the viewed player leaving the alliance.
    /// </summary>
    private void AllianceMemberRemovedHanlder(UserData data)
    {
        UserData user = this.GetData<UserStatistic>("user").User;
        if (data.Id == user.Id)
        {
            Helper.Wait1Frame(UpdatePrivateButton);
        }
    }

    /// <summary>
    /// Hides the button when CanInviteIntoAlliance fails. Otherwise the button is shown, and
    /// enabled only if the viewed player's Location.KingdomId equals the kingdom of the local
    /// player's current city.
    /// </summary>
    private void UpdatePrivateButton()
    {
        CoreBase.Log("Invite Button update");
        if (_inviteButton == null)
            return;
        if (!CanInviteIntoAlliance)
        {
            _inviteButton.Visible= false;
        }
        else
        {
            _inviteButton.Visible = true;
            UserData user = this.GetData<UserStatistic>("user").User;
            _inviteButton.Enabled = user.Location.KingdomId == CoreBase.Game.User.CurrentCity.KingdomId;
        }
    }
    /// <summary>
    /// count seeds the row stripe: a row is light when count is odd, and count rises by one per
    /// row. For example, count=1 over three stats gives light, dark, light. Rows go into parent
    /// when one is given, otherwise into _scroll.
    /// </summary>
    protected void AddStats(List<StatisticType> statsList,int count=0,DynamicControl parent=null)
    {
        var userStat = this.GetData<UserStatistic>("user");
        for (int i = 0; i < statsList.Count; i++)
        {
            var type = statsList[i];
            var value = userStat.Statistics[type];
            // A zero victory count is replaced by the player's PowerTotal before display.
            if (type == StatisticType.statTotalVictoriesCount && value == 0)
            {
                value = userStat.User.PowerTotal;
            }
            var item = new EnemyStatisticItem(type, value) { IsLightLine = count % 2 > 0 };
            if(parent==null)
                _scroll.AddChild(item);
            else
                parent.AddChild(item);
            count++;
        }
    }
    protected void AddSingleStat(string text, string value, bool isLightLine, DynamicControl parent=null)
    {
        var item = new EnemyStatisticItem(text, value) { IsLightLine = isLightLine };
        if (parent == null)
            _scroll.AddChild(item);
        else
            parent.AddChild(item);
    }
    /// <summary>
    /// Add hides the invite button directly without rechecking. Remove recomputes the button
    /// through UpdatePrivateButton, and other update types are ignored.
    /// </summary>
    private void BlacklistUpdateEvent(UpdateTypes type, BlacklistUserEventData data)
    {
        if(type==UpdateTypes.Add)
        {
            _inviteButton.Visible = false;
        }
        else if (type == UpdateTypes.Remove)
        {
            UpdatePrivateButton();
        }
    }
    /// <summary>
    /// Detaches every handler CreateControls may attach, whether or not the branch that attaches it
    /// ran.
    /// </summary>
    public override void Clean()
    {
        if (_inviteButton != null)
            _inviteButton.Clicked -= AskInviteUser;
        CoreBase.Server.Alliance.RequestsInfo -= RequestsInfoHandler;
        CoreBase.Server.Alliance.RequestsByRemove -= RequestByRemoveHandler;
        CoreBase.Server.Alliance.AllianceMemberRemoved -= AllianceMemberRemovedHanlder;
        CoreBase.Server.Alliance.AllianceAddMember -= AllianceAddMemberHandler;
        CoreBase.Server.BlackList.BlacklistUpdateEvent -= BlacklistUpdateEvent;
        base.Clean();
    }

    #region Logic

    /// <summary>
    /// Asks for confirmation, showing the viewed player's name. Yes runs InviteUser and No returns
    /// via PanelManager.Back.
    /// </summary>
    private void AskInviteUser()
    {
        PanelManager.OpenAlertDialog(Language.Message.Attention, string.Format(Language.Message.YouSureYouWantToOfferPlayerToJoinYourClan, DataHelper.GetUserName(this.GetData<UserStatistic>("user").User)),
            InviteUser, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
    }
    private void InviteUser()
    {
        // Sends the invite only when the local player has an alliance. The text comes from system
        // message template 8 with a tag carrying the alliance id. The request list is then fetched
        // again, so RequestsInfoHandler can record the new application.
        if (CoreBase.Game.User.Alliance != null)
        {
            CoreBase.Server.Alliance.SendRequestToUser(this.GetData<UserStatistic>("user").User.Id,
                string.Format((string) Language.Types_Of_System_Messages.Message[8], "<id" + CoreBase.Game.User.Alliance.Id + ">!"));
            CoreBase.Server.Alliance.GetAllianceRequests();
        }
        // The button is hidden whether or not a request was sent, and PanelManager.Back then
        // closes the dialog.
        _inviteButton.Visible = false; 
        PanelManager.Back();
    }

    #endregion Logic

    /// <summary>
    /// Checks run in order and the first failure returns false. The local player needs an alliance,
    /// a current city with no phantom, and an officer or foreman role. The viewed player's
    /// Location.Point.Z must equal the city's KingdomId, and the viewed player must not be invited
    /// already, blacklisted, in the member list or in the same alliance.
    /// </summary>
    public bool CanInviteIntoAlliance
    {
        get
        {
            User user = CoreBase.Game.User;
            UserData enemyUser = this.GetData<UserStatistic>("user").User;
            if (user.Alliance == null)
                return false;
            
            if (CoreBase.Game.User.CurrentCity.CityPhantom != null)
                return false;

            if (user.AllianceRole != AllianceMemberRoleType.AllianceForeman &&
                user.AllianceRole != AllianceMemberRoleType.AllianceOfficer)
                return false;
            if (CoreBase.Game.User.CurrentCity.KingdomId != enemyUser.Location.Point.Z)
                return false; 
            // With the current city already known to have no phantom, this rejects a viewed player
            // whose CityPhantom is set.
            if (CoreBase.Game.User.CurrentCity.CityPhantom != null && enemyUser.CityPhantom == null ||
                CoreBase.Game.User.CurrentCity.CityPhantom == null && enemyUser.CityPhantom != null)
                return false; 
            if(IsAlreadyInvited(enemyUser))
                return false; 
            if(user.BlacklistUsers.ContainsKey(enemyUser.Id))
                return false;
            foreach (var member in user.AllianceMembers.List)
            {
                if (member.User.Id == enemyUser.Id)
                    return false;
            }
            // -1 stands for no alliance. For example, a viewed player without an alliance gives
            // -1, which differs from the local alliance id, so this check passes.
            var enemyAllianceId = enemyUser.Alliance != null ? enemyUser.Alliance.Id : -1;
            if (CoreBase.Game.User.Alliance.Id == enemyAllianceId)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Linear scan of sendedRequests by user id.
    /// </summary>
    private bool IsAlreadyInvited(UserData user)
    {
        for (int i = 0; i < sendedRequests.Count; i++)
        {
            if (sendedRequests[i].User.Id==user.Id)
                return true;
        }
        return false;
    }
}
