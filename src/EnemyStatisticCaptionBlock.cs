/*
 * Caption row loaded from its prefab path. CaptionText is a plain get/set wrapper over the
 * Property<string> exposed as CaptionTextProperty, so both always read the same value.
 */
using EZData;

public class EnemyStatisticCaptionBlock : DynamicControl
{
    private readonly Property<string> _privateCaptionTextProperty = new Property<string>();

    public EnemyStatisticCaptionBlock() : base("EnemyPlayerPanel/CaptionLine")
    {}

    public Property<string> CaptionTextProperty
    {
        get { return _privateCaptionTextProperty; }
    }

    public string CaptionText
    {
        get
        {
            return CaptionTextProperty.GetValue();
        }
        set
        {
            CaptionTextProperty.SetValue(value);
        }
    }
}
