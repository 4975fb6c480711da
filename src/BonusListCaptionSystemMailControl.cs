/*
 * A caption header for a list of bonuses in a mail. Its only state is the bound Caption text, and
 * child blocks go under the prefab's "childs" transform.
 */
using EZData;
using UnityEngine;

public class BonusListCaptionSystemMailControl : SystemCommonBlock
{
    private readonly Property<string> _privateCaptionProperty = new Property<string>();

    public override Transform ContentTransform
    {
        get
        {
            // Unity's Find returns null if the prefab has no direct child named "childs".
            return base.Instance.transform.Find("childs");
        }
    }

    public Property<string> CaptionProperty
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
            return _privateCaptionProperty.GetValue();
        }
        set
        {
            _privateCaptionProperty.SetValue(value);
        }
    }

    public BonusListCaptionSystemMailControl() : base("InfoBonusListCaptionBlock")
    {
    }
}
