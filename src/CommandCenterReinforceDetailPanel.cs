/*
 * Shows one reinforcement sent from this city, read from the panel data under "reinforce", with a
 * button that asks the march manager to return it. CreateControls builds the background, a scroll
 * with the info block, the army block, the send-back button and the bottom border through virtual
 * hooks that subclasses can override. It then subscribes to reinforce changes, and Clean
 * unsubscribes. When this reinforcement is removed for this city, the panel goes back with an
 * alert.
 */
using System.Collections.Generic;
using Data;
using EZData;
using UnityEngine;

public class CommandCenterReinforceDetailPanel : CaptionPanel
{
	protected override void CreateControls()
	{
		base.CreateControls();

		Caption = Language.CommandCenter_Dialog.SentReinforcements;

		var bg = AddBackground();

		var reinforceData = Data.Get<Data.ReinforceData>("reinforce");

		var scroll = AddScrollAndInfoBlock(bg, reinforceData);

		AddScrollSpacing(scroll);

		var armyBlock = (DynamicControl)scroll.AddChild(new ReinforceArmyBlock(reinforceData));

		var backButton = AddSendBackButton(bg, armyBlock);

		// Only requests the return; the panel stays open and closes through
		// ReinforceChangedHandler when a removal event arrives.
		backButton.Clicked += () =>
		{
            MarchManager.ReturnReinforce(Data.CityId, reinforceData.Key);
		};

		AddBackgroundBottomBorder(bg);

		// Subscribed after all blocks exist; Clean removes the handler.
		CoreBase.Game.MarchManager.ReinforceChanged += ReinforceChangedHandler;
	}

    public override void Clean()
    {
	    base.Clean();
        CoreBase.Game.MarchManager.ReinforceChanged -= ReinforceChangedHandler;
    }

    #region Virtual
    protected virtual DynamicControl AddBackground()
	{
		var bg = AddChild(new BackgroundControl(16));
		bg.AddChild(new SpacingControl(0, 17));
		return bg;
	}

    protected virtual void AddScrollSpacing(DynamicControl layout)
    {
        layout.AddChild(new SpacingControl(1, 8));
    }

    protected virtual void AddBackgroundBottomBorder(DynamicControl bg)
	{
        bg.AddChild(new VBottomBorderSpacingControl(12));
        bg.AddChild(new VBorderSpacingControl(11));
	}

	protected virtual Scroll AddScrollAndInfoBlock(DynamicControl bg, Data.ReinforceData reinforceData)
	{
		var scroll = bg.AddChild<Scroll>();
		scroll.AddChild(new ReinforceInfoBlock(reinforceData));
		return scroll;
	}

	protected virtual ReinforceSendBackButton AddSendBackButton(DynamicControl bg, DynamicControl scroll)
	{
		var backButton = bg.AddChild<ReinforceSendBackButton>();
		return backButton;
	}
	#endregion

	#region Event

	/// <summary>
	/// Closes only for a removal in this panel's city whose key list contains this reinforcement.
	/// </summary>
	private void ReinforceChangedHandler(UpdateTypes type, int cityId, List<string> list)
	{
		if (type != UpdateTypes.Remove) return;

		if (cityId != Data.CityId) return;

		var reinforce = Data.Get<Data.ReinforceData>("reinforce");

		if (!list.Contains(reinforce.Key)) return;

		PanelManager.BackWithAlert();
	}
	#endregion
}
