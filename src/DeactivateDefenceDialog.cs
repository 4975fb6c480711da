/*
 * Asks the user to confirm a choice while showing the remaining time of their peace-treaty boost.
 * The dialog builds a caption, an optional warning and a DeactivateDefenceElements body from panel
 * data, and it pops itself when a given parent control is cleaned. The body fills bindable
 * properties from the same data and runs the caller's yesAction or noAction. It refreshes the
 * boost time once per second through a coroutine that starts in CreateControls and stops in Clean.
 */
using System;
using System.Collections;
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class DeactivateDefenceDialog : DynamicDialog
{
    /// <summary>
    /// Kept so the caption's close handler can forward to the body's DefaultClick.
    /// </summary>
    private DeactivateDefenceElements _content;

    /// <summary>
    /// Derived classes can pass their own prefab and size; the public constructor uses a shaded
    /// 565x660 dialog.
    /// </summary>
    protected DeactivateDefenceDialog(string prefab, Point p) : base(prefab, p)
    {
    }

    public DeactivateDefenceDialog() : this("EmptyDialogWithShading", new Point(565, 660))
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        DialogCaptionControl captionControl = new DialogCaptionControl();
        captionControl.Text = Data.Get<string>("caption");
        // The button is hidden, but the handler stays attached, so any CloseClick goes to
        // DefaultClick instead of the caption's default sound-and-back behaviour.
        captionControl.CloseButtonVisible = false;
        captionControl.CloseClicked += CaptionCloseClickedHandler;
        AddChild(captionControl);

        DynamicControl content = AddChild(new AlertBackgroundControl());
        content.AddChild(new VBorderSpacingControl(11));

        string warning = Data.Get<string>("warning");
        // The warning row is added only for a non-empty "warning" string; otherwise the spacing
        // runs straight into the body.
        if (!String.IsNullOrEmpty(warning))
            content.AddChild(new WarningControl {WarningCaption = warning});

        _content = content.AddChild<DeactivateDefenceElements>();
        content.AddChild(new VBottomBorderSpacingControl(12));

        // An optional parentControl ties this dialog's lifetime to that control. Clean reads the
        // same key again to unsubscribe, so the data entry must not change in between.
        DynamicControl parentControl = Data.Get<DynamicControl>("parentControl");
        if (parentControl != null)
            parentControl.Cleaned += ParentControlCleanedHandler;
    }

    public override void Clean()
    {
        DynamicControl parentControl = Data.Get<DynamicControl>("parentControl");
        if (parentControl != null)
            parentControl.Cleaned -= ParentControlCleanedHandler;

        base.Clean();
    }

    private void CaptionCloseClickedHandler()
    {
        // _content is null if CreateControls never ran, and then a close click does nothing.
        if (_content != null)
            _content.DefaultClick();
    }

    private void ParentControlCleanedHandler()
    {
        PanelManager.Back();
    }
}

public class DeactivateDefenceElements : DynamicControl
{
    /// <summary>
    /// Handle of the running refresh coroutine, so that Clean stops exactly this one on
    /// PanelManager.
    /// </summary>
    private IEnumerator _updateCoroutine;

    private readonly Property<string> _privateTextProperty = new Property<string>();

    private readonly Property<Vector3> _privateInformationTextLocalPositionProperty = new Property<Vector3>();

    private readonly Property<string> _privateInformationText2Property = new Property<string>();

    private readonly Property<string> _privateYesButtonTextProperty = new Property<string>();

    private readonly Property<string> _privateNoButtonTextProperty = new Property<string>();

    private readonly Property<bool> _privateNoButtonVisibleProperty = new Property<bool>();

    private readonly Property<Vector3> _privateYesButtonPositionProperty = new Property<Vector3>();

    private readonly Property<string> _privateTimeTextProperty = new Property<string>();

    private readonly Property<string> _privateTimeToEndTextProperty = new Property<string>();

    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();

    public DeactivateDefenceElements() : base("DeactivateDefence/DeactivateDefence")
    {
    }

    /// <summary>
    /// Each XProperty and X pair wraps one EZData Property that the prefab binds to. Note that
    /// TextProperty backs InformationText.
    /// </summary>
    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string InformationText
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    public Property<Vector3> InformationTextLocalPositionProperty
    {
        get { return _privateInformationTextLocalPositionProperty; }
    }

    public Vector3 InformationTextLocalPosition
    {
        get { return InformationTextLocalPositionProperty.GetValue(); }
        set { InformationTextLocalPositionProperty.SetValue(value); }
    }

    public Property<string> InformationText2Property
    {
        get { return _privateInformationText2Property; }
    }

    public string InformationText2
    {
        get { return InformationText2Property.GetValue(); }
        set { InformationText2Property.SetValue(value); }
    }

    public Property<string> YesButtonTextProperty
    {
        get { return _privateYesButtonTextProperty; }
    }

    public string YesButtonText
    {
        get { return YesButtonTextProperty.GetValue(); }
        set { YesButtonTextProperty.SetValue(value); }
    }

    public Property<string> NoButtonTextProperty
    {
        get { return _privateNoButtonTextProperty; }
    }

    public string NoButtonText
    {
        get { return NoButtonTextProperty.GetValue(); }
        set { NoButtonTextProperty.SetValue(value); }
    }

    public Property<bool> NoButtonVisibleProperty
    {
        get { return _privateNoButtonVisibleProperty; }
    }

    public bool NoButtonVisible
    {
        get { return NoButtonVisibleProperty.GetValue(); }
        set { NoButtonVisibleProperty.SetValue(value); }
    }

    public Property<Vector3> YesButtonPositionProperty
    {
        get { return _privateYesButtonPositionProperty; }
    }

    public Vector3 YesButtonPosition
    {
        get { return YesButtonPositionProperty.GetValue(); }
        set { YesButtonPositionProperty.SetValue(value); }
    }

    public Property<string> TimeTextProperty
    {
        get { return _privateTimeTextProperty; }
    }

    public string TimeText
    {
        get { return TimeTextProperty.GetValue(); }
        set { TimeTextProperty.SetValue(value); }
    }

    public Property<string> TimeToEndTextProperty
    {
        get { return _privateTimeToEndTextProperty; }
    }

    public string TimeToEndText
    {
        get { return TimeToEndTextProperty.GetValue(); }
        set { TimeToEndTextProperty.SetValue(value); }
    }

    public Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    /// <summary>
    /// With no "yesAction" in the data, the click does nothing, not even the sound. Otherwise the
    /// click sound plays before the action runs.
    /// </summary>
    public void YesClick()
    {
        Action action = Data.Get<Action>("yesAction");
        if (action != null)
        {
            SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
            action();
        }
    }

    /// <summary>
    /// Mirrors YesClick with the "noAction" entry and the window_close sound. DefaultClick is the
    /// path that closes without running any action.
    /// </summary>
    public void NoClick()
    {
        Action action = Data.Get<Action>("noAction");
        if (action != null)
        {
            SoundManager.Instance.PlaySoundByName("window_close", string.Empty);
            action();
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        BoostData boostData;
        // TryGetValue leaves boostData null when the user has no peace treaty, so TimeText stays
        // unset until a later refresh finds the boost.
        CoreBase.Game.User.Boosts.TryGetValue(BoostType.PeaceTreaty, out boostData);


        InformationText = Data.Get<string>("text");
        InformationText2 = Language.Message.IfYouWillSpyOrAttackEffectOfPeaceTreatyWillEndYouSureYouWantToContinue;

        if (boostData != null)
            TimeText = Helper.SecondsToString(boostData.RemainingTime);

        TimeToEndText = Language.Message.TimeOfOperationOfPeaceTreaty;
        YesButtonText = Data.Get<string>("yesText");

        // Whether a noAction is present decides the layout. With one, the no button shows and the
        // yes button moves left to x = -125. Without one, the no button is hidden and the yes
        // button is centred at x = 0.
        Action noAction = Data.Get<Action>("noAction");
        if (noAction != null)
        {
            NoButtonVisible = true;
            NoButtonText = Data.Get<string>("noText");
            // If no "noText" is supplied, the no button falls back to the Language.Common.Bank
            // string.
            if (Data.Get<string>("noText") == null)
                NoButtonText = Language.Common.Bank;
            else
                NoButtonText = Data.Get<string>("noText");

            YesButtonPosition = new Vector3(-125, -5, 0);
        }
        else
        {
            NoButtonVisible = false;
            YesButtonPosition = new Vector3(0, -5, 0);
        }

        string iconPath = CoreBase.Game.Dictionary.BoostTypes[BoostType.PeaceTreaty].IconPath;
        SetImage(ImageProperty, iconPath, false);

        // The coroutine runs on PanelManager.Instance, not on this control, so only the
        // StopCoroutine in Clean ends it.
        _updateCoroutine = UpdateCoroutine();
        PanelManager.Instance.StartCoroutine(_updateCoroutine);
    }

    public override void Clean()
    {
        base.Clean();

        // Nulling the handle makes a second Clean call a no-op.
        if (_updateCoroutine != null)
            PanelManager.Instance.StopCoroutine(_updateCoroutine);
        _updateCoroutine = null;
    }


    private IEnumerator UpdateCoroutine()
    {
        // The first yield waits one frame before the first refresh. After that, UpdateData runs
        // every second until Clean stops the coroutine.
        yield return null;
        while (true)
        {
            UpdateData();
            yield return new WaitForSeconds(1);
        }
    }

    private void UpdateData()
    {
        BoostData boostData;
        // Once the boost is no longer in the user's boosts, the refresh returns early and the last
        // shown time stays on screen.
        if (!CoreBase.Game.User.Boosts.TryGetValue(BoostType.PeaceTreaty, out boostData)) return;

        Debug.Log(boostData.Time.ToString());
        TimeText = Helper.SecondsToString(boostData.RemainingTime);
    }

    /// <summary>
    /// Pops the panel without running yesAction or noAction; it is reached from the caption's close
    /// handler.
    /// </summary>
    public void DefaultClick()
    {
        PanelManager.Back();
    }
}
