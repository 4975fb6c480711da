/// <summary>
/// Bindable caption block loaded from the march-detail NoArmy layout; it uses flexible width and
/// exposes Caption both as a plain string and through the EZData property that backs it.
/// </summary>
public class MarchDetailsNoArmy : DynamicControl
{
    private EZData.Property<string> _privateCaptionProperty = new EZData.Property<string>();
    public EZData.Property<string> CaptionProperty
    {
        get
        {
            return _privateCaptionProperty;
        }
    }
    public string Caption
    {
        get
        {
            return CaptionProperty.GetValue();
        }
        set
        {
            CaptionProperty.SetValue(value);
        }
    }

    public MarchDetailsNoArmy(bool showGoToBuilding)
        : base("BuildingsPanel/CommandCenter/MarchDetail/NoArmy")
    {
        IsFlexibleWidth = true;
    }
}
