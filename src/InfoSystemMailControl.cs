/*
 * Turns an informational system mail into display text. CreateControls reads the mail subtype
 * through the SystemCommonBlock accessors and writes a localized, NGUI color-tagged sentence into
 * Info, and for some subtypes a server-sent note into Comment. Both values sit in EZData
 * properties that the prefab's labels can bind to. Subtypes the switch does not list leave both
 * unset, so subclasses call this first and then fill or overwrite Info. After the text is set, a
 * parent update is queued, and PreferableSize measures the prefab's background widget to get the
 * block height.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using EZData;
using Math = System.Math;
using ClientDictionary = Braredex.Vikings.Server.API.Dictionary;
using SocialService = Braredex.Vikings.Server.API.BindingService;
using SystemMailType = Braredex.Vikings.Server.API.SystemMailType;

public class InfoSystemMailControl : SystemCommonBlock
{
	/// <summary>
	/// Backing stores for Info and Comment, kept as EZData properties so the prefab can bind to
	/// them instead of to plain strings.
	/// </summary>
	private readonly Property<string> _privateInfoProperty = new Property<string>();
	private readonly Property<string> _privateCommentProperty = new Property<string>();
	
	
	#region Properties
	
	/// <summary>
	/// A null or empty prefab name falls back to InfoBlock. The base prefixes the
	/// Mail/System/Block/ folder, so a subclass passing InfoViewButtonBlock loads
	/// Mail/System/Block/InfoViewButtonBlock.
	/// </summary>
	public InfoSystemMailControl(string prefabname)
		:base((string.IsNullOrEmpty(prefabname))?"InfoBlock":prefabname)
	{
	}
	
	public Property<string> InfoProperty
	{
		get { return _privateInfoProperty; }
	}
	
	public string Info
	{
		get
		{
			return InfoProperty.GetValue();
		}
		set
		{
			InfoProperty.SetValue((value));
		}
	}

	public Property<string> CommentProperty
	{
		get { return _privateCommentProperty; }
	}

	public string Comment
	{
		get
		{
			return CommentProperty.GetValue();
		}
		set
		{
			CommentProperty.SetValue((value));
		}
	}
	
	#endregion
	
	#region Base Methods
	
	/// <summary>
	/// Width is fixed at 768. Height follows the laid-out background plus 10 units of padding; for
	/// example, a background 187.4 tall gives round(197.4) = 197.
	/// </summary>
	public override Point PreferableSize
	{
		get
		{	
			// The bounds cover every widget under the child named background, measured in that
			// child's own space, so longer Info or Comment text makes the block taller.
			var bounds = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform.FindChild("background"));
			const int def_width = 768;
		    int width = Mathf.RoundToInt(def_width);
			int height = Mathf.RoundToInt(bounds.size.y + 10);
			return new Point(width, height);
		}
	}

	/// <summary>
	/// Virtual, and called only from the UserDeletedByLeader case. It fills placeholder {0} of the
	/// chosen message with the alliance as [TAG] Name on its own line.
	/// </summary>
	protected virtual string FormatUserDeleteByLeaderInfo()
	{
		return " [dca563]" + string.Format(
			Language.Types_Of_System_Messages.Message[5],
			"\n[ffe49c][" + Alliance.Tag + "] " + Alliance.Name + "[-]\n"
			) + "[-] ";
	}
	/// <summary>
	/// Every case wraps its sentence in an NGUI [dca563]...[-] color span and puts inserted names
	/// in nested [ffe49c]...[-] spans. Each opened span needs its closing [-], or the color runs on
	/// into later text.
	/// </summary>
	protected override void CreateControls()
	{
		base.CreateControls();
		
		// Mail.System is dereferenced without checks, so this relies on Data already holding a
		// mail that has its System part set.
		switch (Mail.System.SubType)
		{
		case SystemMailType.FriendshipAccepted:
			// {0} receives the sender's name and {1} the alliance, each on its own line. For
			// example, tag ABC and name North give "\n[ffe49c][ABC] North[-]" for {1}.
			Info = " [dca563]" + string.Format(Language.Types_Of_System_Messages.Message[14],
					"\n[ffe49c]"+ DataHelper.GetUserName(System.User) + "[-]\n",
					"\n[ffe49c][" + Alliance.Tag + "] "+Alliance.Name+"[-]"
				) + "[-] ";
			break;
		case SystemMailType.UserDeletedByLeader:
			Info = FormatUserDeleteByLeaderInfo();
			// Comment carries the server's free text unchanged inside a color span. Only this case
			// and UserMemberInviteJoinedAlliance set it.
			Comment = "[dca563]" + Mail.System.MessageText + "[-]";
			break;
		case SystemMailType.FriendshipRemoved:
			Info = " [dca563]" + string.Format(Language.Types_Of_System_Messages.Message[15],
					"\n[ffe49c]"+ DataHelper.GetUserName(System.User) + "[-]\n"
			) + "[-] ";
			break;
		case SystemMailType.UserLeftAlliance:
			Info = " [dca563]" + string.Format(Language.Types_Of_System_Messages.Message[8], "\n[ffe49c][" + Alliance.Tag + "] " + Alliance.Name + "[-]\n") + "[-] ";
			break;
		case SystemMailType.UserJoinedAllianceAndAccepted:
			Info = " [dca563]" + string.Format(Language.Types_Of_System_Messages.Message[12],
				"\n[ffe49c][" + Alliance.Tag + "] " + Alliance.Name + "[-]")+"[-]";
			break;
		case SystemMailType.UserJoinedAllianceByInviteAndAccepted:
			Info = " [dca563]" + string.Format(Language.Types_Of_System_Messages.Message[13],
				"\n[ffe49c]" + DataHelper.GetUserName(System.User) + "[-]\n",
				"\n[ffe49c][" + Alliance.Tag + "] " + Alliance.Name + "[-]")+"[-] ";
			break;
		case SystemMailType.UserMemberInviteJoinedAlliance:
			Info = " [dca563]" + string.Format(Language.Types_Of_System_Messages.Message[28],
				"\n[ffe49c]" + DataHelper.GetUserName(System.User) + "[-]\n",
				"\n[ffe49c][" + Alliance.Tag + "] " + Alliance.Name + "[-]")+"[-] ";
			Comment = "[dca563]" + Mail.System.MessageText + "[-]";
			// This case queues one parent update of its own, in addition to the one queued after
			// the switch.
			Helper.WaitFrame(2, Parent.Update);
			break;
		case SystemMailType.UserMemberInviteDeclinedAlliance:
			Info = " [dca563]" +
			       string.Format(Language.MailMoreDetailed_Dialogs.PlayerDeniedInvitationToJoinYourClan, "\n[ffe49c]" + DataHelper.GetUserName(System.User) + "[-]\n") + "[-] ";
			break;
		case SystemMailType.SomebodyLeftPhraseInAlliance:
			Info = " [dca563]" +
			       string.Format(Language.MailMoreDetailed_Dialogs.PlayerLeftNewMessageOnClanWall, "\n[ffe49c]" + DataHelper.GetUserName(System.User) + "[-]\n") + "[-] ";
			break;
		// Competition points are rounded with Math.Round before formatting. Its default is
		// round-half-to-even, so 2.5 becomes 2 and 3.5 becomes 4. The formatter is then given 0
		// and "," as its arguments.
		case SystemMailType.UserWonCompetition:
			Info = " [dca563]" + 
				string.Format(Language.Types_Of_System_Messages.Message[20], 
				              "[ffe49c]" + Mail.System.CompetitionMessage.GetCaption() + "[-]", 
				              "[ffe49c]" + Helper.FormatNumberWithSeparator(Math.Round(Mail.System.CompetitionMessage.Points), 0, ",", false) + "[-]") + "[-] ";
			break;
		// The place cases pass points, place and caption in that order, while the win cases pass
		// caption then points. Each message entry must expect its own placeholder order.
		case SystemMailType.UserCompetitionWonPlace:
			Info = " [dca563]" + 
				string.Format(Language.Types_Of_System_Messages.Message[18], 
				              "[ffe49c]" + Helper.FormatNumberWithSeparator(Math.Round(Mail.System.CompetitionMessage.Points), 0, ",", false) + "[-]", 
				              "[ffe49c]" + Mail.System.CompetitionMessage.Place + "[-]", 
				              "[ffe49c]" + Mail.System.CompetitionMessage.GetCaption() + "[-]") + "[-] ";
			break;
		case SystemMailType.AllianceWonCompetition:
			Info = " [dca563]" + 
				string.Format(Language.Types_Of_System_Messages.Message[21], 
				              "[ffe49c]" + Mail.System.CompetitionMessage.GetCaption() + "[-]", 
				              "[ffe49c]" + Helper.FormatNumberWithSeparator(Math.Round(Mail.System.CompetitionMessage.Points), 0, ",", false) + "[-]") + "[-] ";
			break;
		case SystemMailType.AllianceCompetitionWonPlace:
			Info = " [dca563]" + 
				string.Format(Language.Types_Of_System_Messages.Message[19],
				              "[ffe49c]" + Helper.FormatNumberWithSeparator(Math.Round(Mail.System.CompetitionMessage.Points), 0, ",", false) + "[-]",
				              "[ffe49c]" + Mail.System.CompetitionMessage.Place + "[-]",                              
				              "[ffe49c]" + Mail.System.CompetitionMessage.GetCaption() + "[-]") + "[-] ";
			break;
		case SystemMailType.AlliancePresidentCompetitionWonPlaceAlliance:
			Info = " [dca563]" + 
				string.Format(Language.Types_Of_System_Messages.Message[30],
				              "[ffe49c]" + Helper.FormatNumberWithSeparator(Math.Round(Mail.System.CompetitionMessage.Points), 0, ",", false) + "[-]",
				              "[ffe49c]" + Mail.System.CompetitionMessage.Place + "[-]",
				              "[ffe49c]" + Mail.System.CompetitionMessage.GetCaption() + "[-]") + "[-] ";
			break;
		case SystemMailType.AlliancePresidentCompetitionWonPlacePlayer:
			Info = " [dca563]" + 
				string.Format(Language.Types_Of_System_Messages.Message[21], 
				              "[ffe49c]" + Mail.System.CompetitionMessage.GetCaption() + "[-]", 
				              "[ffe49c]" + Helper.FormatNumberWithSeparator(Math.Round(Mail.System.CompetitionMessage.Points), 0, ",", false) + "[-]") + "[-] ";
			break;
		case SystemMailType.AlliancePresidentCompetitionWonPlaceAllianceAll:
			Info = " [dca563]" + 
				string.Format(Language.Types_Of_System_Messages.Message[32], 
				              "[ffe49c]" + Helper.FormatNumberWithSeparator(Math.Round(Mail.System.CompetitionMessage.Points), 0, ",", false) + "[-]", 
				              "[ffe49c]" + Mail.System.CompetitionMessage.Place + "[-]", 
				              "[ffe49c]" + Mail.System.CompetitionMessage.GetCaption() + "[-]") + "[-] ";
			break;
		case SystemMailType.ServerReboot:
			// ServerReboot reads the alliance directly from the mail's user rather than through
			// the Alliance accessor, so System.Alliance is not consulted for this case.
			var alliance = Mail.System.User.Alliance;
			string link = "\n[ffe49c][" + alliance.Tag + "] " + alliance.Name + "[-]\n";
			Info = " [dca563]" + string.Format(Language.Types_Of_System_Messages.Message[9],link) + "[-] ";
			break;
		case SystemMailType.AllianceTitleLose:
			// AllianceTitleLose uses different colors from the other cases: [ffe49c] for the
			// sentence and [FFBD30] for the alliance.
			string linkAllianceTitleLose = "\n[FFBD30][" + Alliance.Tag + "] " + Alliance.Name + "[-]\n";
			Info = " [ffe49c]" + string.Format(Language.Types_Of_System_Messages.Message[4],linkAllianceTitleLose) + "[-] ";
			break;
		case SystemMailType.FriendInvitedFromFacebook:
			Info = " [ffe49c]" + string.Format(
								Language.Types_Of_System_Messages.Message[29],
								Game.SocialManager.GetSocialName((SocialService)Mail.System.SocialService)
							) + "[-] ";
			break;
		case SystemMailType.InActive:
			// InActive shows a fixed message with nothing inserted.
			Info = "[ffe49c]"+Language.Types_Of_System_Messages.Message[33] + "[-]";
			break;
		}
		// The parent update is queued two frames out rather than run now. PreferableSize depends
		// on the rendered background bounds, which can lag behind a change of label text.
		Helper.WaitFrame(2, Parent.Update);
	}
	#endregion
}
