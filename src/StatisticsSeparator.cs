/*
 * Caption row placed between groups of statistics tiles; the constructor stores the caption in an
 * EZData property that the bound prefab label reads.
 */
using EZData;

public class StatisticsSeparator : DynamicControl
{
    private readonly EZData.Property<string> _privateLabelProperty = new EZData.Property<string>();

    public StatisticsSeparator(string caption) : base("BuildingsPanel/Castle/TownStatisticsItemSepatator")
    {
        // Set through the property so the bound label follows any later change.
        Label = caption;
    }

    public Property<string> LabelProperty
    {
        get
        {
            return _privateLabelProperty;
        }
    }

    public string Label
    {
        get
        {
            return LabelProperty.GetValue();
        }

        set
        {
            LabelProperty.SetValue(value);
        }
    }
}
