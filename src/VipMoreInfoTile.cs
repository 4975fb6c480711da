/*
 * Expandable tile for one VIP level in the VIP purchase screen. CreateControls builds one child
 * tile per boost of that level from the game dictionary and adds 40 to a hidden extra height for
 * each. UpdateBlock compares the level with the user's VIP level and status to set the state flags
 * and texts. A click toggles the expanded state, which pushes visibility to every child tile,
 * recomputes TileHeight and notifies ClickShowHandler with the level id and new state, so a parent
 * can lay out tiles by their current heights.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class VipMoreInfoTile : DynamicControl
{
    /// <summary>
    /// A collapsed tile is 100 tall, and each boost row adds 40 when expanded, so a level with 3
    /// boosts expands to 220.
    /// </summary>
    private const int BASE_HEIGHT = 100;
    private const int TILE_HEIGHT = 40;

    /// <summary>
    /// Called from OnClick with this tile's level id and whether the tile is now expanded.
    /// </summary>
    public Parameter2Handler<int, bool> ClickShowHandler;

    /// <summary>
    /// VIP level shown by this tile; also the key into the dictionary's VipLevels.
    /// </summary>
    private readonly int _id;
    private List<VipCharacteristicItemTile> _tiles;
    /// <summary>
    /// Sum of the row heights, added to BASE_HEIGHT only while expanded.
    /// </summary>
    private int _additionalHeight;

    private readonly EZData.Property<string> _levelTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _notEnoughtPointsTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _isActivatedTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _timerTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _levelValueTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<bool> _isLessProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _isMoreProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _isActiveProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _isShowProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _clickEffectEnableProperty = new EZData.Property<bool>();

    #region Data properties

    public EZData.Property<string> LevelTextProperty { get { return _levelTextProperty; } }

    public string LevelText
    {
        get { return LevelTextProperty.GetValue(); }
        set { LevelTextProperty.SetValue(value); }
    }

    public EZData.Property<string> NotEnoughtPointsTextProperty { get { return _notEnoughtPointsTextProperty; } }

    public string NotEnoughtPointsText
    {
        get { return NotEnoughtPointsTextProperty.GetValue(); }
        set { NotEnoughtPointsTextProperty.SetValue(value); }
    }

    public EZData.Property<string> IsActivatedTextProperty { get { return _isActivatedTextProperty; } }

    public string IsActivatedText
    {
        get { return IsActivatedTextProperty.GetValue(); }
        set { IsActivatedTextProperty.SetValue(value); }
    }

    public EZData.Property<string> TimerTextProperty { get { return _timerTextProperty; } }

    public string TimerText
    {
        get { return TimerTextProperty.GetValue(); }
        set { TimerTextProperty.SetValue(value); }
    }

    public EZData.Property<string> LevelValueTextProperty { get { return _levelValueTextProperty; } }

    public string LevelValueText
    {
        get { return LevelValueTextProperty.GetValue(); }
        set { LevelValueTextProperty.SetValue(value); }
    }

    public EZData.Property<bool> IsLessProperty { get { return _isLessProperty; } }

    public bool IsLess
    {
        get { return IsLessProperty.GetValue(); }
        set { IsLessProperty.SetValue(value); }
    }

    public EZData.Property<bool> IsMoreProperty { get { return _isMoreProperty; } }

    public bool IsMore
    {
        get { return IsMoreProperty.GetValue(); }
        set { IsMoreProperty.SetValue(value); }
    }

    public EZData.Property<bool> IsActiveProperty { get { return _isActiveProperty; } }

    public bool IsActive
    {
        get { return IsActiveProperty.GetValue(); }
        set { IsActiveProperty.SetValue(value); }
    }

    public EZData.Property<bool> IsShowProperty { get { return _isShowProperty; } }

    public bool IsShow
    {
        get { return IsShowProperty.GetValue(); }
        set { IsShowProperty.SetValue(value); }
    }

    public EZData.Property<bool> ClickEffectEnableProperty { get { return _clickEffectEnableProperty; } }

    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    #endregion

    public int TileHeight { get; private set; }

    public VipMoreInfoTile(int id)
        : base("BuyVipAccount/MoreInfoTile")
    {
        _id = id;
    }

    /// <summary>
    /// The content root is looked up by name on the prefab instance at each access.
    /// </summary>
    public override Transform ContentTransform { get { return Instance.transform.Find("ItemsContainer"); } }

    protected override void CreateControls()
    {
        base.CreateControls();

        // The level number fills the format slot of the localized level caption.
        LevelText = string.Format(Language.Vip_Bonuses_Screen.Level, _id);
        UpdateBlock();
        _tiles = new List<VipCharacteristicItemTile>();
        var i = 0;

        foreach (var data in CoreBase.Game.Dictionary.VipLevels[_id].Boosts)
        {
            // Only the final boost's tile gets IsLast set to true.
            var isLast = (i == CoreBase.Game.Dictionary.VipLevels[_id].Boosts.Count - 1);
            VipCharacteristicItemTile tile;
            VipLevelBoostData boost = data.Value;

            tile = new VipCharacteristicItemTile("BuyVipAccount/CharacteristicItemTile", boost)
            {
                IsLast = isLast
            };

            AddChild(tile);
            _additionalHeight += TILE_HEIGHT;
            _tiles.Add(tile);
            ++i;
        }

        // The tile starts collapsed at the base height even though the rows have already been
        // counted into _additionalHeight.
        TileHeight = BASE_HEIGHT;
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();

        // While this level is the active one, the remaining VIP time is re-rendered every frame;
        // UpdateBlock only sets the bare active label.
        if (IsActive && CoreBase.Game.User != null)
        {
            SetIsActivatedText();
        }
    }

    protected virtual void SetIsActivatedText()
    {
        IsActivatedText = Language.Vip_Dialog.Active + " [b]" + Helper.SecondsToString(CoreBase.Game.User.VipStatusData.RemainingTime, " ") + "[-]";
    }

    public void ForceShow()
    {
        ShowAdditionalInfo(true);
    }

    public void ForceHide()
    {
        ShowAdditionalInfo(false);
    }

    /// <summary>
    /// Toggles expansion and plays the click sound before reporting, so the handler receives IsShow
    /// after the change.
    /// </summary>
    public void OnClick()
    {
        ShowAdditionalInfo(!IsShow);
        SoundManager.Instance.PlaySoundByName("click_base", string.Empty);

        if (ClickShowHandler != null)
            ClickShowHandler(_id, IsShow);
    }

    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    public void UpdateBlock()
    {
        // Three states: IsMore when this level is above the user's, IsLess when it is below or
        // equal but VIP is inactive, and IsActive when it is equal and active. For example, a user
        // at level 3 with VIP active sees level 5 as IsMore, level 2 as IsLess and level 3 as
        // IsActive.
        IsMore = CoreBase.Game.User.VipStatusData.Id < _id;
        IsLess = CoreBase.Game.User.VipStatusData.Id > _id || CoreBase.Game.User.VipStatusData.Id == _id && CoreBase.Game.User.VipStatus == VipStatusType.InActive;
        IsActive = CoreBase.Game.User.VipStatusData.Id == _id && CoreBase.Game.User.VipStatus == VipStatusType.Active;

        if (IsMore)
        {
            // The missing points are the level cost minus the held points, passed to the number
            // formatter; a cost of 5000 with 3200 held gives 1800.
            NotEnoughtPointsText = string.Format(Language.Vip_Bonuses_Screen.NotEnoughVipPoints, Helper.FormatNumberWithSeparator((double)(CoreBase.Game.Dictionary.VipLevels[_id].Points - CoreBase.Game.User.VipPoints), 0, ",", false));
        }

        if (IsActive)
        {
            IsActivatedText = Language.Vip_Dialog.Active;
        }

        LevelValueText = _id.ToString();
    }

    /// <summary>
    /// Child tiles are updated before the height is recomputed and Update is called, so the refresh
    /// sees the final visibility and height.
    /// </summary>
    private void ShowAdditionalInfo(bool isShow)
    {
        IsShow = isShow;

        foreach (VipCharacteristicItemTile tile in _tiles)
        {
            tile.UpdateTile(IsShow);
        }

        //After updating the tiles visibility, updating a real height value
        TileHeight = IsShow ? (BASE_HEIGHT + _additionalHeight) : BASE_HEIGHT;

        Update();
    }
}
