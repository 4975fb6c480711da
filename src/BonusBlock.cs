/*
 * Block built from the "Blocks/Bonus" prefab with a bindable caption. ContentTransform points at
 * the instance's child named "Table", or is null when Find finds no such child.
 */
using UnityEngine;

public class BonusBlock : BaseBlock
{
    private readonly EZData.Property<string> _privateCaptionProperty = new EZData.Property<string>();

    public BonusBlock()
        : base("Blocks/Bonus")
    { }

    public string Caption
    {
        get { return CaptionProperty.GetValue(); }
        set { CaptionProperty.SetValue(value); }
    }

    public EZData.Property<string> CaptionProperty
    {
        get { return _privateCaptionProperty; }
    }

    public override Transform ContentTransform
    {
        get
        {
            return Instance.transform.Find("Table");
        }
    }
}
