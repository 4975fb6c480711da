/*
 * Lets the player pick a new position for the member stored under "allianceMemberData". It shows
 * the member's name and avatar plus four role tiles, with the current role preselected. A tile
 * click updates _selectedRole and leaves only that tile active. The change button sends
 * ChangeUserRole only when the selection differs from the current role, then steps back. If the
 * member is removed while the dialog is open, it closes and shows a notice.
 */
using System.Collections.Generic;
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class AllianceRoleChangeDialogContent : ControlWithAvatar
{

    #region Константы и переменные

    private AllianceMemberData _allianceMemberData;

    /// <summary>
    /// Tiles in creation order; ItemOnClickEvent walks this list to keep exactly one tile active.
    /// </summary>
    private List<AllianceRangChangeDialogItemControl> _items;

    /// <summary>
    /// Starts as the member's current role and is compared against it on submit.
    /// </summary>
    private AllianceMemberRoleType _selectedRole;
    /// <summary>
    /// Blocks a second submit. It is reset only in CreateControls.
    /// </summary>
    private bool _changeIsClicked;

    #endregion

    #region Свойства

    #region UserName

    private readonly Property<string> _privateUserNameProperty = new Property<string>();
    public Property<string> UserNameProperty { get { return _privateUserNameProperty; } }
    public string UserName { get { return UserNameProperty.GetValue(); } set { UserNameProperty.SetValue(value); } }

    #endregion

    #region HintText
	
    private readonly Property<string> _privateHintTextProperty = new Property<string>();
    public Property<string> HintTextProperty { get { return _privateHintTextProperty; } }
    public string HintText { get { return HintTextProperty.GetValue(); } set { HintTextProperty.SetValue(value); } }
	
    #endregion

    #region ChangeRoleButtonText
	
    private readonly Property<string> _privateChangeRoleButtonTextProperty = new Property<string>();
    public Property<string> ChangeRoleButtonTextProperty { get { return _privateChangeRoleButtonTextProperty; } }
    public string ChangeRoleButtonText { get { return ChangeRoleButtonTextProperty.GetValue(); } set { ChangeRoleButtonTextProperty.SetValue(value); } }
	
    #endregion

    #region CancelButtonText
	
    private readonly Property<string> _privateCancelButtonTextProperty = new Property<string>();
    public Property<string> CancelButtonTextProperty { get { return _privateCancelButtonTextProperty; } }
    public string CancelButtonText { get { return CancelButtonTextProperty.GetValue(); } set { CancelButtonTextProperty.SetValue(value); } }
	
    #endregion

    #endregion

    #region Конструкторы

    public AllianceRoleChangeDialogContent()
        : base("AlliancePanel/AllianceRoleChangeDialogContent")
    {
    }

    #endregion

    #region Публичные методы

    /// <summary>
    /// Ignores repeated clicks and a missing member. Example: a Huntsman left on Huntsman just
    /// steps back with no server call. Choosing Gatekeeper sends ChangeUserRole(id, Gatekeeper) and
    /// steps back without waiting for the result.
    /// </summary>
    public void ChangeRoleButtonClick()
    {
        if (_changeIsClicked) return;
        if (_allianceMemberData == null) return;

        if (_selectedRole == _allianceMemberData.Role) 
        {
            PanelManager.Back();
            return;
        }

        _changeIsClicked = true;

        SoundManager.Instance.PlaySoundByName("rank_player_changed");

        CoreBase.Server.Alliance.ChangeUserRole(_allianceMemberData.User.Id, _selectedRole);
        PanelManager.Back();
    }

    public void CancelButtonClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }

    #endregion

    #region Переопределенные методы

    public override Transform ContentTransform
    {
        get
        {
            // Returns null while the prefab instance does not exist, because a missing Unity
            // object tests false.
            if (!Instance) return null;

            var buttonsPanel = Instance.transform.Find("content");
            return buttonsPanel;
        }
    }

    public override void Clean()
    {
        base.Clean();

        // Matches the subscription made at the end of CreateControls.
        CoreBase.Game.AllianceManager.AllianceMemberRemoved -= AllianceMemberRemovedHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;
    	
        _allianceMemberData = Data.Get<AllianceMemberData>("allianceMemberData");

        // Without a member, no tiles or subscription are created.
        if (_allianceMemberData == null) return;

        _changeIsClicked = false;
        _selectedRole = _allianceMemberData.Role;
 		
        UserName = DataHelper.GetUserName(_allianceMemberData.User);
        HintText = Language.Alliance_PlayerIn_Dialog.ChooseTitleForThisJarl;

        InitAvatar(_allianceMemberData.User.Photo);

        // Only these four roles are offered, and Jarl is not among them. A member whose role is
        // not listed starts with no active tile.
        var roles = new[]
            {
                AllianceMemberRoleType.Gatekeeper,
                AllianceMemberRoleType.Highsman,
                AllianceMemberRoleType.Huntsman,
                AllianceMemberRoleType.Coastguard
            };

        _items = new List<AllianceRangChangeDialogItemControl>();
        foreach (var role in roles)
        {
            var control = new AllianceRangChangeDialogItemControl(role, _allianceMemberData.Role == role);
            _items.Add(control);
            control.OnClickEvent += ItemOnClickEvent;
            AddChild(control);
        }

        ChangeRoleButtonText = Language.Common.ChangePosition;
        CancelButtonText = Language.Common.Cancel;
        
        CoreBase.Game.AllianceManager.AllianceMemberRemoved += AllianceMemberRemovedHandler;
    }

    #endregion

    #region Методы

    private void ItemOnClickEvent(AllianceMemberRoleType role)
    {
        _selectedRole = role;
        // After this, exactly the tiles whose Rang equals the selection are active. It also
        // overrides the tile's own toggle, so clicking the active tile again keeps it active.
        _items.ForEach((item) => item.IsActive = item.Rang == _selectedRole);
    }

    /// <summary>
    /// Ignores other users and unsubscribes on a match. The name is read before stepping back; the
    /// dialog then closes and a notice formatted with that name opens, whose close action also
    /// steps back.
    /// </summary>
    private void AllianceMemberRemovedHandler(UserData user)
    {
        if (user.Id != _allianceMemberData.User.Id) return;

        CoreBase.Game.AllianceManager.AllianceMemberRemoved -= AllianceMemberRemovedHandler;

        var text = _allianceMemberData.User.Name;

        PanelManager.Back();
        PanelManager.OpenAlertDialog(Language.Message.Attention, string.Format(Language.Message.Notifications[20], text), PanelManager.Back, Language.Common.Close);
    }
    #endregion
}
