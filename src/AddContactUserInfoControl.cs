/*
 * The player being added to the contacts (PanelData "user"): avatar, name, power and coordinates.
 */
using EZData;

/// <summary>
/// Fills three string properties and the avatar of the layout at
/// EnemyPlayerPanel/Modal/UserInfoControl from the panel data's "user".
/// </summary>
public class AddContactUserInfoControl : ControlWithAvatar
{
    private readonly Property<string> _privateNameProperty = new Property<string>();
    private readonly Property<string> _privatePowerProperty = new Property<string>();
    private readonly Property<string> _privateCoordinatesProperty = new Property<string>();

    public AddContactUserInfoControl() : base("EnemyPlayerPanel/Modal/UserInfoControl")
    {
        IsFlexibleWidth = true;
    }

    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    public Property<string> PowerProperty { get { return _privatePowerProperty; } }
    public string Power { get { return PowerProperty.GetValue(); } set { PowerProperty.SetValue(value); } }

    public Property<string> CoordinatesProperty { get { return _privateCoordinatesProperty; } }
    public string Coordinates { get { return CoordinatesProperty.GetValue(); } set { CoordinatesProperty.SetValue(value); } }

    protected override void CreateControls()
    {
        base.CreateControls();

        var user = Data.Get<Data.UserData>("user");
        // Without a "user" entry, only the base controls are built, and name, power, coordinates
        // and avatar are never set.
        if (user == null)
            return;

        Name = DataHelper.GetUserName(user);
        // The localized power label, a colon, then PowerTotal passed to FormatNumberWithSeparator
        // with 0 as its second argument.
        Power = Language.Message.Power + ": " + Helper.FormatNumberWithSeparator(user.PowerTotal, 0);
        // A user with no Location leaves Coordinates unset instead of failing.
        if (user.Location != null)
            Coordinates = Language.Alliance_PlayerIn_ApplicationsForMembership_Screen.Coordinates + " " + Helper.CoordToUIString(user.Location.Point, true);
        // The avatar is set last, from user.Photo, through ControlWithAvatar.InitAvatar.
        InitAvatar(user.Photo);
    }
}
