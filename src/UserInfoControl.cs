/*
 * Base for a dialog block that shows another user's name, alliance and avatar, shared by the
 * blacklist and contact screens. UpdateControls fills the captions and goes back when the user is
 * no longer in the relevant list. UpdateData sets the alliance text and starts the avatar load
 * from a UserData record. The buttons either lead to unblocking, through the subclass's
 * ShowDeblockDialog and UnblockUser, or open the enemy player panel on a given tab through the
 * nested OpenEnemyPanel.
 */
using System;
using System.Collections.Generic;
using Data;
using UnityEngine;

public abstract class UserInfoControl : DialogControl
{
    private readonly int _userId;
    private readonly string _userName;
    /// <summary>
    /// Pending statistics request that will open the enemy player panel; only one exists at a time,
    /// and Clean disposes it.
    /// </summary>
    private OpenEnemyPanel _openEnemyPanel;
    private readonly EZData.Property<string> _privateAllianceCaptionProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateNameProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateAllianceProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateAllianceInfoProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateUnblockButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<Texture2D> _privateAvatarProperty = new EZData.Property<Texture2D>();

    protected UserInfoControl(int userId, string userName)
        : base("BlackListPannel/InfoDialog/UserInfoBlockWithoutCoords")
    {
        _userId = userId;
        _userName = userName;
    }

    public string AllianceCaption
    {
        get { return AllianceCaptionProperty.GetValue(); }
        set { AllianceCaptionProperty.SetValue(value); }
    }
    public EZData.Property<string> AllianceCaptionProperty
    {
        get { return _privateAllianceCaptionProperty; }
    }

    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }
    public EZData.Property<string> NameProperty
    {
        get { return _privateNameProperty; }
    }

    public string Alliance
    {
        get { return AllianceProperty.GetValue(); }
        set { AllianceProperty.SetValue(value); }
    }
    public EZData.Property<string> AllianceProperty
    {
        get { return _privateAllianceProperty; }
    }

    public string AllianceInfo
    {
        get { return AllianceInfoProperty.GetValue(); }
        set { AllianceInfoProperty.SetValue(value); }
    }
    public EZData.Property<string> AllianceInfoProperty
    {
        get { return _privateAllianceInfoProperty; }
    }

    public string UnblockButtonText
    {
        get { return UnblockButtonTextProperty.GetValue(); }
        set { UnblockButtonTextProperty.SetValue(value); }
    }
    public EZData.Property<string> UnblockButtonTextProperty
    {
        get { return _privateUnblockButtonTextProperty; }
    }

    public Texture2D Avatar
    {
        get { return AvatarProperty.GetValue(); }
        set { AvatarProperty.SetValue(value); }
    }
    public EZData.Property<Texture2D> AvatarProperty
    {
        get { return _privateAvatarProperty; }
    }

    /// <summary>
    /// The panel data entry "type" chooses between blacklist and contact behavior throughout this
    /// control.
    /// </summary>
    private UserInfoDialogType Type
    {
        get { return Data.Get<UserInfoDialogType>("type"); }
    }

    public override void Clean()
    {
        if (_openEnemyPanel != null)
        {
            _openEnemyPanel.Dispose();
        }
        base.Clean();
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();

        AllianceCaption = Language.Information_AboutOtherPlayers_Dialog.Alliance;
        // The same button unblocks a blacklisted user or opens mail to a contact.
        UnblockButtonText = Type == UserInfoDialogType.Blacklist ? Language.Common.Deblock : Language.Common.Message;
        Name = _userName;

        if (Type == UserInfoDialogType.Blacklist)
        {
            // If the user has left the matching list, the panel goes back, deferred by one frame
            // through Helper.Wait1Frame.
            if (!CoreBase.Game.User.BlacklistUsers.ContainsKey(_userId))
            {
                Helper.Wait1Frame(PanelManager.Back);
            }
        }
        else
        {
            if (!CoreBase.Game.User.Contacts.ContainsKey(_userId))
            {
                Helper.Wait1Frame(PanelManager.Back);
            }
        }
    }

    public void UnblockClick()
    {
        if (Type == UserInfoDialogType.Blacklist)
        {
            ShowDeblockDialog();
        }
        else
        {
            OpenEnemy(EnemyPlayerPanel.EnemyPlayerPanelTab.Mail);
        }
    }

    /// <summary>
    /// Subclasses decide what the deblock button shows; UnblockUser is the shared step that sends
    /// the removal.
    /// </summary>
    protected abstract void ShowDeblockDialog();

    protected void UnblockUser()
    {
        // Sends a removal for this single id, then calls Back twice, undoing two navigation steps.
        var list = new List<int>() { _userId };
        CoreBase.Server.BlackList.RemoveBlackusers(list);
        PanelManager.Back();
        PanelManager.Back();
    }

    public void InfoBtnClick()
    {
        OpenEnemy(EnemyPlayerPanel.EnemyPlayerPanelTab.Info);
    }

    protected void OpenEnemy(EnemyPlayerPanel.EnemyPlayerPanelTab tab)
    {
        // Any earlier pending request is disposed first, so only the latest click opens a panel.
        if (_openEnemyPanel != null)
        {
            _openEnemyPanel.Dispose();
        }
        _openEnemyPanel = new OpenEnemyPanel(_userId, tab);
    }

    public void UpdateData(UserData userData)
    {
        // A tag shorter than three characters counts as no alliance. Tag "ABC" with name "Wolves"
        // gives "[ABC]Wolves", while a two-letter tag shows the no-alliance text.
        if (userData.Alliance.Tag.Length >= 3)
        {
            Alliance = "[" + userData.Alliance.Tag + "]" + userData.Alliance.Name;
        }
        else
        {
            Alliance = Language.Bookmarks_Dialog.ThereIsNot;
        }

        Helper.LoadUserAvatar(userData.Photo, AvatarProperty);

        // Built after Alliance is set, so it always contains the text chosen above.
        AllianceInfo = "[553615]" + Language.Information_AboutOtherPlayers_Dialog.Alliance + "[-][8E0802]" + Alliance + "[-]";
    }

    /// <summary>
    /// Requests a user's statistics on construction. When the matching reply arrives, it opens
    /// EnemyPlayerPanel on the requested tab and then stops listening.
    /// </summary>
    private class OpenEnemyPanel : IDisposable
    {
        private readonly EnemyPlayerPanel.EnemyPlayerPanelTab _tab;
        private readonly int _userId;
        private bool _disposed;

        public OpenEnemyPanel(int userId, EnemyPlayerPanel.EnemyPlayerPanelTab tab)
        {
            _tab = tab;
            _userId = userId;
            // Subscribing before the request ensures that a reply raised during RequestStatistic
            // is not missed.
            CoreBase.Game.EnemyManager.StatisticReceived += EnemyManager_StatisticReceived;
            CoreBase.Game.EnemyManager.RequestStatistic(_userId);
        }

        private void EnemyManager_StatisticReceived(UserStatistic statistic)
        {
            // StatisticReceived is shared, so replies for other users are skipped and the wait
            // continues.
            if (statistic == null || statistic.User.Id != _userId)
            {
                return;
            }

            var panelData = new PanelData();
            panelData.Set("user", statistic);
            panelData.Set("activeTab", _tab);
            PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), panelData, -1f);

            Dispose();
        }

        public void Dispose()
        {
            // The flag makes Dispose safe to repeat, since it is reached from the reply handler,
            // OpenEnemy, Clean and the finalizer.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
        }

        ~OpenEnemyPanel()
        {
            Dispose();
        }
    }
}
