/*
 * Turns the resources a march carries into the list the base block shows. The amounts are read
 * from whichever of the two march kinds it is, and only positive amounts become entries.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

/// <summary>The resources a march carries (a resource delivery), listed under the march details.</summary>
public class MarchDetailResources : ResourcesListBaseBlock
{
    private readonly MarchBaseData _march;

    public MarchDetailResources(MarchBaseData march)
    {
        _march = march;
    }

    protected override List<ResourceData> Resources
    {
        get
        {
            // A march of neither kind, or one whose resource data is null, leaves this null, so
            // the getter returns null rather than an empty list.
            Dictionary<ResourceType, int> carried = null;
            var own = _march as MarchData;
            var foreign = _march as ForeignMarchData;
            if (own != null && own.Resources != null)
                carried = own.Resources.Resources;
            else if (foreign != null && foreign.ResourcesData != null)
                carried = foreign.ResourcesData.Resources;
            if (carried == null)
                return null;

            var list = new List<ResourceData>();
            foreach (KeyValuePair<ResourceType, int> pair in carried)
            {
                // Zero and negative amounts are dropped, so a dictionary holding 500 and 0 yields
                // one entry of 500.
                if (pair.Value > 0)
                    list.Add(new ResourceData { Type = pair.Key, Count = pair.Value });
            }
            return list;
        }
    }
}
