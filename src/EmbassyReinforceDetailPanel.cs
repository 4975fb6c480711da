/*
 * Shows a reinforcement stationed in this city, or a wonder defender, steered by the panel data
 * keys "reinforce", "withTop", "showHero" and "isWonderPanel". Blocks are built through virtual
 * hooks. With showHero the panel shows the army view and a send-back button that asks for
 * confirmation before SendBack runs; without it, the panel shows only the units. The panel
 * subscribes to reinforce changes and closes on removal; Clean unsubscribes.
 */
using System.Collections.Generic;
using Data;
using EZData;
using UnityEngine;

public class EmbassyReinforceDetailPanel : CaptionPanel
{
	protected override void CreateControls()
	{
		base.CreateControls();

		Caption = Language.Embassy_Dialog.Connected_Win_Name;

		var reinforceData = Data.Get<Data.ReinforceData>("reinforce");

		var bg = AddBackgroundControl();

		AddTopBorder(bg);

		// AddTopBlock is empty in this class; subclasses fill it in.
		if (Data.Get<bool>("withTop")) 
            AddTopBlock(bg, reinforceData);

		var scroll = bg.AddChild<Scroll>();

        AddScrollSpacing(scroll);

        // Without the hero view no send-back button is added.
        if(!Data.Get<bool>("showHero"))
        {
            AddWithoutHeroBlocks(bg, scroll, reinforceData);
        }
        else
        {
            var armyBlock = AddWithHeroBlocks(bg, scroll, reinforceData);

            // Outside the wonder panel the button is always added; on it, only when the
            // reinforcement belongs to the current user.
            if (!Data.Get<bool>("isWonderPanel") ||
                Data.Get<bool>("isWonderPanel") && reinforceData.User.Id == CoreBase.Game.User.Id)
            {
                var backButton = AddSendBackButton(bg, armyBlock);
                backButton.Clicked += () =>
                {
                    // Yes runs SendBack; No calls PanelManager.Back to close the dialog.
                    PanelManager.OpenAlertDialog(Language.Message.Attention, string.Format(Language.Message.YouSureYouWantToRefuseFromReinforcementsOfJarlNAndSendHisForcesBack, reinforceData.User.Name), SendBack, Language.Common.Yes, PanelManager.Back, Language.Common.Noo, false);
                };
            }
        }

		AddBottomSpacing(bg);

		CoreBase.Game.MarchManager.ReinforceChanged += ReinforceChangedHandler;
	}

    #region Virtual

    protected virtual void AddTopBorder(DynamicControl bg)
    {
        bg.AddChild(new VBorderSpacingControl(16));
    }

    protected virtual void AddTopBlock(DynamicControl bg, Data.ReinforceData reinforce)
    { }

    protected virtual DynamicControl AddBackgroundControl()
    {
        return AddChild(new BackgroundControl(16));
    }

    protected virtual void AddScrollSpacing(DynamicControl scroll)
    {
        scroll.AddChild(new SpacingControl(0, 5));
    }

    protected virtual DynamicControl AddWithHeroBlocks(DynamicControl bg, Scroll scroll, Data.ReinforceData reinforce)
    {
        scroll.AddChild(new ReinforceInfoBlock(reinforce));
        scroll.AddChild(new SpacingControl(1, 8));

        var armyBlock = (DynamicControl)scroll.AddChild(new ReinforceArmyBlock(reinforce));
        return armyBlock;
    }

    protected virtual void AddWithoutHeroBlocks(DynamicControl bg, Scroll scroll, Data.ReinforceData reinforce)
    {
        scroll.AddChild(new ReinforceArmyUnitsBlock(reinforce));
    }

    protected virtual EmbassySendBackButton AddSendBackButton(DynamicControl bg, DynamicControl scroll)
    {
        var backButton = bg.AddChild<EmbassySendBackButton>();
        return backButton;
    }

    protected virtual void AddBottomSpacing(DynamicControl bg)
    {
        bg.AddChild(new VBottomBorderSpacingControl(12));
        bg.AddChild(new VBorderSpacingControl(11));
    }

    #endregion

    #region Event

    /// <summary>
    /// Reads the reinforcement again from panel data. On the wonder panel it removes the defender
    /// through the alliance server; otherwise it asks to return the defence for this city.
    /// </summary>
    private void SendBack()
    {
        var reinforceData = Data.Get<Data.ReinforceData>("reinforce");
        
        if (Data.Get<bool>("isWonderPanel"))
        {
            CoreBase.Server.Alliance.RemoveWonderDefender(reinforceData.ReinforceId);
        }
        else
        {
            CoreBase.Server.March.ReturnDefence(Data.CityId, reinforceData.Key);
        }

        // Two Back calls leave both the confirmation dialog and the panel beneath it.
        PanelManager.Back();
        PanelManager.Back();
    }

	public override void Clean()
	{
	    base.Clean();
		CoreBase.Game.MarchManager.ReinforceChanged -= ReinforceChangedHandler;
	}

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
