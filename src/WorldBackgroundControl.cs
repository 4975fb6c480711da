using EZData;
using UnityEngine;

/// <summary>
/// Пустой контрол в качестве фона карты для открытых окон выбора локации (новое положение города, пещера...)
/// </summary>
public class WorldBackgroundControl : DynamicControl
{
    public WorldBackgroundControl()
        : base(@"EmptyControlWithBackgroundAndBorder")
	{
        IsFlexibleWidth = IsFlexibleHeight = true;
	}
}
