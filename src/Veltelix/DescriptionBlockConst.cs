using Assets.Scripts.NGUIScripts.Helpers;
using UnityEngine;

namespace Veltelix
{
    /// <summary>
    /// Layout of the description blocks: where the text starts and the picture's size, for a
    /// building or unit picture and for a round research icon.
    /// </summary>
    public class DescriptionBlockConst
    {
        public static readonly Vector3 DescriptionPos = new Vector3(0, 0, 0);
        public static readonly Point IconSize = new Point(256, 256);
        public static readonly Point ResearchIconSize = new Point(160, 160);
    }
}
