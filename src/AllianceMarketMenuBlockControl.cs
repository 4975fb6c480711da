/*
 * Alliance menu block that uses the market block prefab while keeping the base caption, icon and
 * selection behavior.
 */
using EZData;
using UnityEngine;

public class AllianceMarketMenuBlockControl : AllianceMenuBlockControl
{
    public AllianceMarketMenuBlockControl(int menuListType, int count = 0)
        : base(menuListType, count, "AlliancePanel/AllianceMarket/AllianceMarketMainMenuBlockControl")
	{
	}
}
