/*
 * Fills a party block with the sender or receiver of a resource transfer: avatar, action label,
 * name, map position and total power. The data comes from the Resources side chosen by the
 * constructor flag.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class ReportUserResourcesDetails : ReportMailBattlePartyBlock
{
    public ReportUserResourcesDetails(bool receiver)
        : base(false, "UserResourcesDetails")
    {
        _receiver = receiver;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // If there is no user on the chosen side, the block stays unfilled.
        _user = _receiver ? Resources.Receiver : Resources.Sender;

        if (_user == null)
        {
            return;
        }

        AddAvatar();

        this.ActionText = _receiver ? Language.ReportsMoreDetailed_Dialogs.ReceivedResources : Language.ReportsMoreDetailed_Dialogs.SentResources;
        this.Nickname = _user.Name;
        this.Position = _user.Location.Point;
        this.PowerLabel = Language.Stronghold_Dialog.Power;
        this.Power = Helper.FormatNumberWithSeparator(_user.PowerTotal, 0);
    }

    private readonly bool _receiver;
}
