/*
 * Shows a list of alliance battle reports and switches to a details view when one is clicked. The
 * list stays a child but is hidden while details are open. The prev and next buttons in the
 * details replace it with a newly resolved details control for the neighbouring report. Back tears
 * the details down and shows the list again.
 */
using Data;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class AllianceBattleMailPanel : CaptionPanel
{
	private AllianceBattleMailList _list;
	private AllianceBattleMailDetails _details;
	/// <summary>
	/// The report whose details are shown. It is set only when non-null data reaches CreateDetails.
	/// </summary>
	private MailData _current;

	/// <summary>
	/// When details are open, Back closes them and returns true. The base panel's Back runs only
	/// when no details are open.
	/// </summary>
	public override bool Back()
	{
		if (_details == null)
		{
			return base.Back();
		}
		_details.Clean();
		_details = null;
		_list.Visible = true;
		return true;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		DontCleanPanel = true;
		Caption = Language.Alliance_PlayerIn_BattlesOfClanParticipants_Screen.Win_Name;
		TopBorder();
		_list = (AllianceBattleMailList)AddChild(IoCSetup.Resolve<AllianceBattleMailList>());
		_list.Clicked += ReportClickedHandler;
	}

	protected virtual void TopBorder()
	{
	}

	protected override void FrameUpdate()
	{
		base.FrameUpdate();
		if (!(_list == null) && !(_details == null) && _current != null)
		{
			// Neighbours are looked up every frame, so the prev/next navigation follows the list's
			// current contents.
			MailData prev = _list.GetPrev(_current);
			MailData next = _list.GetNext(_current);
			_details.UpdateNavigation(prev, next);
		}
	}

	private void CreateDetails(MailData data)
	{
		if (data != null)
		{
			_current = data;
			if (_details != null)
			{
				// The old control is unhooked before it is cleaned, so its buttons cannot call
				// these handlers again.
				_details.PrevClicked -= PrevClickedHandler;
				_details.NextClicked -= NextClickedHandler;
				_details.Clean();
			}
			// The `as` cast passes null when the report is not a ReportMailData.
			_details = IoCSetup.Resolve<AllianceBattleMailDetails>(_current as ReportMailData);
			_details.PrevClicked += PrevClickedHandler;
			_details.NextClicked += NextClickedHandler;
			AddChild(_details);
			Update();
		}
	}

	private void ReportClickedHandler(MailData reportMailData)
	{
		_list.Visible = false;
		CreateDetails(reportMailData);
	}

	private void PrevClickedHandler()
	{
		if (!(_list == null) && !(_details == null) && _current != null)
		{
			CreateDetails(_list.GetPrev(_current));
		}
	}

	private void NextClickedHandler()
	{
		if (!(_list == null) && !(_details == null) && _current != null)
		{
			CreateDetails(_list.GetNext(_current));
		}
	}
}
