/*
 * Status block of the VIP purchase screen: it shows whether VIP is active along with the remaining
 * time, lists the bonus rows of the user's current level, and opens the VIP item store on
 * activation. CreateControls sets fixed captions, calls UpdateBlock for the state texts and, when
 * the dictionary has the user's level, adds one child row per boost. FrameUpdate then rebuilds the
 * VIP caption each frame from the cached state word plus a fresh timer. UpdateBlock is public and
 * can be called again to refresh the state texts.
 */
using System.Collections.Generic;
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class VipStatusBlock : DynamicControl
{
    /// <summary>
    /// State word, active or inactive, cached by UpdateBlock; FrameUpdate rebuilds the caption from
    /// it.
    /// </summary>
    private string _vipCaptionText;
    private string _timerText;

    /// <summary>
    /// Row tiles created by CreateItems, also registered through AddChild.
    /// </summary>
    private readonly List<VipDetailCharacteristicItemTile> _items;

    private readonly Property<string> _captionTextProperty = new Property<string>();
    private readonly Property<string> _bonusCaptionTextProperty = new Property<string>();
    private readonly Property<string> _vipCaptionTextProperty = new Property<string>();
    private readonly Property<string> _vipStateTextProperty = new Property<string>();
    private readonly Property<string> _activationButtonLabelTextProperty = new Property<string>();
    private readonly Property<string> _timerTextProperty = new Property<string>();
    private readonly Property<bool> _isActiveProperty = new Property<bool>();
    private readonly Property<string> _prolongBtnCaptionProperty = new Property<string>();

    public VipStatusBlock() : base("BuyVipAccount/StatusBlock")
    {
        _items = new List<VipDetailCharacteristicItemTile>();
    }

    #region Data properties

    public Property<string> CaptionTextProperty { get { return _captionTextProperty; } }

    public string CaptionText
    {
        get { return CaptionTextProperty.GetValue(); }
        set { CaptionTextProperty.SetValue(value); }
    }

    public Property<string> BonusCaptionTextProperty { get { return _bonusCaptionTextProperty; } }

    public string BonusCaptionText
    {
        get { return BonusCaptionTextProperty.GetValue(); }
        set { BonusCaptionTextProperty.SetValue(value); }
    }

    public Property<string> VipCaptionTextProperty { get { return _vipCaptionTextProperty; } }

    public string VipCaptionText
    {
        get { return VipCaptionTextProperty.GetValue(); }
        set { VipCaptionTextProperty.SetValue(value); }
    }

    public Property<string> VipStateTextProperty { get { return _vipStateTextProperty; } }

    public string VipStateText
    {
        get { return VipStateTextProperty.GetValue(); }
        set { VipStateTextProperty.SetValue(value); }
    }

    public Property<string> ActivationButtonLabelTextProperty { get { return _activationButtonLabelTextProperty; } }

    public string ActivationButtonLabelText
    {
        get { return ActivationButtonLabelTextProperty.GetValue(); }
        set { ActivationButtonLabelTextProperty.SetValue(value); }
    }

    public Property<string> TimerTextProperty { get { return _timerTextProperty; } }

    public string TimerText
    {
        get { return TimerTextProperty.GetValue(); }
        set { TimerTextProperty.SetValue(value); }
    }

    public Property<bool> IsActiveProperty { get { return _isActiveProperty; } }

    public bool IsActive
    {
        get { return IsActiveProperty.GetValue(); }
        set { IsActiveProperty.SetValue(value); }
    }

    public Property<string> ProlongBtnCaptionProperty { get { return _prolongBtnCaptionProperty; } }

    public string ProlongBtnCaption
    {
        get { return ProlongBtnCaptionProperty.GetValue(); }
        set { ProlongBtnCaptionProperty.SetValue(value); }
    }

    #endregion

    /// <summary>
    /// The table root is looked up by name on the prefab instance at each access.
    /// </summary>
    public override Transform ContentTransform { get { return Instance.transform.Find("Table"); } }

    protected override void CreateControls()
    {
        base.CreateControls();

        CaptionText = Language.Vip_Dialog.Win_Name;
        UpdateBlock();
        ActivationButtonLabelText = Language.Common.Activate;
        ProlongBtnCaption = Language.Vip_Dialog.Prolongate;

        // Rows are built only if the dictionary holds the user's level, so an unknown level leaves
        // the table empty.
        if (CoreBase.Game.Dictionary.VipLevels.ContainsKey(CoreBase.Game.User.VipStatusData.Id))
            CreateItems(CoreBase.Game.Dictionary.VipLevels[CoreBase.Game.User.VipStatusData.Id].Boosts);
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();

        // The caption is reset to the bare state word first, so appending the timer on every frame
        // does not stack up text.
        VipCaptionText = _vipCaptionText;

        // While VIP is inactive, or while the game, user or VIP data is absent, the caption stays
        // the bare state word.
        if (!IsActive)
            return;

        if (CoreBase.Game == null)
            return;

        if (CoreBase.Game.User == null)
            return;

        if (CoreBase.Game.User.VipStatusData == null)
            return;

        _timerText = Helper.SecondsToString(CoreBase.Game.User.VipStatusData.RemainingTime, " ");
        VipCaptionText += " " + _timerText;
    }

    public void OnActivateClick()
    {
        // The store panel receives its item type, item group, caption and the user's current city
        // through PanelData keys.
        var pd = new PanelData();
        pd.Set("itemType", (ItemType)(41));
        pd.Set("itemGroup", (ItemGroup)(1));
        pd.Set("captionName", Language.Items_Store_Dialog.WindowName);
        pd.Set("cityId", CoreBase.Game.User.CurrentCityId);
        PanelManager.Instance.OpenPanel(typeof(VipItemsPanel), pd);
        SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
    }

    private void CreateItems(Dictionary<BoostType, VipLevelBoostData> boosts)
    {
        var i = 0;

        foreach (var data in boosts)
        {
            // Odd indexes get IsDark, so rows alternate with 0 light, 1 dark and 2 light; only the
            // final boost gets IsLast.
            var isDark = (i % 2.0 > 0);
            var isLast = (i == boosts.Count - 1);
            VipDetailCharacteristicItemTile tile;
            VipLevelBoostData boost = data.Value;

            tile = new VipDetailCharacteristicItemTile("BuyVipAccount/CharacteristicItem", boost)
            { 
                IsDark = isDark, 
                IsLast = isLast 
            };

            _items.Add(tile);
            AddChild(tile);
            ++i;
        }
    }

    public void UpdateBlock()
    {
        // Sets the state word, IsActive and the bonus caption, then writes the caption once with
        // the timer only when active; after that, FrameUpdate keeps the timer current.
        string text = (CoreBase.Game.User.VipStatus == VipStatusType.Active ? Language.Vip_Dialog.Active : Language.Vip_Dialog.Inactive);
        _vipCaptionText = text;
        IsActive = (CoreBase.Game.User.VipStatus == VipStatusType.Active);
        // The user's VIP level id fills the format slot of the bonuses caption.
        BonusCaptionText = string.Format(Language.Vip_Dialog.BonusesOfNLevel, CoreBase.Game.User.VipStatusData.Id);
        _timerText = Helper.SecondsToString(CoreBase.Game.User.VipStatusData.RemainingTime, " ");
        VipCaptionText = _vipCaptionText + (IsActive ? " " + _timerText : string.Empty);
    }
}
