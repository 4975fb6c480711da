/*
 * A small separator block whose bound description is set in the constructor to a fixed localized
 * phrase.
 */
using Assets.Scripts.NGUIScripts;
using EZData;

public class ResearchInProgressOrBlock : DynamicControl
{
    public ResearchInProgressOrBlock()
        : base("BuildingsStorePanel/OrBlock")
    {
        Description = Language.Message.YouCan;
    }

    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }
    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }
}
