/*
 * An empty class with no fields, methods or behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Sentinel.View
{
    public class SentinelItemsContent
    {

    }
}
