/*
 * Runs the confirmation dialog for expelling an alliance member. It reads the member from panel
 * data, builds a colored title and the button captions, and puts a placeholder text into the
 * message input. The placeholder is swapped out when the scene's UIInputEx is selected and put
 * back when the input is deselected empty. Yes sends the removal request with the typed message,
 * and No only goes back. The dialog closes itself if the same member is removed while it is open,
 * and Clean drops every subscription made in CreateControls.
 */
using System;
using EZData;
using Data;
using UnityEngine;
using Braredex.Vikings.Server.API;

public class AllianceExpelUserDialogContent : DynamicControl
{
    #region Private fields

    protected AllianceMemberData _allianceMemberData;

    #endregion

    #region Private properties

    private readonly Property<string> _privateTitleProperty = new Property<string>();
    private readonly Property<string> _privateMessageInputProperty = new Property<string>();
    private readonly Property<string> _privateYesCaptionProperty = new Property<string>();
    private readonly Property<string> _privateNoCaptionProperty = new Property<string>();

    #endregion

    #region Public properties

    public Property<string> TitleProperty { get { return _privateTitleProperty; } }
    public string Title { get { return TitleProperty.GetValue(); } set { TitleProperty.SetValue(value); } }

    public Property<string> MessageInputProperty { get { return _privateMessageInputProperty; } }
    public string MessageInput { get { return MessageInputProperty.GetValue(); } set { MessageInputProperty.SetValue(value); } }

    public Property<string> YesCaptionProperty { get { return _privateYesCaptionProperty; } }
    public string YesCaption { get { return YesCaptionProperty.GetValue(); } set { YesCaptionProperty.SetValue(value); } }

    public Property<string> NoCaptionProperty { get { return _privateNoCaptionProperty; } }
    public string NoCaption { get { return NoCaptionProperty.GetValue(); } set { NoCaptionProperty.SetValue(value); } }

    #endregion
        

    #region Constructor

    public AllianceExpelUserDialogContent()
        : base("AlliancePanel/AllianceExpelUserDialogContent")
    {

    }

                #region Click methods

    /// <summary>
    /// Does nothing without member data. Otherwise it strips the placeholder, plays the sound,
    /// sends the request and navigates back without waiting for a server reply.
    /// </summary>
    public void YesClick()
    {
        if (_allianceMemberData == null)
        {
            return;
        }
        // Only the placeholder in normal (unedited) style counts as "no message", so the
        // placeholder text itself is never sent as the comment.
        if (MessageInput.Equals(Language.Message.CommentsLengthNoMoreLimits)
            && _input.label.fontStyle == FontStyle.Normal)
        {
            MessageInput = string.Empty;
        }

        SoundManager.Instance.PlaySoundByName("get_out_the_alliance", string.Empty);
        // Every brace is doubled, so string.Format gives the typed text back unchanged and braces
        // in user text cannot throw. For example, "hi {x}" becomes "hi {{x}}" and formats back to
        // "hi {x}".
        CoreBase.Server.Alliance.RemoveUserFromAlliance(string.Format(MessageInput.Replace("{", "{{").Replace("}", "}}"), _allianceMemberData.User.Alliance.Name), _allianceMemberData.User.Id);

        PanelManager.Back();
    }
    public void NoClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close", string.Empty);
        PanelManager.Back();
    }

                #endregion

    #endregion

    #region Public methods


    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.AllianceManager.AllianceMemberRemoved -= AllianceMemberRemovedHandler;
        if (_input != null)
        {
            _input.InputDeselected -= InputDeselectedHandler;
            _input.InputSelected -= InputSelectedHandler;
            _input = null;
        }
    }

    #endregion

    #region Protected methods

    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleHeight = IsFlexibleWidth = true;

        // Must run before SetTitleText, which reads the member's user name from this field.
        _allianceMemberData = Data.Get<AllianceMemberData>("allianceMemberData");
        SetTitleText();
        YesCaption = Language.Common.Yes;
        NoCaption = Language.Common.Noo;
        MessageInput = Language.Message.CommentsLengthNoMoreLimits;

        // Takes the first UIInputEx found in the scene. Every handler and the style check in
        // YesClick work on this instance.
        _input = UnityEngine.Object.FindObjectOfType<UIInputEx>();
        // Lets the open dialog react when the member is removed by another path. Clean removes
        // this handler.
        CoreBase.Game.AllianceManager.AllianceMemberRemoved += AllianceMemberRemovedHandler;
        if (_input!= null)
        {
            _input.InputSelected += InputSelectedHandler;
            _input.InputDeselected += InputDeselectedHandler;
        }
    }
    /// <summary>
    /// Wraps the question and the player name in separate color tags, and the name fills the {0}
    /// slot of the localized message.
    /// </summary>
    protected virtual void SetTitleText()
    {
        Title = String.Format("[dca563]" + Language.Message.YouSureYouWantToExpelPlayerNFromClan + "[-]", "[ffe49c]" + _allianceMemberData.User.Name + "[-]");
    }

    protected virtual void SetFontStyle(FontStyle style)
    {
        _input.label.fontStyle = style;
    }
    #endregion
    #region Private fields
    UIInputEx _input;
    #endregion

    #region Private methods

    void AllianceMemberRemovedHandler(UserData userData)
    {
        // Closes only for the member this dialog was opened for, matched by user id.
        if (_allianceMemberData.User.Id ==userData.Id)
        {
            PanelManager.Close(ParentPanel);
        }
    }
    /// <summary>
    /// On focus, clears the placeholder and switches to bold, so typed text is visually distinct
    /// from the hint.
    /// </summary>
    void InputSelectedHandler(object sender, EventArgs e)
    {
        if (MessageInput.Equals(Language.Message.CommentsLengthNoMoreLimits))
        {
            SetFontStyle(FontStyle.Bold);
            MessageInput = string.Empty;
        }
    }

    void InputDeselectedHandler(object sender, EventArgs e)
    {
        // On blur with nothing typed, restores the placeholder in normal style, which is the state
        // YesClick treats as an empty message.
        if (MessageInput.Length == 0)
        {
            SetFontStyle(FontStyle.Normal);
            MessageInput = Language.Message.CommentsLengthNoMoreLimits;
        }
    }

    #endregion
}
