/*
 * Contact and block buttons for the player under the "user" data key, with each label and state
 * flag held in an EZData Property wrapped by a get/set pair. CreateControls fills the labels,
 * reads the viewed user, disables adding and blocking on the local player's own profile,
 * subscribes to blacklist and contact changes, and sets the flags once. The same refresh then runs
 * on each change until Clean detaches it. The click methods open dialogs or confirmations and send
 * removals to the server; they leave the flags to the change events.
 */
using System.Collections.Generic;
using Data;
using EZData;
using Braredex.Vikings.Server;
using UnityEngine;

/// <summary>
/// The abstract UnblockContactCloseButtonVisible lets each subclass decide whether the unblock
/// confirmation shows a close button.
/// </summary>
public abstract class StatsContactBlock : DynamicControl
{
    public abstract bool UnblockContactCloseButtonVisible { get; }

    private readonly Property<string> _privateUnblockButtonTextProperty = new Property<string>();
    private readonly Property<string> _privateBlockButtonTextProperty = new Property<string>();
    private readonly Property<string> _privateRemoveContactButtonTextProperty = new Property<string>();
    private readonly Property<string> _privateAddContactButtonTextProperty = new Property<string>();
    private readonly Property<bool> _privateIsBlockedContactProperty = new Property<bool>();
    private readonly Property<bool> _privateIsBlockContactEnableProperty = new Property<bool>();
    private readonly Property<bool> _privateIsAddedContactProperty = new Property<bool>();
    private readonly Property<bool> _privateAddContactIsEnableProperty = new Property<bool>();
    /// <summary>
    /// Spacing pushed into the size controller by PreferableSize. It is 50 unless passed in or
    /// changed by ApplySpacing.
    /// </summary>
    private int _spacing;
    /// <summary>
    /// The viewed player, set in CreateControls. The click methods use it, so they rely on
    /// CreateControls having run.
    /// </summary>
    private UserData _user;

    public StatsContactBlock(int spacing = 50) : base("EnemyPlayerPanel/StatsContactBlock")
    {
        _spacing = spacing;
    }

    public Property<string> UnblockButtonTextProperty
    {
        get { return _privateUnblockButtonTextProperty; }
    }

    public string UnblockButtonText
    {
        get
        {
            return UnblockButtonTextProperty.GetValue();
        }
        set
        {
            UnblockButtonTextProperty.SetValue(value);
        }
    }

    public Property<string> BlockButtonTextProperty
    {
        get { return _privateBlockButtonTextProperty; }
    }

    public string BlockButtonText
    {
        get
        {
            return BlockButtonTextProperty.GetValue();
        }
        set
        {
            BlockButtonTextProperty.SetValue(value);
        }
    }

    public Property<string> RemoveContactButtonTextProperty
    {
        get { return _privateRemoveContactButtonTextProperty; }
    }

    public string RemoveContactButtonText
    {
        get
        {
            return RemoveContactButtonTextProperty.GetValue();
        }
        set
        {
            RemoveContactButtonTextProperty.SetValue(value);
        }
    }

    public Property<string> AddContactButtonTextProperty
    {
        get { return _privateAddContactButtonTextProperty; }
    }

    public string AddContactButtonText
    {
        get
        {
            return AddContactButtonTextProperty.GetValue();
        }
        set
        {
            AddContactButtonTextProperty.SetValue(value);
        }
    }

    public Property<bool> IsBlockedContactProperty
    {
        get { return _privateIsBlockedContactProperty; }
    }

    public bool IsBlockedContact
    {
        get
        {
            return IsBlockedContactProperty.GetValue();
        }
        set
        {
            IsBlockedContactProperty.SetValue(value);
        }
    }

    public Property<bool> IsBlockContactEnableProperty
    {
        get { return _privateIsBlockContactEnableProperty; }
    }

    public bool IsBlockContactEnable
    {
        get
        {
            return IsBlockContactEnableProperty.GetValue();
        }
        set
        {
            IsBlockContactEnableProperty.SetValue(value);
        }
    }

    public Property<bool> IsAddedContactProperty
    {
        get { return _privateIsAddedContactProperty; }
    }

    public bool IsAddedContact
    {
        get
        {
            return IsAddedContactProperty.GetValue();
        }
        set
        {
            IsAddedContactProperty.SetValue(value);
        }
    }

    public Property<bool> AddContactIsEnableProperty
    {
        get { return _privateAddContactIsEnableProperty; }
    }

    public bool AddContactIsEnable
    {
        get
        {
            return AddContactIsEnableProperty.GetValue();
        }
        set
        {
            AddContactIsEnableProperty.SetValue(value);
        }
    }

    public override Point PreferableSize
    {
        get
        {
            // Sets the "spacing" parameter before the base computes the size, so the result
            // reflects the current _spacing.
            _preferableSizeController.SetParameter("spacing", _spacing);
            return base.PreferableSize;
        }
    }
    protected override void CreateControls()
    {
        base.CreateControls();
        BlockButtonText = Language.Common.Block;
        UnblockButtonText = Language.Common.Deblock;
        AddContactButtonText = Language.Information_AboutOtherPlayers_Dialog.AddContact;
        RemoveContactButtonText = Language.Common.DeleteContact;
        _user = this.GetData<UserStatistic>("user").User;

        // Adding and blocking are both disabled when the viewed player is the local player.
        AddContactIsEnable = CoreBase.Game.User.Id != _user.Id;
        IsBlockContactEnable = CoreBase.Game.User.Id != _user.Id;

        // Both events share one handler that ignores its arguments and only recomputes the flags;
        // Clean removes both.
        CoreBase.Game.BlacklistManager.BlacklistChanged += UpdateEventHandler;
        CoreBase.Game.ContactsManager.ContactsChanged += UpdateEventHandler;
        UpdateButtons();
    }

    public override void Clean()
    {
        CoreBase.Game.BlacklistManager.BlacklistChanged -= UpdateEventHandler;
        CoreBase.Game.ContactsManager.ContactsChanged -= UpdateEventHandler;
        base.Clean();
    }

    private void UpdateEventHandler(UpdateTypes type, List<int> data)
    {
        UpdateButtons();
    }

    public void UpdateButtons()
    {
        // The flags come from the local player's Contacts and BlacklistUsers, both keyed by user
        // id.
        IsAddedContact = CoreBase.Game.User.Contacts.ContainsKey(_user.Id);
        IsBlockedContact = CoreBase.Game.User.BlacklistUsers.ContainsKey(_user.Id);
    }

    /// <summary>
    /// Stores the new spacing and calls Update, so the size is recomputed with it.
    /// </summary>
    public void ApplySpacing(int spacing)
    {
        _spacing = spacing;
        Update();
    }

    public void AddContactClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        PanelManager.OpenAddUserContactDialog(_user);
    }

    public void RemoveContactClick()
    {
        // Only asks for confirmation; the deletion itself happens in DoRemoveContact.
        PanelManager.OpenAlertDialog(Language.Common.DeleteContact, Language.Message.YouSureYouWantToDeleteContact, DoRemoveContact, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
    }

    private void DoRemoveContact()
    {
        // The dialog is closed first and the delete is sent afterwards. IsAddedContact is not
        // touched here and changes only through ContactsChanged.
        PanelManager.Back();
        SoundManager.Instance.PlaySoundByName("block_contact_alert");
        CoreBase.Server.Contacts.DeleteContact(_user.Id);
    }

    public void BlockContactClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        PanelManager.OpenAddBlacklistUserDialog(_user);
    }

    public void UnblockContactClick()
    {
        // Confirmation with an extra warning text; whether the close-X shows comes from the
        // subclass.
        PanelManager.OpenAlertDialog(new PanelManager.AlertDialogData()
        {
            Caption = Language.Message.Attention,
            Text = Language.Information_AboutOtherPlayers_Dialog.YouSureYouWantToDeblockThisPlayer,
            YesAction = DoUnblockContact,
            YesText = Language.Common.Yes,
            NoAction = PanelManager.Back,
            NoText = Language.Common.Noo,
            WarningMessage = Language.Information_AboutOtherPlayers_Dialog.IfYouDeblockPlayerYouWillSeeHisMessagesAgainInChatAndReceiveLettersFromHim,
            ShowCloseXButton = UnblockContactCloseButtonVisible
        });
    }

    private void DoUnblockContact()
    {
        PanelManager.Back();
        SoundManager.Instance.PlaySoundByName("add_contact_alert");
        // Unblocks through the server's list-based call with a single id. IsBlockedContact is not
        // set here and follows the change events.
        CoreBase.Server.BlackList.RemoveBlackusers(new List<int> { _user.Id });
    }
}
