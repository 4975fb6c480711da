/*
 * Builds the mail tab for writing to another player. CreateControls adds a border, a message list
 * and an input field whose send and add-mark events are handled here. The constructor subscribes
 * to bookmark selection from the mail manager. Clean removes all three subscriptions.
 */
using UnityEngine;


public class EnemyPlayerMailControl : DynamicControl
{
	#region Construction
		public EnemyPlayerMailControl (Data.UserStatistic userStatistic) : base("EmptyControlWithBackground")
		{
        	UserStatistic = userStatistic;
			// Subscribed before the input field exists, which is why BookmarkSelectedHandler
			// checks _input for null.
			CoreBase.Game.MailManager.BookmarkSelected += BookmarkSelectedHandler;
		}

	public override void Clean (  )
    {
        if(_input != null)
        {
    	    _input.AddMarkClicked -= AddMarkKlickedHandler;
            _input.Clicked -= SendMessageHandler;
        }
			CoreBase.Game.MailManager.BookmarkSelected -= BookmarkSelectedHandler;

        base.Clean(  );
    }
		#endregion

	#region Protected Methods

	protected override void CreateControls (  )
    {
        base.CreateControls(  );         
        IsFlexibleWidth = IsFlexibleHeight = true;
        AddTopBorder(  );
        AddChild(IoCSetup.Resolve<PrivateMailMessageList>(  ), -1);
        _input = IoCSetup.Resolve<MailInputFieldControl>(  );
        AddChild(_input);
		_input.AddMarkClicked += AddMarkKlickedHandler;
		_input.Clicked += SendMessageHandler;
    }

	#endregion
	
    public Data.UserStatistic UserStatistic;

	private MailInputFieldControl _input;

	
	private void SendMessageHandler(string v)
	{
		// Null or empty text is dropped. Otherwise the message goes to the viewed player's user id
		// with an empty second argument.
		if (string.IsNullOrEmpty(v)) return;
		CoreBase.Server.Mail.SendMessage(UserStatistic.User.Id, string.Empty, v);
	}
	
	private void AddMarkKlickedHandler()
	{
	    PanelManager.OpenBookmarksPanel(true, false);
	}

	protected virtual void AddTopBorder()
    {
        AddChild(new VBottomBorderSpacingControl(3));
    }

	private void BookmarkSelectedHandler(Point bookmarkPosition)
	{
		if (_input != null)
			_input.AddMark(bookmarkPosition);
	}
}
