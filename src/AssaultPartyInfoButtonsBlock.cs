/*
 * Prefab control with speed-up and withdraw buttons that forwards each press as a parameterless
 * event, SpeedupClicked or RemoveClicked, to the control that owns the block. CreateControls sets
 * the two captions from the common localization strings. The block holds no assault logic itself,
 * so what a press does depends entirely on the subscribers.
 */
using Data;
using static Language;
using UnityEngine;

public class AssaultPartyInfoButtonsBlock : DynamicControl {

    #region Constructors

    public AssaultPartyInfoButtonsBlock () : base("Assault/AssaultMemberInfoButtonsBlock") {
    }

    #endregion

    #region Fields

    /// <summary>
    /// Raised by CancelClick and SpeedUpClick. With no subscribers, a press has no effect.
    /// </summary>
    public event EmptyHandler RemoveClicked;
    public event EmptyHandler SpeedupClicked;
    UnitData _unitData;
    #endregion

    #region Properties
    public EZData.Property<string> SpeedUpCaptionProperty { get { return _privateSpeedUpCaptionProperty; } }
    private readonly EZData.Property<string> _privateSpeedUpCaptionProperty = new EZData.Property<string>();

    public string SpeedUpCaption { get { return SpeedUpCaptionProperty.GetValue(); } set { SpeedUpCaptionProperty.SetValue(value); } }

    public EZData.Property<string> CancelCaptionProperty { get { return _privateCancelCaptionProperty; } }
    private readonly EZData.Property<string> _privateCancelCaptionProperty = new EZData.Property<string>();

    public string CancelCaption { get { return CancelCaptionProperty.GetValue(); } set { CancelCaptionProperty.SetValue(value); } }

    public EZData.Property<bool> CenterCancelButtonVisibleProperty { get { return _privateCenterCancelButtonVisibleProperty; } }
    private readonly EZData.Property<bool> _privateCenterCancelButtonVisibleProperty = new EZData.Property<bool>();

    public bool CenterCancelButtonVisible { get { return CenterCancelButtonVisibleProperty.GetValue(); } set { CenterCancelButtonVisibleProperty.SetValue(value); } }

    #endregion

    #region Methods
    /// <summary>
    /// The null check avoids invoking the event when no handler is attached.
    /// </summary>
    public void SpeedUpClick () {
        if (SpeedupClicked != null) {
            SpeedupClicked();
        }
    }

    public void CancelClick () {
        if (RemoveClicked != null) {
            RemoveClicked();
        }
    }

    /// <summary>
    /// Captions are set after the base controls are created, using the shared Withdraw and SpeedUp
    /// texts.
    /// </summary>
    protected override void CreateControls () {
        base.CreateControls();
        CancelCaption = Common.Withdraw;
        SpeedUpCaption = Common.SpeedUp;
    }
    #endregion
}
