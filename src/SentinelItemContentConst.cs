/*
 * Fixed width and height, in UI units, for the content control of a sentinel item.
 */
using Data;
using Veltelix;
using static Language;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using LocationData = Data.LocationData;

public class SentinelItemContentConst
{
    public const int ControlWidth = 742;
    public const int ControlHeight = 188;
}
