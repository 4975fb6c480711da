/*
 * Shows one system mail in a dialog: a scroll area filled with controls chosen by the mail's
 * subtype, followed by a navigation block for previous, next and delete. UpdateMail sets a
 * fallback caption, marks unread mail read on the server, and rebuilds the scroll through
 * AddBlocks. AddBlocks' switch replaces that caption with a per-subtype title in most cases.
 * Navigation keeps a start offset in the dialog's Data entry "currentStartIndex". When no next
 * mail is loaded, Next asks the server for one more system mail and waits for a one-shot MailAdd
 * event before firing the next-click. Virtual hooks let subclasses change the borders, the award
 * separators and one resolve name.
 */
using System;
using UnityEngine;
using ServerApi = Braredex.Vikings.Server.API;
using Dictionary = Braredex.Vikings.Server.API.Dictionary;
using Assets.Scripts.Prefabs.UI.MailSystem.Related.OldReport.MailSystem.ReportMail.ReportDetails;

public class SystemMailDialog : MailDialog
{
    /// <summary>
    /// Scroll area that AddBlocks empties and refills on every UpdateMail; DetailsChangedHandler
    /// walks its children to set visibility.
    /// </summary>
    private Scroll _scroll;
    /// <summary>
    /// Navigation block built in CreateControls. Its three click events route to the handlers at
    /// the end of the class, and UpdateNavigation sets its enabled states.
    /// </summary>
    private ReportMailNavigationBlock _nav;

    /// <summary>
    /// Offset used to fetch further system mail from the server. It is loaded from, and written
    /// back to, the Data entry "currentStartIndex".
    /// </summary>
    private int _currentStartIndex;
    /// <summary>
    /// True only when UpdateNavigation received a non-null next mail and MailCount is above zero.
    /// When false, NextClickedHandler requests a mail from the server instead of moving to a loaded
    /// one.
    /// </summary>
    private bool _nexIsEnabled;

    public SystemMailDialog() : base("EmptyControlWithBackground")
    {
    }

    /// <summary>
    /// Null when MailData is not a ReportMailData; UpdateMail and AddBlocks read its members
    /// directly, so this dialog expects report mail data.
    /// </summary>
    private Data.ReportMailData Mail
    {
        get { return MailData as Data.ReportMailData; }
    }

    /// <summary>
    /// Current user's total system mail count, used both for the Next button state and for the
    /// server request offset.
    /// </summary>
    private int MailCount
    {
        get { return CoreBase.Game.User.SystemCount; }
    }

    public override void UpdateMail()
    {
        // Fallback caption. AddBlocks overwrites it for most subtypes, but it remains for
        // ClanInvitation, ClanCreate, unlisted subtypes, and title-checked cases whose title entry
        // is null.
        PanelCaption = string.Format("{0} (key: {1})", DataHelper.GetUserName(MailData.User), Mail.Key);

        // Only unread mail triggers the server MarkRead call, so reopening an already read mail
        // sends nothing.
        if (Mail.Unread)
        {
            CoreBase.Server.Mail.MarkRead(ServerApi.MailGroup.System, Mail.Key);
        }

        AddBlocks();
    }

    public override void UpdateNavigation(Data.MailData prev, Data.MailData next)
    {
        _nav.IsPrevEnabled = prev != null;
        // The chained assignment sets both the button and _nexIsEnabled; with a next mail present
        // but MailCount zero, both stay false.
        _nav.IsNextEnabled = _nexIsEnabled = next != null && MailCount > 0;

        // With no loaded next mail, the button can still be enabled when the user has more system
        // mail than the stored offset. For example, MailCount 10 and offset 3 enables it;
        // _nexIsEnabled stays false, so a click takes the server request path.
        if (next == null)
        {
            _currentStartIndex = Data.Get<int>("currentStartIndex");
            _nav.IsNextEnabled = MailCount > _currentStartIndex;
        }
    }

    public override void Clean()
    {
        // Drops the handler NextClickedHandler may have added for a pending request, so a late
        // MailAdd does not fire a next-click on a cleaned dialog.
        CoreBase.Server.Mail.MailAdd -= MailAddHandler;

        base.Clean();
    }

    /// <summary>
    /// Subclass hook for the spacing added just before the scroll in CreateControls.
    /// </summary>
    protected virtual void AddTopBorder()
    {
        AddChild(new SpacingControl(0, 11));
    }

    /// <summary>
    /// Subclass hook for the spacing added right after the scroll, before the navigation block.
    /// </summary>
    protected virtual void AddBottomBorder()
    {
        AddChild(new SpacingControl(0, 12));
    }

    /// <summary>
    /// Runs at the start of each AddBlocks rebuild, after the scroll is emptied, so the spacer is
    /// added again every time.
    /// </summary>
    protected virtual void AddScrollTopBorder()
    {
        _scroll.AddChild(new VBorderSpacingControl(6));
    }

    /// <summary>
    /// Empty by default. It is called between consecutive award items, never before the first, so
    /// an override can add a separator to the given list control.
    /// </summary>
    protected virtual void AddAwardsListSeparator(DynamicControl layout)
    {
    }

    /// <summary>
    /// The returned value is passed to IoCSetup.Resolve for the InfoCaptionSystemMailControl in the
    /// WonderStolen case; the default passes null.
    /// </summary>
    protected virtual string GetDignityPrefabName()
    {
        return null;
    }

    /// <summary>
    /// Called by the two competition invitation cases with _scroll and the awards list control,
    /// which goes in as AddChild's second argument. Callers ignore the returned control.
    /// </summary>
    protected virtual DynamicControl AddInfoCaption(DynamicControl scroll, DynamicControl checkpointList)
    {
        return scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>(null), checkpointList);
    }

    protected override void CreateControls()
    {
        // Children are added after the base controls in this order: top border, scroll, bottom
        // border, navigation block.
        base.CreateControls();

        AddTopBorder();

        _scroll = this.AddChild<Scroll>();

        AddBottomBorder();

        AddChild(_nav = new ReportMailNavigationBlock
        {
            DeleteString = Language.Common.DeleteLetter
        });

        // The delete button and the ClanLeave decline button share RemoveClickedHandler.
        _nav.PrevClicked += PrevClickedHandler;
        _nav.NextClicked += NextClickedHandler;
        _nav.RemoveClicked += RemoveClickedHandler;

        // Loads the stored offset so this dialog continues from where earlier Next requests left
        // it.
        _currentStartIndex = Data.Get<int>("currentStartIndex");
    }

    private void AddBlocks()
    {
        // The update lock covers the whole rebuild and is released only at the end, after
        // visibility is adjusted.
        LockUpdate(true);

        // Clearing first discards the controls of the previously shown mail, including any
        // AcceptSystemMailControl wired to RemoveClickedHandler.
        _scroll.CleanChilds();

        AddScrollTopBorder();

        // Every subtype gets the day-time control first. ClanInvitation and subtypes not handled
        // by the switch show only this control.
        _scroll.AddChild(new DayTimeSystemMailControl());

        Data.ReportMailData mailData = Mail;

        // Logging only; these lines print the subtype as a number and as a name next to
        // ClanIsTaken and do not affect the layout.
        CoreBase.Log(((int) mailData.System.SubType).ToString() + " = " + (int) ServerApi.SystemMailType.ClanIsTaken);
        CoreBase.Log(mailData.System.SubType + " = " + ServerApi.SystemMailType.ClanIsTaken);

        int titleId = 0;
        UnityEngine.Debug.Log(" -- Mail.System.SubType=" + Mail.System.SubType);
        // Each case picks a caption and the controls for that subtype. Most captions come from the
        // Types_Of_System_Messages title table, indexed by the subtype's integer value and cast to
        // string.
        switch (Mail.System.SubType)
        {
            case ServerApi.SystemMailType.ClanIsTaken:

                PanelCaption = (string) Language.Types_Of_System_Messages.Title[(int) Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<ItemRecieveSystemMailControl>());
                _scroll.AddChild(IoCSetup.Resolve<AllianceInfoSystemMailControl>());

                break;
            case ServerApi.SystemMailType.ClanJoinRejected:

                // Some subtypes use a fixed caption string instead of the title table.
                PanelCaption = Language.MailMoreDetailed_Dialogs.WinName_RequestDenied;

                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>("InfoBlock2"));
                _scroll.AddChild(IoCSetup.Resolve<AllianceInfoSystemMailControl>());

                break;
            case ServerApi.SystemMailType.ClanJoin:

                PanelCaption = (string) Language.Types_Of_System_Messages.Title[(int) Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>(null));
                _scroll.AddChild(IoCSetup.Resolve<AllianceInfoSystemMailControl>());

                break;
            case ServerApi.SystemMailType.ClanKick:
                PanelCaption = Language.MailMoreDetailed_Dialogs.WinName_YouLeftClan;

                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>("InfoBlock2"));
                _scroll.AddChild(IoCSetup.Resolve<AllianceInfoSystemMailControl>());

                break;

            // Adds nothing, so only the day-time control and the UpdateMail caption remain.
            case ServerApi.SystemMailType.ClanInvitation:

                break;

            case ServerApi.SystemMailType.ClanInvitationAccepted:

                PanelCaption = (string) Language.Types_Of_System_Messages.Title[(int) Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>(null));
                _scroll.AddChild(IoCSetup.Resolve<AllianceInfoSystemMailControl>());

                break;
            case ServerApi.SystemMailType.ClanInvitationRejected:

                PanelCaption = (string) Language.Types_Of_System_Messages.Title[(int) Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<InfoDetalSystemMailControl>());
                // UserInfoSystemMailControl is constructed directly with false rather than
                // resolved through IoCSetup.
                _scroll.AddChild(new UserInfoSystemMailControl(false));

                break;

            case ServerApi.SystemMailType.ClanLose:

                PanelCaption = (string) Language.Types_Of_System_Messages.Title[(int) Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>("InfoBlock2"));
                _scroll.AddChild(new UserInfoSystemMailControl(false));

                break;
            case ServerApi.SystemMailType.ClanLoseAccepted:

                PanelCaption = (string) Language.Types_Of_System_Messages.Title[(int) Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<InfoCaptionSystemMailControl>(null));

                break;

            case ServerApi.SystemMailType.ClanMemberJoined:

                PanelCaption = Language.MailMoreDetailed_Dialogs.WinName_PlayerJoinedClan;

                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>("InfoBlock2"));
                _scroll.AddChild(new UserInfoSystemMailControl(false));
                break;

            case ServerApi.SystemMailType.ClanMemberLeft:

                PanelCaption = Language.MailMoreDetailed_Dialogs.WinName_PlayerLeftClan;

                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>("InfoBlock2"));
                _scroll.AddChild(new UserInfoSystemMailControl(false));
                break;
            case ServerApi.SystemMailType.ClanRole:

                PanelCaption = (string) Language.Types_Of_System_Messages.Title[(int) ServerApi.SystemMailType.ClanRole];

                // The comment variant of the info block is used only when the mail carries
                // MessageText; null and empty both fall back to "InfoBlock2".
                if (!String.IsNullOrEmpty(Mail.System.MessageText))
                {
                    _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>("InfoBlock2withComment"));
                }
                else
                {
                    _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>("InfoBlock2"));
                }

                _scroll.AddChild(new UserInfoSystemMailControl(false));
                break;

            case ServerApi.SystemMailType.ClanInvitationBeenRejected:

                PanelCaption = Language.MailMoreDetailed_Dialogs.WinName_InvitationBeenDenied;

                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>("InfoBlock2"));
                _scroll.AddChild(new UserInfoSystemMailControl(false));

                break;
            case ServerApi.SystemMailType.ReportClanChat:

                PanelCaption = Language.MailMoreDetailed_Dialogs.WinName_NewPostOnClanWall;
                _scroll.AddChild(IoCSetup.Resolve<InfoViewSystemMailControl>());
                _scroll.AddChild(new UserInfoSystemMailControl(false));

                break;

            // No caption is set here, so the UpdateMail caption stays.
            case ServerApi.SystemMailType.ClanCreate:

                _scroll.AddChild(IoCSetup.Resolve<InfoCaptionSystemMailControl>(null));

                break;

            case ServerApi.SystemMailType.ClanInvitationRejectedAccepted:

                // The caption uses a fixed title index rather than this subtype's value.
                PanelCaption = (string) Language.Types_Of_System_Messages.Title[5];

                if (!String.IsNullOrEmpty(Mail.System.MessageText))
                {
                    _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>("InfoBlock2withComment"));
                }
                else
                {
                    _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>("InfoBlock2"));
                }

                _scroll.AddChild(IoCSetup.Resolve<AllianceInfoSystemMailControl>());
                break;
            case ServerApi.SystemMailType.ClanLeave:

                // The caption uses a fixed title index rather than this subtype's value.
                PanelCaption = (string) Language.Types_Of_System_Messages.Title[7];

                AcceptSystemMailControl mailControl = new AcceptSystemMailControl
                {
                    DeclineClickSound = "alliance_invitation_cancel",
                };
                _scroll.AddChild(mailControl);

                // Declining goes through the same handler as the navigation delete button, so it
                // removes this mail via FireRemoveClicked.
                mailControl.RemoveClicked += RemoveClickedHandler;

                _scroll.AddChild(IoCSetup.Resolve<AllianceInfoSystemMailControl>());
                break;

            case ServerApi.SystemMailType.CompetitionPointsDistributionReward:
                titleId = (int) ServerApi.SystemMailType.CompetitionPointsDistributionReward;


                // The title entry is checked for null before use; a missing entry keeps the
                // UpdateMail caption.
                if (Language.Types_Of_System_Messages.Title[titleId] != null)
                {
                    PanelCaption = (string) Language.Types_Of_System_Messages.Title[titleId];
                }
                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>(null));

                // Without presents, the case ends after the info control and no reward list is
                // built.
                if (Mail.System.CompetitionMessage.Presents == null) break;
                // The reward caption control becomes the parent of the award items below; -1 is
                // passed as AddChild's second argument.
                DynamicControl layout = _scroll.AddChild(
                    new BonusListCaptionSystemMailControl {Caption = Language.MailMoreDetailed_Dialogs.Reward},
                    -1
                    );

                // The separator hook runs before every item except the first, so three presents
                // give two AddAwardsListSeparator calls.
                for (int i = 0; i < Mail.System.CompetitionMessage.Presents.List.Count; i++)
                {
                    Data.PresentData data = Mail.System.CompetitionMessage.Presents[i];
                    if (i != 0)
                    {
                        AddAwardsListSeparator(layout);
                    }

                    // Each item is resolved with the present data and true as its constructor
                    // arguments.
                    layout.AddChild(
                        IoCSetup.Resolve<CompetitionAwardsListItemControl>(
                            new object[] {data, true}
                            )
                        );
                }

                break;
            case ServerApi.SystemMailType.CompetitionInvitation:
                titleId = (int) ServerApi.SystemMailType.CompetitionInvitation;
                if (Language.Types_Of_System_Messages.Title[titleId] != null)
                {
                    PanelCaption = (string) Language.Types_Of_System_Messages.Title[titleId];
                }

                // The image comes from CompetitionMessage.ImageURL, which is read before Presents
                // is checked.
                _scroll.AddChild(
                    new SystemCompetitionInfoControl(Mail.System.CompetitionMessage.ImageURL)
                    );

                if (Mail.System.CompetitionMessage.Presents != null)
                {
                    // This local named scroll is the short awards list, not _scroll;
                    // AddInfoCaption then adds the info block to _scroll using it.
                    DynamicControl scroll = _scroll.AddChild(
                        new CompetitionAwardsListShortControl {Title = Language.MailMoreDetailed_Dialogs.Reward}
                        );
                    AddInfoCaption(_scroll, scroll);

                    for (int i = 0; i < Mail.System.CompetitionMessage.Presents.List.Count; i++)
                    {
                        Data.PresentData data = Mail.System.CompetitionMessage.Presents[i];
                        if (i != 0)
                        {
                            AddAwardsListSeparator(scroll);
                        }

                        scroll.AddChild(
                            IoCSetup.Resolve<CompetitionAwardsListItemControl>(
                                new object[] { data, true }
                                )
                            );
                    }
                }

                break;
            case ServerApi.SystemMailType.NextDayCompetitionInvitation:
                titleId = (int) ServerApi.SystemMailType.NextDayCompetitionInvitation;
                if (Language.Types_Of_System_Messages.Title[titleId] != null)
                {
                    PanelCaption = (string) Language.Types_Of_System_Messages.Title[titleId];
                }

                _scroll.AddChild(
                    new SystemCompetitionInfoControl(Mail.System.CompetitionMessage.ImageURL)
                    );

                if (Mail.System.CompetitionMessage.Presents == null) break;
                // Reuses the layout variable declared in the points-distribution case and builds
                // the same layout as CompetitionInvitation.
                layout = _scroll.AddChild(
                    new CompetitionAwardsListShortControl {Title = Language.MailMoreDetailed_Dialogs.Reward}
                    );
                AddInfoCaption(_scroll, layout);

                for (int i = 0; i < Mail.System.CompetitionMessage.Presents.List.Count; i++)
                {
                    Data.PresentData data = Mail.System.CompetitionMessage.Presents[i];
                    if (i != 0)
                    {
                        AddAwardsListSeparator(layout);
                    }

                    layout.AddChild(
                        IoCSetup.Resolve<CompetitionAwardsListItemControl>(
                            new object[] {data, true}
                            )
                        );
                }

                break;

            case ServerApi.SystemMailType.CompetitionCancel:
                titleId = (int) ServerApi.SystemMailType.CompetitionCancel;
                if (Language.Types_Of_System_Messages.Title[titleId] != null)
                {
                    PanelCaption = (string) Language.Types_Of_System_Messages.Title[titleId];
                }

                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>(null));

                if (Mail.System.CompetitionMessage.Presents == null) break;
                // Same layout as the points-distribution reward, except that no second AddChild
                // argument is passed.
                layout = _scroll.AddChild(
                    new BonusListCaptionSystemMailControl {Caption = Language.MailMoreDetailed_Dialogs.Reward}
                    );

                for (int i = 0; i < Mail.System.CompetitionMessage.Presents.List.Count; i++)
                {
                    Data.PresentData data = Mail.System.CompetitionMessage.Presents[i];
                    if (i != 0)
                    {
                        AddAwardsListSeparator(layout);
                    }

                    layout.AddChild(
                        IoCSetup.Resolve<CompetitionAwardsListItemControl>(
                            new object[] {data, true}
                            )
                        );
                }

                break;
            case ServerApi.SystemMailType.KingdomBattleInvitation:
                titleId = (int) ServerApi.SystemMailType.KingdomBattleInvitation;
                if (Language.Types_Of_System_Messages.Title[titleId] != null)
                {
                    PanelCaption = (string) Language.Types_Of_System_Messages.Title[titleId];
                }

                _scroll.AddChild(
                    new SystemCompetitionInfoControl(Mail.System.CompetitionMessage.ImageURL)
                    );
                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>(null));

                if (Mail.System.CompetitionMessage.Presents == null) break;
                // Here the awards list gets no title, and the info control comes before it.
                layout = _scroll.AddChild(new CompetitionAwardsListShortControl());

                for (int i = 0; i < Mail.System.CompetitionMessage.Presents.List.Count; i++)
                {
                    Data.PresentData data = Mail.System.CompetitionMessage.Presents[i];
                    if (i != 0)
                    {
                        AddAwardsListSeparator(layout);
                    }

                    layout.AddChild(
                        IoCSetup.Resolve<CompetitionAwardsListItemControl>(
                            new object[] {data, true}
                            )
                        );
                }

                break;
            case ServerApi.SystemMailType.WonderToAcademyStarted:

                PanelCaption = (string)Language.Types_Of_System_Messages.Title[(int)Mail.System.SubType];

                // The three wonder-start subtypes each build only this single control.
                _scroll.AddChild(IoCSetup.Resolve<WonderInfoSystemMailControl>());

                break;
            case ServerApi.SystemMailType.WonderToMintStarted:

                PanelCaption = (string)Language.Types_Of_System_Messages.Title[(int)Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<WonderInfoSystemMailControl>());
                
                break;
            case ServerApi.SystemMailType.WonderToShipStarted:

                PanelCaption = (string)Language.Types_Of_System_Messages.Title[(int)Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<WonderInfoSystemMailControl>());
                break;
            case ServerApi.SystemMailType.WonderSilverLevy:
                PanelCaption = (string)Language.Types_Of_System_Messages.Title[(int)Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<WonderInfoSystemMailControl>());

                var wonderSilverLevyLayout = _scroll.AddChild(
                    new BonusListCaptionSystemMailControl { Caption = Language.MailMoreDetailed_Dialogs.Levy });

                // A single levy item built from SilverBonus as a silver resource present.
                wonderSilverLevyLayout.AddChild(IoCSetup.Resolve<CompetitionAwardsListItemControl>(new object[] { Mail.System.SilverBonus, Dictionary.PresentType.Resource, Dictionary.ResourceType.Silver, false, true }));

                break;
            case ServerApi.SystemMailType.WonderStolen:
                PanelCaption = (string)Language.Types_Of_System_Messages.Title[(int)Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<WonderInfoSystemMailControl>());
                // The resolve argument comes from the GetDignityPrefabName hook.
                _scroll.AddChild(IoCSetup.Resolve<InfoCaptionSystemMailControl>(GetDignityPrefabName()));
                break;
            case ServerApi.SystemMailType.WonderConquered:
                PanelCaption = (string)Language.Types_Of_System_Messages.Title[(int)Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<WonderInfoSystemMailControl>());

                var wonderReward = _scroll.AddChild(
                    new BonusListCaptionSystemMailControl { Caption = Language.MailMoreDetailed_Dialogs.Reward });

                // Two reward items, ValorBonus then SilverBonus, with exactly one separator call
                // between them.
                wonderReward.AddChild(IoCSetup.Resolve<CompetitionAwardsListItemControl>(new object[] { Mail.System.ValorBonus, Dictionary.PresentType.LoyaltyChange, Dictionary.ResourceType.Food, true, true }));

                AddAwardsListSeparator(wonderReward);

                wonderReward.AddChild(IoCSetup.Resolve<CompetitionAwardsListItemControl>(new object[] { Mail.System.SilverBonus, Dictionary.PresentType.Resource, Dictionary.ResourceType.Silver, true, true }));

                break;
            case ServerApi.SystemMailType.ShadowingArmyDestroyed:
                PanelCaption = (string)Language.Types_Of_System_Messages.Title[(int)Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>("InfoBlock2"));

                break;
            case ServerApi.SystemMailType.ShadowingArmySelfDestruct:
                PanelCaption = (string)Language.Types_Of_System_Messages.Title[(int)Mail.System.SubType];

                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>("InfoBlock2"));

                break;
            case ServerApi.SystemMailType.KingdomBattleEnd:
                titleId = (int) ServerApi.SystemMailType.KingdomBattleEnd;
                if (Language.Types_Of_System_Messages.Title[titleId] != null)
                {
                    PanelCaption = (string) Language.Types_Of_System_Messages.Title[titleId];
                }

                _scroll.AddChild(
                    new SystemCompetitionInfoControl(Mail.System.CompetitionMessage.ImageURL)
                    );
                // Ends with an InfoBlockKingdomBattle and builds no award list.
                _scroll.AddChild(new InfoBlockKingdomBattle());
                break;

            case ServerApi.SystemMailType.KingdomBattlePointsDistributed:
                titleId = (int) ServerApi.SystemMailType.KingdomBattlePointsDistributed;
                if (Language.Types_Of_System_Messages.Title[titleId] != null)
                {
                    PanelCaption = (string) Language.Types_Of_System_Messages.Title[titleId];
                }

                _scroll.AddChild(IoCSetup.Resolve<InfoSystemMailControl>(null));
                if (Mail.System.CompetitionMessage.Presents == null) break;
                layout = _scroll.AddChild(
                    new BonusListCaptionSystemMailControl {Caption = Language.MailMoreDetailed_Dialogs.Reward}
                    );

                for (int i = 0; i < Mail.System.CompetitionMessage.Presents.List.Count; i++)
                {
                    Data.PresentData data = Mail.System.CompetitionMessage.Presents[i];
                    if (i != 0)
                    {
                        AddAwardsListSeparator(layout);
                    }

                    layout.AddChild(
                        IoCSetup.Resolve<CompetitionAwardsListItemControl>(
                            new object[] {data, true}
                            )
                        );
                }

                break;
        }

        // Hides the scroll children after the first ReportMailDetails, if any. It runs while the
        // lock taken at the top of AddBlocks is still held.
        DetailsChangedHandler(false);

        LockUpdate(false);
    }

    /// <summary>
    /// Sets the visibility of each scroll child after the first ReportMailDetails; children up to
    /// and including it stay as they are, and with no such child nothing changes. Example: children
    /// border, day-time, details, A, B with visible false hide only A and B.
    /// </summary>
    private void DetailsChangedHandler(bool visible)
    {
        // Locks only when the caller has not, and unlocks only what it locked itself, so a call
        // from AddBlocks leaves AddBlocks' lock in place.
        bool lockState = IsUpdateLocked;

        if (!lockState)
        {
            LockUpdate(true);
        }

        bool detailedFounded = false;
        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            DynamicControl child = _scroll.GetChild(i);
            if (!detailedFounded)
            {
                ReportMailDetails details = child as ReportMailDetails;
                if (details != null)
                {
                    detailedFounded = true;
                }
            }
            else
            {
                child.Visible = visible;
            }
        }

        if (!lockState)
        {
            LockUpdate(false);
        }
    }

    private void PrevClickedHandler()
    {
        FirePrevClicked();
    }

    private void NextClickedHandler()
    {
        // With no loaded next mail, it requests one system mail at offset MailCount -
        // _currentStartIndex - 1. For example, MailCount 10 and offset 3 request offset 6, after
        // which the offset becomes 4 and is stored.
        if (!_nexIsEnabled)
        {
            // Subscribing before the request means a MailAdd raised during RequestDialogs is still
            // caught.
            CoreBase.Server.Mail.MailAdd += MailAddHandler;
            CoreBase.Server.Mail.RequestDialogs(ServerApi.MailGroup.System, MailCount - _currentStartIndex - 1, 1);

            _currentStartIndex++;
            Data.Set("currentStartIndex", _currentStartIndex);
        }
        else
        {
            FireNextClicked();
        }
    }

    private void RemoveClickedHandler()
    {
        FireRemoveClicked();
    }

    /// <summary>
    /// One-shot: it unsubscribes on the first MailAdd after a request, then moves to the next mail
    /// without reading the event data.
    /// </summary>
    private void MailAddHandler(Data.MailReportEventData data)
    {
        CoreBase.Server.Mail.MailAdd -= MailAddHandler;

        FireNextClicked();
    }
}
