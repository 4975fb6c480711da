/// <summary>
/// The line of a wonder's dialog under its status that tells who holds the wonder: nobody, a clansman
/// of the player, or another player (with the holder's clan tag and name when there is one).
/// </summary>
public class WonderCaptureStatusControl : DialogControl
{
    private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();

    public WonderCaptureStatusControl() : base("World/Wonder/WonderCaptureStatusBlock")
    {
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

    protected override void UpdateControls()
    {
        base.UpdateControls();

        var location = Data.WorldLocation;
        var holder = location.Data != null ? location.Data.User : null;
        if (holder == null || holder.Id == 0)
        {
            Text = Language.Locations_Dialog.LocationNotCaptured;
            return;
        }
        if (DataHelper.IsAllianceMember(location))
        {
            Text = Language.Locations_Dialog.LocationCapturedByYourClansman;
            return;
        }
        Text = Language.Locations_Dialog.LocationCapturedByAnotherPlayer
               + (holder.Alliance != null ? string.Format(" [{0}] {1}", holder.Alliance.Tag, holder.Name) : " " + holder.Name);
    }
}
