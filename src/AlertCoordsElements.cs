/*
 * The alert's text and buttons when it asks about going to a place (PanelData "point"), with the
 * place's coordinates and kingdom shown under the text.
 */
using EZData;

public class AlertCoordsElements : AlertContentElements
{
    private readonly Property<string> _privateCoordinatesProperty = new Property<string>();

    public AlertCoordsElements() : base("AlertCoordsElements")
    {
    }

    public Property<string> CoordinatesProperty { get { return _privateCoordinatesProperty; } }
    public string Coordinates { get { return CoordinatesProperty.GetValue(); } set { CoordinatesProperty.SetValue(value); } }

    protected override void CreateControls()
    {
        base.CreateControls();

        var point = Data.Get<Point>("point");
        if (point != null)
            Coordinates = Helper.CoordToUIString(point, true);
    }
}
