/*
 * Shows a header picture in the detail statistics for the Attack, Defence, Spy and Reinforce
 * items. The constructor picks an image name from the item type, and CreateControls loads that
 * image from an asset-bundle path once the control builds its widgets. For every other item type
 * the name stays empty and IsVisible reports false. CreateControls still requests the image in
 * that case.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class StatisticsHeaderImage : DynamicControl
{
    private readonly EZData.Property<Texture2D> _privateIconProperty = new EZData.Property<Texture2D>();

    /// <summary>
    /// Stays empty for item types without a header, and IsVisible is computed from it, so adding a
    /// header case here also makes that type visible.
    /// </summary>
    private readonly string _imagePath = string.Empty;

    public StatisticsHeaderImage(StatisticsItemType type)
        : base("BuildingsPanel/Castle/DetailTownStatisticsImage")
    {
        switch (type)
        {
            case StatisticsItemType.Attack:
                _imagePath = "attack_success";
                break;
            case StatisticsItemType.Defence:
                _imagePath = "defence_success";
                break;
            case StatisticsItemType.Spy:
                _imagePath = "spy_success";
                break;
            case StatisticsItemType.Reinforce:
                _imagePath = "reinforcement_come";
                break;
        }

        // Fixed once at construction; nothing else in the class changes it.
        IsVisible = !string.IsNullOrEmpty(_imagePath);
    }

    public Property<Texture2D> IconProperty
    {
        get
        {
            return _privateIconProperty;
        }
    }

    public Texture2D Icon
    {
        get
        {
            return IconProperty.GetValue();
        }

        set
        {
            IconProperty.SetValue(value);
        }
    }

    public bool IsVisible
    {
        get;
        private set;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // The path is built from the name, so Attack gives
        // resources/mail_headers/attack_success.unity3d, while an empty name gives
        // resources/mail_headers/.unity3d.
        SetImage(IconProperty, "resources/mail_headers/" + _imagePath + ".unity3d", false);
    }
}
