/*
 * One row in an embassy reinforcement list. It shows the sending player's avatar and name, a unit
 * count and total power for a single ReinforceData. It raises Clicked with that data when tapped.
 * CreateControls fills the labels, starts the avatar load and subscribes to
 * MarchManager.DefenceChanged. That event keeps the numbers current, or cleans the row up once its
 * reinforcement is removed. PressStart and PressEnd toggle a bound click-effect flag between press
 * and release.
 */
using System.Collections.Generic;
using Data;
using EZData;
using UnityEngine;

public class EmbassyClassListItem : DynamicControl
{
    /// <summary>
    /// The reinforcement this row represents. It is passed unchanged to Clicked listeners and
    /// matched by Key against DefenceChanged lists.
    /// </summary>
    private readonly ReinforceData _data;
    /// <summary>
    /// Chosen at construction. It switches the units label to the total troops headcount text and
    /// is copied into IsWonderDefenderList for bindings.
    /// </summary>
    private bool _isWonder;

    private readonly Property<string> _privateNameTextProperty = new Property<string>();
    private readonly Property<string> _privateNameValueProperty = new Property<string>();
    private readonly Property<Texture2D> _privateAvatarProperty = new Property<Texture2D>();
    private readonly Property<string> _privateUnitsTextProperty = new Property<string>();
    private readonly Property<string> _privateUnitsValueProperty = new Property<string>();
    private readonly Property<string> _privateMightTextProperty = new Property<string>();
    private readonly Property<string> _privateMightValueProperty = new Property<string>();
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    private readonly Property<bool> _privateIsWonderDefenderListProperty = new Property<bool>();

    public Property<string> NameTextProperty
    {
        get { return _privateNameTextProperty; }
    }

    public string NameText
    {
        get { return NameTextProperty.GetValue(); }
        set { NameTextProperty.SetValue(value); }
    }

    public Property<string> NameValueProperty
    {
        get { return _privateNameValueProperty; }
    }

    public string NameValue
    {
        get { return NameValueProperty.GetValue(); }
        set { NameValueProperty.SetValue(value); }
    }

    public Property<Texture2D> AvatarProperty
    {
        get { return _privateAvatarProperty; }
    }

    public Texture2D Avatar
    {
        get { return AvatarProperty.GetValue(); }
        set { AvatarProperty.SetValue(value); }
    }

    public Property<string> UnitsTextProperty
    {
        get { return _privateUnitsTextProperty; }
    }

    public string UnitsText
    {
        get { return UnitsTextProperty.GetValue(); }
        set { UnitsTextProperty.SetValue(value); }
    }

    public Property<string> UnitsValueProperty
    {
        get { return _privateUnitsValueProperty; }
    }

    public string UnitsValue
    {
        get { return UnitsValueProperty.GetValue(); }
        set { UnitsValueProperty.SetValue(value); }
    }

    public Property<string> MightTextProperty
    {
        get { return _privateMightTextProperty; }
    }

    public string MightText
    {
        get { return MightTextProperty.GetValue(); }
        set { MightTextProperty.SetValue(value); }
    }

    public Property<string> MightValueProperty
    {
        get { return _privateMightValueProperty; }
    }

    public string MightValue
    {
        get { return MightValueProperty.GetValue(); }
        set { MightValueProperty.SetValue(value); }
    }

    public Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }

    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    public Property<bool> IsWonderDefenderListProperty
    {
        get { return _privateIsWonderDefenderListProperty; }
    }

    public bool IsWonderDefenderList
    {
        get { return IsWonderDefenderListProperty.GetValue(); }
        set { IsWonderDefenderListProperty.SetValue(value); }
    }

    public bool IsWonder
    {
        get { return _isWonder; }
    }

    #region ctor

    public EmbassyClassListItem(ReinforceData defence, bool isWonder = false) : base("BuildingsPanel/Embassy/EmbassyListItem")
    {
        _data = defence;
        _isWonder = isWonder;
    }

    #endregion

    #region controls

    public event ParameterHandler<ReinforceData> Clicked;

    public void Click()
    {
        // Raises Clicked only when someone has subscribed.
        if (Clicked != null)
            Clicked(_data);
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        IsWonderDefenderList = _isWonder;
        NameText = Language.Embassy_Dialog.Player;
        UnitsText = _isWonder ? Language.PlaceOfPower_Title_Dialog.TotalTroopsHeadcount : Language.Embassy_Dialog.Warriors;
        MightText = Language.Embassy_Dialog.Power;
        // The avatar is loaded from the user's photo into AvatarProperty through
        // Helper.LoadUserAvatar rather than assigned here.
        Helper.LoadUserAvatar(_data.User.Photo, AvatarProperty);
        UpdateValues();
        // Paired with the removal in Clean. A new delegate built from the same instance method
        // compares equal, so the later -= removes this subscription.
        CoreBase.Game.MarchManager.DefenceChanged += new Parameter3Handler<UpdateTypes, int, List<string>>(DefenceChangedHandler);
    }

    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    public override void Clean()
    {
        base.Clean();
        // Unsubscribes after base.Clean, so a removed row no longer reacts to defence updates.
        CoreBase.Game.MarchManager.DefenceChanged -= new Parameter3Handler<UpdateTypes, int, List<string>>(DefenceChangedHandler);
    }

    #endregion

    #region private methods

    private void DefenceChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        // The event is ignored for other cities and when the row has no panel data to compare
        // against.
        if (Data == null || cityId != Data.CityId)
            return;
        // Only changes whose key list includes this row's reinforcement matter.
        if (!list.Contains(_data.Key))
            return;
        if (type == UpdateTypes.Update)
            UpdateValues();
        // A removal cleans the row, which also unsubscribes it from further events.
        if (type == UpdateTypes.Remove)
            Clean();
    }

    private void UpdateValues()
    {
        NameValue = DataHelper.GetUserName(_data.User);
        // Counts are formatted with "," separators and no decimals, e.g. 12345 becomes "12,345".
        UnitsValue = Helper.FormatNumberWithSeparator(_data.SurvivedUnitCount, 0, ",", false);
        MightValue = Helper.FormatNumberWithSeparator(_data.User.PowerTotal, 0, ",", false);
    }

    #endregion
}
