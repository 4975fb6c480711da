/*
 * Builds the summary block of the market's resource-help panel for one alliance member. It fills
 * bindable text, flag, texture and avatar properties for the view, computes the support march time
 * to that member, and shows a competition time-bonus badge with a tap hint. CreateControls does
 * the setup in a fixed order: it creates _hint first, then calls UpdateCompetitionBonus, which
 * registers or unregisters that hint on the badge. The owning panel writes Selected, Tax and Total
 * as sliders move, and listens to OnSendClick. Subclasses supply the badge icon path and fill the
 * maximum title; Clean releases the hint and the competitions subscription.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

// ReSharper disable ConvertToAutoProperty
public abstract class SendResourceBlock : DynamicControl
{
    /// <summary>
    /// Member who receives the resources; its User supplies the shown name, the avatar url, and the
    /// map point and location type used for both march time calculations.
    /// </summary>
    private AllianceMemberData _allianceMemberData;
    /// <summary>
    /// Created in CreateControls and released in Clean; TimeBonusClick and UpdateCompetitionBonus
    /// both dereference it, so they depend on CreateControls having run.
    /// </summary>
    private HintControl _hint;
    /// <summary>
    /// Computed with the final CalculateMarchTime flag set to true; it is the only time written to
    /// TimeText.
    /// </summary>
    private int _time;
    /// <summary>
    /// Same calculation with the final flag false, used only in the bonus hint text next to the
    /// bonus percentage.
    /// </summary>
    private int _timeWithoutCompetitionBonuse;
    /// <summary>
    /// Raised by OnSendClickHandler; SendResourcesPanel subscribes to collect the selection and
    /// send it.
    /// </summary>
    public event EmptyHandler OnSendClick;

    #region Property TitleText
    /// <summary>
    /// Each region pairs a readonly Property&lt;T&gt; field, exposed for binding, with a plain
    /// accessor that reads and writes through it. Most code sets the plain accessor; AddAvatar
    /// instead hands AvatarProperty itself to the avatar loader so the loader writes into it.
    /// </summary>
    private readonly Property<string> _privateTitleTextProperty = new Property<string>();

    public Property<string> TitleTextProperty { get { return _privateTitleTextProperty; }}

    public string TitleText
    {
        get { return TitleTextProperty.GetValue(); }
        set { TitleTextProperty.SetValue(value); }
    }
    #endregion

    #region Property Description
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();

    public Property<string> DescriptionProperty { get { return _privateDescriptionProperty; }}

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }
    #endregion

    #region Property PlayerName
    private readonly Property<string> _privatePlayerNameProperty = new Property<string>();

    public Property<string> PlayerNameProperty { get { return _privatePlayerNameProperty; }}

    public string PlayerName
    {
        get { return PlayerNameProperty.GetValue(); }
        set { PlayerNameProperty.SetValue(value); }
    }
    #endregion

    #region Property TimeTitle
    private readonly Property<string> _privateTimeTitleProperty = new Property<string>();

    public Property<string> TimeTitleProperty { get { return _privateTimeTitleProperty; }}

    public string TimeTitle
    {
        get { return TimeTitleProperty.GetValue(); }
        set { TimeTitleProperty.SetValue(value); }
    }
    #endregion

    #region Property TimeText
    private readonly Property<string> _privateTimeTextProperty = new Property<string>();

    public Property<string> TimeTextProperty { get { return _privateTimeTextProperty; }}

    public string TimeText
    {
        get { return TimeTextProperty.GetValue(); }
        set { TimeTextProperty.SetValue(value); }
    }
    #endregion

    #region Property BottomTitle1
    private readonly Property<string> _privateBottomTitle1Property = new Property<string>();

    public Property<string> BottomTitle1Property { get { return _privateBottomTitle1Property; }}

    public string BottomTitle1
    {
        get { return BottomTitle1Property.GetValue(); }
        set { BottomTitle1Property.SetValue(value); }
    }
    #endregion

    #region Property BottomTitle2
    private readonly Property<string> _privateBottomTitle2Property = new Property<string>();

    public Property<string> BottomTitle2Property { get { return _privateBottomTitle2Property; }}

    public string BottomTitle2
    {
        get { return BottomTitle2Property.GetValue(); }
        set { BottomTitle2Property.SetValue(value); }
    }
    #endregion

    #region Property BottomTitle3
    private readonly Property<string> _privateBottomTitle3Property = new Property<string>();

    public Property<string> BottomTitle3Property { get { return _privateBottomTitle3Property; }}

    public string BottomTitle3
    {
        get { return BottomTitle3Property.GetValue(); }
        set { BottomTitle3Property.SetValue(value); }
    }
    #endregion

    #region Property Selected
    private readonly Property<string> _privateSelectedProperty = new Property<string>();

    public Property<string> SelectedProperty { get { return _privateSelectedProperty; }}

    public string Selected
    {
        get { return SelectedProperty.GetValue(); }
        set { SelectedProperty.SetValue(value); }
    }
    #endregion

    #region Property Tax
    private readonly Property<string> _privateTaxProperty = new Property<string>();

    public Property<string> TaxProperty { get { return _privateTaxProperty; }}

    public string Tax
    {
        get { return TaxProperty.GetValue(); }
        set { TaxProperty.SetValue(value); }
    }
    #endregion

    #region Property Total
    private readonly Property<string> _privateTotalProperty = new Property<string>();

    public Property<string> TotalProperty { get { return _privateTotalProperty; }}

    public string Total
    {
        get { return TotalProperty.GetValue(); }
        set { TotalProperty.SetValue(value); }
    }
    #endregion

    #region Property ButtonLabel
    private readonly Property<string> _privateButtonLabelProperty = new Property<string>();

    public Property<string> ButtonLabelProperty { get { return _privateButtonLabelProperty; }}

    public string ButtonLabel
    {
        get { return ButtonLabelProperty.GetValue(); }
        set { ButtonLabelProperty.SetValue(value); }
    }
    #endregion

    #region Property Hint
    private readonly Property<string> _privateHintProperty = new Property<string>();

    public Property<string> HintProperty { get { return _privateHintProperty; }}

    public string Hint
    {
        get { return HintProperty.GetValue(); }
        set { HintProperty.SetValue(value); }
    }
    #endregion

    #region Property HintVisible
    private readonly Property<bool> _privateHintVisibleProperty = new Property<bool>();

    public Property<bool> HintVisibleProperty { get { return _privateHintVisibleProperty; }}

    public bool HintVisible
    {
        get { return HintVisibleProperty.GetValue(); }
        set { HintVisibleProperty.SetValue(value); }
    }
    #endregion

    #region Property MaximumTitle
    private readonly Property<string> _privateMaximumTitleProperty = new Property<string>();

    public Property<string> MaximumTitleProperty { get { return _privateMaximumTitleProperty; }}

    public string MaximumTitle
    {
        get { return MaximumTitleProperty.GetValue(); }
        set { MaximumTitleProperty.SetValue(value); }
    }
    #endregion

    #region Property Maximum
    private readonly Property<string> _privateMaximumProperty = new Property<string>();

    public Property<string> MaximumProperty { get { return _privateMaximumProperty; }}

    public string Maximum
    {
        get { return MaximumProperty.GetValue(); }
        set { MaximumProperty.SetValue(value); }
    }
    #endregion

    #region Property Avatar
    private readonly Property<Texture2D> _privateAvatarProperty = new Property<Texture2D>();

    public Property<Texture2D> AvatarProperty { get { return _privateAvatarProperty; }}

    public Texture2D Avatar
    {
        get { return AvatarProperty.GetValue(); }
        set { AvatarProperty.SetValue(value); }
    }
    #endregion

    #region Property CompetitionBonus
    /// <summary>
    /// Shows the bonus badge; set only in UpdateCompetitionBonus.
    /// </summary>
    private readonly Property<bool> _privateCompetitionBonusProperty = new Property<bool>();

    public Property<bool> CompetitionBonusProperty { get { return _privateCompetitionBonusProperty; }}

    public bool CompetitionBonus
    {
        get { return CompetitionBonusProperty.GetValue(); }
        set { CompetitionBonusProperty.SetValue(value); }
    }
    #endregion

    #region Property CompetitionBonusValue
    private readonly Property<string> _privateCompetitionBonusValueProperty = new Property<string>();

    public Property<string> CompetitionBonusValueProperty { get { return _privateCompetitionBonusValueProperty; }}

    public string CompetitionBonusValue
    {
        get { return CompetitionBonusValueProperty.GetValue(); }
        set { CompetitionBonusValueProperty.SetValue(value); }
    }
    #endregion


    /// <summary>
    /// Only stores the member; no properties are filled until CreateControls runs.
    /// </summary>
    public SendResourceBlock(AllianceMemberData allianceMember) : base("BuildingsPanel/Market/SendResourceBlock")
    {
        _allianceMemberData = allianceMember;
    }

    public override void Clean()
    {
        base.Clean();

        _hint.Clean();
        _hint = null;

        // Pairs with the subscription at the end of CreateControls; without it the competitions
        // manager would keep a reference to this block and keep running UpdateCompetitionBonus on
        // it after removal.
        CoreBase.Game.CompetitionsManager.Changed -= CompetitionsChangedHandler;
    }

    protected override void CreateControls()
    {
        TitleText = Language.Market_Dialog.HelpClanParticipants;
        Description = Language.Market_Dialog.YouSendResourcesToPlayer;
        PlayerName = DataHelper.GetUserName(_allianceMemberData.User);
        TimeTitle = Language.Market_Dialog.MarchTime;
        BottomTitle1 = Language.Market_Dialog.TotalSelected;
        // The market fee-reduction bonus sum is put into the tax label as it is.
        // SendResourcesPanel divides the same sum by 100 for its tax rate, so a sum of 30 appears
        // here as 30 and taxes 30% of the selection there.
        BottomTitle2 = string.Format(Language.Market_Dialog.Tax30, DataHelper.GetBuildingBonusSum(DictionaryInfo.BuildingType.Market, DictionaryInfo.BuildingBonusType.DecreaseOfMarketFee, CoreBase.Game.User.CurrentCity.Id).ToString());
        BottomTitle3 = Language.Market_Dialog.ToSend;
        ButtonLabel = Language.Common.Send;
        Hint = Language.Market_Dialog.ImproveMarketToSendMoreResources;

        var market = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.Market, CoreBase.Game.User.CurrentCity.Id);
        // The improve-market hint shows when the current city has no market or its market level is
        // below 21.
        HintVisible = (market == null || market.Level < 21);

        // Both march times use the support march speed from the common constants and differ only
        // in the last argument.
        var speed = CoreBase.Game.Dictionary.Commons[CommonConstants.SupportMarchSpeed].Value;
        _time = DataHelper.CalculateMarchTime(CoreBase.Game.User.CurrentCityId, _allianceMemberData.User.Location.Point, speed, MarchType.Support, CoreBase.Game.User.CurrentCity.Hero, _allianceMemberData.User.Location.Type, false, false, true);
        _timeWithoutCompetitionBonuse = DataHelper.CalculateMarchTime(CoreBase.Game.User.CurrentCityId, _allianceMemberData.User.Location.Point, speed, MarchType.Support, CoreBase.Game.User.CurrentCity.Hero, _allianceMemberData.User.Location.Type, false, false, false);

        // Same market help bonus that caps each slider and the panel total, truncated to int
        // before formatting; SetMaximumTile runs after it, so subclasses see Maximum already
        // filled.
        Maximum = Helper.ConvertIntNumberToString((int)DataHelper.GetBuildingBonusSum(DictionaryInfo.BuildingType.Market, DictionaryInfo.BuildingBonusType.MaxSizeOfResourcesHelp, CoreBase.Game.User.CurrentCity.Id));
        SetMaximumTile();

        // Set once here; later competition changes refresh only the badge and hint, not this text.
        TimeText = Helper.SecondsToString(_time, " ");

        // Start at zero; the panel overwrites these on each slider change.
        Selected = "0";
        Tax = "0";
        Total = "0";

        AddAvatar(_allianceMemberData.User.Photo);

        // Must exist before UpdateCompetitionBonus below, which registers or unregisters it.
        _hint = new HintControl(Parent.Instance, 50);

        // Apply the current bonus once, then follow changes; Clean removes this handler.
        UpdateCompetitionBonus();
        CoreBase.Game.CompetitionsManager.Changed += CompetitionsChangedHandler;
    }

    #region EventHandlers

    /// <summary>
    /// Raises OnSendClick when it has subscribers, then plays the send sound whether or not anyone
    /// was listening.
    /// </summary>
    public void OnSendClickHandler()
    {
        if (OnSendClick != null)
        {
            OnSendClick();
        }
        SoundManager.Instance.PlaySoundByName("send_resources");
    }

    #endregion

    protected abstract void SetMaximumTile();
    protected abstract string GetIconPath();

    protected void AddAvatar(string url)
    {
        Helper.LoadUserAvatar(url, AvatarProperty);
    }

    /// <summary>
    /// Callback passed to the hint's RegisterTarget. It fills the hint with the march time from the
    /// calculation with the final flag false, followed by the current bonus percent, each wrapped
    /// in colour markup. A bonus of 25 gives text ending in " - 25%".
    /// </summary>
    public void TimeBonusClick()
    {
        var bonusPercent = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.ResetTimeForSendingResources);

        var model = new PanelData();
        model.Set("text", "[FFE49C]" + Helper.SecondsToString(_timeWithoutCompetitionBonuse, " ") + "[-][FEDF03] - " + bonusPercent + "%[-]");
        _hint.SetData(model);
    }

    /// <summary>
    /// Recomputes the badge state and the hint registration from the competitions manager; it runs
    /// from CreateControls and again on each Changed event.
    /// </summary>
    private void UpdateCompetitionBonus()
    {
        var bonusPercent = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.ResetTimeForSendingResources);
        // The badge shows only once the forced tutorial has finished and the bonus is above zero.
        CompetitionBonus = TutorialManager.Instance.ForceTutorialFinished && bonusPercent > 0;
        // The value text is refreshed even when the badge is hidden; the number is formatted as a
        // percent and prefixed with a minus, so 25 becomes a negative-looking label.
        CompetitionBonusValue = string.Format("-{0}", Helper.FormatPercent(bonusPercent.ToString()));

        // Both paths must exist under the prefab instance, because .gameObject is read straight
        // from the Find results; the icon path comes from the subclass.
        var time = Instance.transform.Find("upperBlock/time").gameObject;
        var icon = Instance.transform.Find(GetIconPath()).gameObject;
        if (CompetitionBonus)
        {
            // Registers the bonus icon together with the time object, with TimeBonusClick filling
            // the text when the target is used.
            _hint.RegisterTarget(icon, time, this, TimeBonusClick);
        }
        else
        {
            _hint.UnregisterTarget(1);
        }
    }

    private void CompetitionsChangedHandler()
    {
        UpdateCompetitionBonus();
    }
}
