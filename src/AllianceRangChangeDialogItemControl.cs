/*
 * One selectable role tile in the role change dialog. It shows a title taken from the Positions
 * table and an icon name derived from the role. On a click it toggles its own IsActive and reports
 * its role through OnClickEvent, so the owning list can decide which tile stays active.
 */
using EZData;
using Braredex.Vikings.Server.API;

public class AllianceRangChangeDialogItemControl : DynamicControl
{

    #region Делегаты

    public delegate void OnClick(AllianceMemberRoleType rang);

    #endregion

    #region Константы и переменные

    private AllianceMemberRoleType _rang;
    /// <summary>
    /// ClickTile invokes this without a null check, so the owner must assign it before the tile can
    /// be clicked.
    /// </summary>
    public OnClick OnClickEvent;

    #endregion

    #region Свойства

    #region IsActive

    private readonly Property<bool> _privateIsActiveProperty = new Property<bool>();
    public Property<bool> IsActiveProperty { get { return _privateIsActiveProperty; } }
    public bool IsActive { get { return IsActiveProperty.GetValue(); } set { IsActiveProperty.SetValue(value); } }

    #endregion

    #region Title

    private readonly Property<string> _privateTitleProperty = new Property<string>();
    public Property<string> TitleProperty { get { return _privateTitleProperty; } }
    public string Title { get { return TitleProperty.GetValue(); } set { TitleProperty.SetValue(value); } }

    #endregion

    #region RankIcon

    private readonly Property<string> _privateRankIconProperty = new Property<string>();
    public Property<string> RankIconProperty { get { return _privateRankIconProperty; } }
    public string RankIcon { get { return RankIconProperty.GetValue(); } set { RankIconProperty.SetValue(value); } }

    #endregion

    #endregion

    #region Конструкторы

    public AllianceRangChangeDialogItemControl(AllianceMemberRoleType rang, bool isActive)
        : base("AlliancePanel/AllianceRangChangeDialogItemControl")
    {
        _rang = rang;
        IsActive = isActive;
    }

    #endregion

    #region Публичные методы

    public void ClickTile()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        // The owner's handler may reset IsActive on every tile right after this. In
        // AllianceRoleChangeDialogContent the clicked tile always ends up active, whatever this
        // toggle produced.
        IsActive = !IsActive;
        OnClickEvent(_rang);
    }

    #endregion

    #region Переопределенные методы

    protected override void CreateControls()
    {
        base.CreateControls();

        // Positions is indexed by the role's integer value, so every role passed in must fall
        // within that table.
        Title = (string)Language.Alliance_PlayerIn_Dialog.Positions[(int)_rang];
        // The icon name counts down as the role value rises. A role with value 2 gives "4", and
        // one with value 5 gives "1".
        RankIcon = (6 - (int)_rang).ToString();
    }

    #endregion

    #region Свойства

    /// <summary>
    /// Read by the owning list to match tiles against the selected role.
    /// </summary>
    public AllianceMemberRoleType Rang
    {
        get { return _rang; }
    }

    #endregion
}
