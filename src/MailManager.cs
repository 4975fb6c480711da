/*
 * Keeps the user's mail counters in step with server counter events, and passes on bookmark
 * selections and outgoing messages. Each incoming counter is merged into User.MailCounters by
 * group and announced through CounterChanged.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;

public class MailManager : BaseManager
{
    public event ParameterHandler<MailCounterData> CounterChanged;
    public event ParameterHandler<Point> BookmarkSelected;

    public MailGroup OpenedDialogGroup { get; set; }
	public string OpenedDialogKey { get; set; }

    public const int DIALOG_PAGE = 20;
    public const int MESSAGE_PAGE = 10;
    public MailManager()
    {
        CoreBase.Server.Mail.CounterChanged += CounterChangedHandler;
    }

    public void SelectBookmark(Point bookmarkPosition)
    {
        if (BookmarkSelected != null)
        {
            BookmarkSelected(bookmarkPosition);
        }
    }

    public void SendMessage(int userId, string title, string message)
    {
        CoreBase.Server.Mail.SendMessage(userId, title, message);
    }

    private void CounterChangedHandler(MailCounterEventData data)
    {
        UpdateCounters(data);
    }

    private void UpdateCounters(MailCounterEventData data)
    {
        for (int i = 0; i < data.List.Count; i++)
        {
            MailCounterData counter = data.List[i];
            MailCounterData exist;
            // An existing counter is updated in place, so code already holding that object sees
            // the new values. A group not seen before stores the incoming object itself.
            if (User.MailCounters.TryGetValue(counter.Group, out exist))
            {
                exist.Update(counter);
            }
            else
            {
                User.MailCounters[counter.Group] = counter;
            }
            // Raised once for each counter in the batch, passing the stored instance rather than
            // the incoming one.
            if (CounterChanged != null)
                CounterChanged(User.MailCounters[counter.Group]);
        }
    }
}
