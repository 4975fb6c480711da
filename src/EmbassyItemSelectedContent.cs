/*
 * Detail view for one reinforcement taken from the "reinforce" panel data entry. It lists that
 * reinforcement's info and army in a scroll, followed by a send-back button. The button asks for
 * confirmation, then asks the server to return the troops and goes back. While open it listens for
 * defence changes and closes itself when this reinforcement is removed from the panel's city.
 */
using Data;
using UnityEngine;

public class EmbassyItemSelectedContent : DynamicControl
{
    private Scroll _scroll;

    #region ctor

    public EmbassyItemSelectedContent() : base(null) { }

    #endregion

    #region controls

    protected override void CreateControls()
    {
        // The flexible-size flags are set before base.CreateControls runs.
        IsFlexibleWidth = IsFlexibleHeight = true;
        base.CreateControls();
        var backgroundControl = AddChild(new BackgroundControl(14));
        backgroundControl.AddChild(new VBorderSpacingControl(20));
        // _scroll must exist before FillPanel, because ScrollAddChild adds directly into it.
        _scroll = backgroundControl.AddChild<Scroll>();
        FillPanel();
        var reinforce = Data.Get<ReinforceData>("reinforce");
        var sendBackButton = backgroundControl.AddChild<EmbassySendBackButton>();

        sendBackButton.Clicked += delegate
        {
            // Yes runs SendBack and No just closes the alert. The player's name from the
            // reinforcement is inserted into the question.
            PanelManager.OpenAlertDialog(Language.Message.Attention, System.String.Format(Language.Message.YouSureYouWantToRefuseFromReinforcementsOfJarlNAndSendHisForcesBack, reinforce.User.Name), SendBack, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
        };

        backgroundControl.AddChild(new VBorderSpacingControl(11));
        CoreBase.Game.MarchManager.DefenceChanged += new Parameter3Handler<UpdateTypes, int, System.Collections.Generic.List<string>>(DefenceChangedHandler);
    }

    private void SendBack()
    {
        var reinforce = Data.Get<ReinforceData>("reinforce");
        // The return request uses the panel's city id and the reinforcement key, then closes the
        // view without waiting for a reply.
        CoreBase.Server.March.ReturnDefence(Data.CityId, reinforce.Key);
        PanelManager.Back();
    }

    public override void Clean()
    {
        // Removes the handler added in CreateControls before the base cleanup.
        CoreBase.Game.MarchManager.DefenceChanged -= new Parameter3Handler<UpdateTypes, int, System.Collections.Generic.List<string>>(DefenceChangedHandler);
        base.Clean();
    }

    #endregion

    #region private methods

    private void DefenceChangedHandler(UpdateTypes type, int cityId, System.Collections.Generic.List<string> list)
    {
        if (Data == null)
            return;
        if (Data.CityId != cityId)
            return;
        var reinforce = Data.Get<ReinforceData>("reinforce");
        if (!list.Contains(reinforce.Key))
            return;
        // Only a removal closes the view. Other update types for this reinforcement are ignored.
        if (type == UpdateTypes.Remove)
            PanelManager.Back();
    }

    private void FillPanel()
    {
        var reinforce = Data.Get<ReinforceData>("reinforce");
        ScrollAddChild(new ReinforceInfoBlock(reinforce));
        ScrollAddChild(new VBorderSpacingControl(8));
        ScrollAddChild(new ReinforceArmyBlock(reinforce, true, string.Empty));
        ScrollAddChild(new VBorderSpacingControl(20));
    }

    private void ScrollAddChild(DynamicControl control)
    {
        _scroll.AddChild(control);
    }

    #endregion
}
