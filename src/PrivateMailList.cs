/*
 * Mail list for private dialogs. It reports the dialog group, takes its total from the user's
 * private count and builds PrivateMailListItem rows. Server events for newly added dialogs are
 * sorted into the list, while dialog updates go to existing items; both subscriptions last from
 * CreateControls to Clean.
 */
using Data;
using UnityEngine;

using System.Collections.Generic;

public class PrivateMailList : MailList
{
    public PrivateMailList ()
    {
    }

    protected override Braredex.Vikings.Server.API.MailGroup MailGroup
    {
        get
        {
    		return Braredex.Vikings.Server.API.MailGroup.Dialog;
        }
    }

    protected override int MailCount
    {
        get
        {
            return CoreBase.Game.User.PrivateCount;
        }
    }

    protected override MailListItem CreateItem(MailData data)
    {
        return new PrivateMailListItem(data);
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        var mailManager = CoreBase.Server.Mail;

        mailManager.DialogsAdd += this.DialogsAddHandler;
        mailManager.DialogUpdate += this.DialogUpdateHandler;
    }

    public override void Clean()
    {
        base.Clean();

        var mailManager = CoreBase.Server.Mail;

        mailManager.DialogsAdd -= this.DialogsAddHandler;
        mailManager.DialogUpdate -= this.DialogUpdateHandler;
    }

    protected void DialogsAddHandler(MailDialogEventData data)
    {
        this.SortAndAddItems(data.List);
    }

    protected void DialogUpdateHandler(MailDialogEventData data)
    {
        this.UpdateItems(data.List);
    }

    /// <summary>
    /// Reacts only to counter changes in the dialog group, by calling RequestMore with -1 and 0.
    /// </summary>
    protected void CounterChangedHandler(MailCounterData data)
    {
        if (data.Group != Braredex.Vikings.Server.API.MailGroup.Dialog)
        {
            return;
        }

        this.RequestMore(-1, 0);
    }

}
