/*
 * Tells the player how much hero energy is missing to attack a competition monster at a location
 * and how long it takes to restore. CreateControls reads "locationData" and "multiHit", fills the
 * static texts, computes the numbers once and subscribes to hero spell power changes; Clean
 * removes that subscription. FrameUpdate recomputes the numbers every frame, and once enough
 * energy exists the panel two levels up closes itself. The shop button leaves this panel before
 * opening the energy item list.
 */
using UnityEngine;
using EZData;
using Data;

internal class NotEnoughPowerBlock : DynamicControl
{
    CompetitionMonsterData _monsterData;
    /// <summary>
    /// When true, the energy cost per hit is doubled in UpdateTime.
    /// </summary>
    bool _multiHit;
    WorldLocationData _locationData;

    #region Binding props
    readonly Property<string> _privateErrorText1Property = new Property<string>(); public Property<string> ErrorText1Property { get { return _privateErrorText1Property; } } public string ErrorText1 { get { return ErrorText1Property.GetValue(); } set { ErrorText1Property.SetValue(value); } }
    readonly Property<string> _privateErrorText2Property = new Property<string>(); public Property<string> ErrorText2Property { get { return _privateErrorText2Property; } } public string ErrorText2 { get { return ErrorText2Property.GetValue(); } set { ErrorText2Property.SetValue(value); } }
    readonly Property<string> _privateEnergyCountProperty = new Property<string>(); public Property<string> EnergyCountProperty { get { return _privateEnergyCountProperty; } } public string EnergyCount { get { return EnergyCountProperty.GetValue(); } set { EnergyCountProperty.SetValue(value); } }
    readonly Property<string> _privateTimeTextProperty = new Property<string>(); public Property<string> TimeTextProperty { get { return _privateTimeTextProperty; } } public string TimeText { get { return TimeTextProperty.GetValue(); } set { TimeTextProperty.SetValue(value); } }
    readonly Property<string> _privateShopTextProperty = new Property<string>(); public Property<string> ShopTextProperty { get { return _privateShopTextProperty; } } public string ShopText { get { return ShopTextProperty.GetValue(); } set { ShopTextProperty.SetValue(value); } }
    readonly Property<string> _privateShopBtnTextProperty = new Property<string>(); public Property<string> ShopBtnTextProperty { get { return _privateShopBtnTextProperty; } } public string ShopBtnText { get { return ShopBtnTextProperty.GetValue(); } set { ShopBtnTextProperty.SetValue(value); } }
    readonly Property<string> _privateCloseUpBtnTextProperty = new Property<string>(); public Property<string> CloseUpBtnTextProperty { get { return _privateCloseUpBtnTextProperty; } } public string CloseUpBtnText { get { return CloseUpBtnTextProperty.GetValue(); } set { CloseUpBtnTextProperty.SetValue(value); } }
    #endregion

    public NotEnoughPowerBlock() : base("Monsters/NotEnoughEnergyControl") { }

    /// <summary>
    /// Back runs first so the energy item list opens in place of this dialog rather than above it.
    /// </summary>
    public void ShopClick()
    {
        PanelManager.Back();
        SoundManager.Instance.PlaySoundByName("click_base");
        PanelManager.ShowHeroSpellPowerItems();
    }

    public void CloseClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        PanelManager.Back();
    }

    /// <summary>
    /// Removes the handler added in CreateControls, so the hero manager stops calling into a
    /// cleaned-up control.
    /// </summary>
    public override void Clean()
    {
        CoreBase.Game.HeroManager.HeroSpellPowerChanged -= HeroSpellPowerChangedHandler;
        base.Clean();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _locationData = Data.Get<WorldLocationData>("locationData");
        _monsterData = CoreBase.Game.CompetitionsManager.GetMonsterInformation(_locationData.Data.MonsterId, _locationData.Data.MonsterTimeId);
        _multiHit = Data.Get<bool>("multiHit");

        ErrorText1 = Language.InvadersReport_Dialog.NeedMoreEnergyForAttack;
        ErrorText2 = Language.InvadersReport_Dialog.EnergyRestoreIn;
        // Filling the values right away means the texts are not empty before the first frame or
        // the first power change.
        HeroSpellPowerChangedHandler();
        CoreBase.Game.HeroManager.HeroSpellPowerChanged += HeroSpellPowerChangedHandler;
        ShopText = Language.InvadersReport_Dialog.BuyEnergyInStore;
        ShopBtnText = Language.Common.Store;
        CloseUpBtnText = Language.Common.Close;
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();

        UpdateTime();
    }

    #region Update state functions

    void UpdateTime()
    {
        // Missing energy is the cost minus the hero's current power. Example: 30 per hit with
        // multiHit gives 60; with 45.5 energy on hand needEnergy is 14.5, which is shown as 15
        // after rounding up.
        float needEnergy = DataHelper.GetHeroPowerPerHit(_locationData) * (_multiHit ? 2 : 1) - CoreBase.Game.User.CurrentCity.Hero.SpellPowerFloat;

        EnergyCount = Helper.FormatNumberWithSeparator(System.Math.Ceiling(needEnergy), 0, ",", false);

        // Restore time is computed from the missing amount, so it shrinks as energy regenerates.
        TimeText = Helper.SecondsToString(CoreBase.Game.User.CurrentCity.Hero.GetRestoreTimeFromCurrEnergy(needEnergy), " ");

        // Once no energy is missing, the grandparent panel is closed. If that parent is not a
        // DynamicPanel, the cast yields null and Close receives null.
        if (needEnergy <= 0 && Parent != null && Parent.Parent != null) PanelManager.Close(Parent.Parent as DynamicPanel);
    }

    #endregion

    #region Hero events

    private void HeroSpellPowerChangedHandler()
    {
        // Update timer
        UpdateTime();
    }

    #endregion
}
