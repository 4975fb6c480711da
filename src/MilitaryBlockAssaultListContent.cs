/*
 * Lists the alliance's assaults for the military block and opens an assault's details when one is
 * clicked. AssaultManager events drive the list. AssaultAddHandler stores a whole list and
 * FillPanel adds a control for each assault not yet shown. AssaultDeleteHandler removes single
 * entries, and UpdateEmptyMessage then toggles the message block and raises the progress events.
 * Users without an alliance get no assault subscriptions until AllianceChanged reports a change. A
 * "showAssault" entry in Data shows that assault once the military block panel opens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;

public class MilitaryBlockAssaultListContent : DynamicControl, ITabProgressContent
{

	protected Scroll _scroll;
	private MessageBlock _message;
	/// <summary>
	/// Last list received by AssaultAddHandler; it stays null until the first list arrives, and
	/// while it is null FillPanel does nothing.
	/// </summary>
	private List<AssaultData> _assaultList;


	#region interfaces implementation

	public event EmptyHandler ProgressStarted;
	public event EmptyHandler ProgressFinished;
	public bool IsProgressActive { get; private set; }

	#endregion


	#region constructors

	public MilitaryBlockAssaultListContent()
		: base("EmptyControlWithBackground")
	{
		// Without an alliance nothing is subscribed or requested here; AllianceChangedHandler does
		// that later if the user joins.
		if (CoreBase.Game.User.Alliance == null)
			return;
		CoreBase.Game.AssaultManager.AssaultAdd += AssaultAddHandler;
		CoreBase.Game.AssaultManager.AssaultDelete += AssaultDeleteHandler;
		CoreBase.Game.AssaultManager.RequestAssaultList();
	}

	#endregion


	#region public methods

	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.AssaultManager.AssaultAdd -= AssaultAddHandler;
		CoreBase.Game.AssaultManager.AssaultDelete -= AssaultDeleteHandler;
		PanelManager.Instance.PanelOpened -= PanelOpenedHandler;
		CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
	}

	#endregion


	#region protected methods

	protected void StartProgress()
	{
		IsProgressActive = true;
		if (ProgressStarted != null)
			ProgressStarted();
	}

	protected void StopProgress()
	{
		IsProgressActive = false;
		if (ProgressFinished != null)
			ProgressFinished();
	}

	protected override void CreateControls()
	{
		IsFlexibleWidth = IsFlexibleHeight = true;
		base.CreateControls();

		Initialize();
	}

	protected virtual void AddTopBorder()
	{
		AddChild(new VBorderSpacingControl(20));
	}

	protected virtual void AddBottomBorder()
	{
		AddChild(new VBorderSpacingControl(7));
	}

	protected virtual void AddScrollSpacing()
	{
		_scroll.AddChild(new VBorderSpacingControl(7));
	}
	#endregion


	#region private methods

	/// <summary>
	/// Runs from CreateControls and again after an alliance change, each time building a fresh
	/// message, scroll and borders. FillPanel then refills the new scroll from _assaultList if a
	/// list is already held.
	/// </summary>
	private void Initialize()
	{
		AddTopBorder();

		// Users outside an alliance get a block with an alliance button; members get a note that
		// no assaults are available, which is hidden once any assault control exists.
		if (CoreBase.Game.User.Alliance == null)
		{
			_message = new MilitaryBlockMessageBlock(Language.WarBloc_Dialog.OnlyClanMembersCanFormOnslaughtsOrParticipateInThem);
		}
		else
		{
			_message = new HospitalMessageBlock(Language.WarBloc_Dialog.AvailableOnslaughtsIsMissing);
		}

		AddChild(_message);

		_scroll = new Scroll();
		AddChild(_scroll);

		_message.Visible = true;

		AddBottomBorder();

		CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;

		FillPanel();
	}

	void AllianceChangedHandler(UpdateTypes v)
	{
		if (v == UpdateTypes.Remove)
		{
			PanelManager.CloseAll();
		}
		else
		{
			// Initialize subscribes this handler again, so it is removed first to keep a single
			// subscription.
			CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
			if (_assaultList == null)
			{
				CoreBase.Game.AssaultManager.AssaultAdd -= AssaultAddHandler;
				CoreBase.Game.AssaultManager.AssaultDelete -= AssaultDeleteHandler;
				CoreBase.Game.AssaultManager.AssaultAdd += AssaultAddHandler;
				CoreBase.Game.AssaultManager.AssaultDelete += AssaultDeleteHandler;
				CoreBase.Game.AssaultManager.RequestAssaultList();
			}
			CleanChilds();
			Initialize();
			Update();
		}
	}

	private void PanelOpenedHandler(DynamicControl v)
	{
		// Waits for a panel whose data holds a military block building, then unsubscribes and
		// shows the requested assault.
		if (v.Data.Get<BuildingData>("buildingData") != null &&
			v.Data.Get<BuildingData>("buildingData").Building.Type == DictionaryInfo.BuildingType.MilitaryBlock)
		{
			PanelManager.Instance.PanelOpened -= PanelOpenedHandler;
			ItemClickedHandler(Data.Get<AssaultData>("showAssault"));
		}
	}

	private void AssaultDeleteHandler(string asid)
	{
		if (_assaultList == null)
			return;
		for (int i = 0; i < _assaultList.Count; i++)
		{
			AssaultData v = _assaultList[i];
			if (v.Id == asid)
			{
				_assaultList.Remove(v);
				break;
			}
		}

		if (_assaultList.Count == 0)
			StopProgress();

		if (_scroll == null)
			return;

		// The index counts every scroll child, spacers included. For example, children [A, spacer,
		// B, spacer] give index 2 for B.
		int index = GetAssaultIndexInList(asid);

		if (index >= 0)
		{
			DynamicControl control = _scroll.GetChild(index);
			_scroll.RemoveChild(control);
			control.Clean();
		}
		_scroll.Update();

		UpdateEmptyMessage();
	}

	private void AssaultAddHandler(List<AssaultData> v)
	{
		if (v.Count > 0)
			StartProgress();

		// The whole list is replaced, but FillPanel only adds controls for ids not yet shown;
		// controls leave the scroll only through AssaultDeleteHandler.
		_assaultList = v;
		FillPanel();
	}


	private void FillPanel()
	{
		if (_assaultList == null || _scroll == null)
			return;
		// The scroll position is saved under an empty key before adding, then restored and erased
		// afterwards, so the offset survives the additions.
		_scroll.SavePosition(string.Empty);

		LockUpdate(true);

		foreach (var item in _assaultList)
		{
			if (IsAssaultInList(item.Id))
				continue;
			AssaultListItem control = IoCSetup.Resolve<AssaultListItem>(new object[] {item});
			control.Clicked += ItemClickedHandler;

			_scroll.AddChild(control);
			AddScrollSpacing();
		}

		LockUpdate(false);
		_scroll.RestorePosition(string.Empty);
		_scroll.ErasePosition(string.Empty);
		UpdateEmptyMessage();
		// Removing before adding keeps one PanelOpened subscription however often FillPanel runs.
		if (Data != null && Data.Contain("showAssault"))
		{
			PanelManager.Instance.PanelOpened -= PanelOpenedHandler;
			PanelManager.Instance.PanelOpened += PanelOpenedHandler;
		}
	}

	/// <summary>
	/// Counts only AssaultListItem children, so spacers are ignored, and raises ProgressStarted or
	/// ProgressFinished on every call.
	/// </summary>
	private void UpdateEmptyMessage()
	{
		int count = 0;
		for (int i = 0; i < _scroll.ChildCount; i++)
		{
			if (_scroll.GetChild(i) is AssaultListItem)
				count++;
		}
		_message.Visible = (count == 0);

		if (count == 0)
			StopProgress();
		else
			StartProgress();
	}

	private bool IsAssaultInList(string assaultId)
	{
		List<AssaultListItem> list = _scroll.GetChilds<AssaultListItem>();
		for (int i = 0; i < list.Count; i++)
			if (list[i].AssaultId == assaultId)
				return true;
		return false;
	}


	private int GetAssaultIndexInList(string assaultId)
	{
		for (int i = 0; i < _scroll.ChildCount; i++)
		{
			AssaultListItem item = _scroll.GetChild(i) as AssaultListItem;
			if (item == null)
				continue;
			if (item.AssaultId == assaultId)
				return i;
		}
		return -1;
	}

	private void ItemClickedHandler(AssaultData assaulData)
	{
		// Details open only if the current city has a military block with a current level;
		// otherwise an alert is shown instead.
		BuildingData data = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.MilitaryBlock, CoreBase.Game.User.CurrentCityId);
		if (data == null || data.CurrentLevelBuilding == null)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ForCreateOnslaughtOrJoinNeedWarBloc, PanelManager.Back, Language.Common.Close);
			return;
		}
		PanelData panelData = new PanelData();
		panelData.Set("AssaultData", assaulData);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AssaultDetailsPanel>(), panelData);

		// Dropping "showAssault" stops later FillPanel calls from subscribing the PanelOpened
		// handler again.
		if (Data != null && Data.Contain("showAssault"))
			Data.Remove("showAssault");
	}


	#endregion
}
