
/// <summary>
/// Shows another player's profile in tabs, reading the player's statistics from panel data under
/// "user" and going back when that is missing. The player tab always sits at index 0. Another
/// player gets an enemy hero tab at 1 and a mail tab at 2, while the current game user's own
/// profile gets only a hero content tab at 1. The "activeTab" value then selects the tab by index.
/// </summary>
public class EnemyPlayerPanel : CaptionPanel
{
    
	public enum EnemyPlayerPanelTab
	{
		Info,
		Hero,
        Mail
	}

	protected override void CreateControls (  )
    {
        DontCleanPanel = true;
        
        Data.UserStatistic userStatistic = GetData<Data.UserStatistic>("user");
        if (userStatistic == null)
        {
            PanelManager.Back();
            return;
        }

        Data.UserData userData = userStatistic.User;
        
		base.CreateControls (  );
        if (userData != null)
            Caption = DataHelper.GetUserName(userData);
        
		_tabs = AddTabControl(  );
		_tabs.AddTab(IoCSetup.Resolve<EnemyPlayerStatsControl>(  ), TabButtonIcons.Player, null).Text = Language.Information_AboutOtherPlayers_Dialog.Tab_Player;

        // A null user is treated as another player, so it also gets the hero and mail tabs.
        if (userData == null || userData.Id != CoreBase.Game.User.Id)
        {
            _tabs.AddTab(IoCSetup.Resolve<EnemyHeroTabControl>(userStatistic), TabButtonIcons.Hero, null).Text = Language.Information_AboutOtherPlayers_Dialog.Tab_Hero;
            _tabs.AddTab(IoCSetup.Resolve<EnemyPlayerMailControl>(userStatistic), TabButtonIcons.Mail, null).Text = Language.Information_AboutOtherPlayers_Dialog.Tab_Mail;
        }
        else
            _tabs.AddTab(IoCSetup.Resolve<HeroContent>(), TabButtonIcons.Hero, null).Text = Language.Information_AboutOtherPlayers_Dialog.Tab_Hero;

        EnemyPlayerPanelTab activeTab = GetData<EnemyPlayerPanelTab>("activeTab");
        switch (activeTab)
        {
            case EnemyPlayerPanelTab.Info:
                SetTab(0);
                break;
            case EnemyPlayerPanelTab.Hero:
                SetTab(1);
                break;
            case EnemyPlayerPanelTab.Mail:
                // The own profile has no mail tab, so a request for mail falls back to index 0
                // there.
                if (userData == null || userData.Id != CoreBase.Game.User.Id)
                    SetTab(2);
                else
                    SetTab(0);
                break;
        }
	}

    protected virtual TabControl AddTabControl(  )
    {
        return (TabControl)AddChild(new TabControl(  ));
    }
	
	public void SetTab(int index)
	{
		_tabs.SetSelectedIndex(index, false);
	}
	#region Fields and constants
		private TabControl _tabs;
	#endregion
}
