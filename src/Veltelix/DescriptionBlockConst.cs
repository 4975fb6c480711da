using UnityEngine;

namespace Veltelix
{
    /// <summary>The description block's layout: where its text starts (right of the icon) and the icon sizes.</summary>
    public class DescriptionBlockConst
    {
        public static readonly Vector3 DescriptionPos = new Vector3(170, 0, 0);
        public static readonly Point IconSize = new Point(150, 150);
        public static readonly Point ResearchIconSize = new Point(130, 130);
    }
}
