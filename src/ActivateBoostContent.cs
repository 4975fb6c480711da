/*
 * Content of the confirmation shown when a boost of the same category is already active. It shows
 * fixed question texts plus the active boost's icon, remaining time and elapsed share, refreshed
 * once a second by a coroutine run on PanelManager. CreateControls reads the category from panel
 * data under "boostType", and Clean stops the coroutine. Yes closes the dialog and then raises
 * YesClicked; No only closes it and plays the cancel sound.
 */
using System.Collections;
using Data;
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

internal class ActivateBoostContent : DynamicControl
{
    #region Fields

    /// <summary>
    /// Category read from panel data; UpdateData looks up the player's active boost by it.
    /// </summary>
    private BoostType _type;

    /// <summary>
    /// Kept so Clean can stop the same coroutine instance that CreateControls started.
    /// </summary>
    private IEnumerator _updateCoroutine;

    #endregion

    public event System.Action YesClicked;

    private readonly EZData.Property<string> _privateTextProperty =
        new EZData.Property<string>();

    private readonly EZData.Property<string> _privateQuestionTextProperty =
        new EZData.Property<string>();

    private readonly EZData.Property<string> _privateYesButtonTextProperty =
        new EZData.Property<string>();

    private readonly EZData.Property<string> _privateNoButtonTextProperty =
        new EZData.Property<string>();

    private readonly EZData.Property<string> _privateRemainingTimeProperty =
        new EZData.Property<string>();

    private readonly EZData.Property<double> _privateTimeSecondsProperty =
        new EZData.Property<double>();

    private readonly EZData.Property<float> _privateProgressProperty =
        new EZData.Property<float>();

    private readonly EZData.Property<Texture2D> _privateIconTextureProperty =
        new EZData.Property<Texture2D>();

    public ActivateBoostContent()
        : base("ActivateBoostContent")
    {
        Text = Language.Boosts.YouHaveActiveBoostOfThisCategory;
        QuestionText = Language.Boosts.YouSureYouWantToActivateNewBoost;
        YesButtonText = Language.Common.Yes;
        NoButtonText = Language.Common.Noo;
    }

    public EZData.Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    public EZData.Property<string> QuestionTextProperty
    {
        get { return _privateQuestionTextProperty; }
    }

    public string QuestionText
    {
        get { return QuestionTextProperty.GetValue(); }
        set { QuestionTextProperty.SetValue(value); }
    }

    public EZData.Property<string> YesButtonTextProperty
    {
        get { return _privateYesButtonTextProperty; }
    }

    public string YesButtonText
    {
        get { return YesButtonTextProperty.GetValue(); }
        set { YesButtonTextProperty.SetValue(value); }
    }

    public EZData.Property<string> NoButtonTextProperty
    {
        get { return _privateNoButtonTextProperty; }
    }

    public string NoButtonText
    {
        get { return NoButtonTextProperty.GetValue(); }
        set { NoButtonTextProperty.SetValue(value); }
    }

    public EZData.Property<string> RemainingTimeProperty
    {
        get { return _privateRemainingTimeProperty; }
    }

    public string RemainingTime
    {
        get { return RemainingTimeProperty.GetValue(); }
        set { RemainingTimeProperty.SetValue(value); }
    }

    public EZData.Property<double> TimeSecondsProperty
    {
        get { return _privateTimeSecondsProperty; }
    }

    public double TimeSeconds
    {
        get { return TimeSecondsProperty.GetValue(); }
        // Writing the seconds also formats RemainingTime, so both bound values stay in step only
        // when written through this setter.
        set
        {
            RemainingTime = Helper.SecondsToString(value);
            TimeSecondsProperty.SetValue(value);
        }
    }

    public EZData.Property<float> ProgressProperty
    {
        get { return _privateProgressProperty; }
    }

    public float Progress
    {
        get { return ProgressProperty.GetValue(); }
        set { ProgressProperty.SetValue(value); }
    }

    public EZData.Property<Texture2D> IconTextureProperty
    {
        get { return _privateIconTextureProperty; }
    }

    public Texture2D IconTexture
    {
        get { return IconTextureProperty.GetValue(); }
        set { IconTextureProperty.SetValue(value); }
    }

    protected virtual void OnYesClicked()
    {
        // Copying the event to a local before the check means a handler removed in between cannot
        // lead to a null call.
        var handler = YesClicked;
        if (handler != null)
            handler();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _type = Data.Get<BoostType>("boostType");
        _updateCoroutine = UpdateCoroutine();
        // The coroutine runs on PanelManager rather than on this control, so it keeps running
        // until Clean stops it.
        PanelManager.Instance.StartCoroutine(_updateCoroutine);
    }

    public override void Clean()
    {
        base.Clean();

        PanelManager.Instance.StopCoroutine(_updateCoroutine);
        _updateCoroutine = null;
    }

    /// <summary>
    /// Calls UpdateData at once, then after every one-second wait, with no end of its own.
    /// </summary>
    private IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            UpdateData();
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// When the player has no active boost of this type, nothing changes and the last values stay
    /// on screen. Progress is one minus RemainingTime divided by TotalTime, or 0 when TotalTime is
    /// 0. The icon comes from the boost's item when the item dictionary has it, and otherwise from
    /// the boost type's icon path.
    /// </summary>
    public void UpdateData()
    {
        BoostData boost;
        if (!CoreBase.Game.User.Boosts.TryGetValue(_type, out boost))
            return;

        TimeSeconds = boost.RemainingTime;
        Progress = boost.TotalTime != 0 ? 1 - boost.RemainingTime / boost.TotalTime : 0;

        Item item;
        if (CoreBase.Game.Dictionary.Items.TryGetValue(boost.BoostItemId, out item))
        {
            SetImage(IconTextureProperty, item.IconURL);
            return;
        }

        string spritePath = CoreBase.Game.Dictionary.BoostTypes[_type].IconPath;
        SetImage(IconTextureProperty, spritePath);
    }

    public void YesClick()
    {
        // Goes back first, so the YesClicked handlers run after the dialog has been closed.
        PanelManager.Back();
        OnYesClicked();
    }

    public void NoClick()
    {
        PanelManager.Back();
        SoundManager.Instance.PlaySoundByName("action_canceled");
    }
}
