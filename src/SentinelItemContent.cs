/*
 * Fixed 742 by 188 slot that holds one SentinelItem. Create resolves the item from the stored data
 * and adds it, and Remove detaches and cleans it. UpdateLocationData only replaces the data used
 * by a later Create.
 */
using Data;
using UnityEngine;

public class SentinelItemContent : SpacingControl
{
    #region Variables

    private LocationData _data;

    #endregion

    #region Variables

    public SentinelItem SentinelItem;

    #endregion

    #region Construct/Destroy

    public SentinelItemContent(LocationData data)
        : base(742, 188)
    {
        _data = data;
    }

    #endregion

    #region Methods

    public void Create()
    {
        SentinelItem = IoCSetup.Resolve<SentinelItem>(_data);
        AddChild(SentinelItem);

        Update();
    }

    public void Remove()
    {
        RemoveChild(SentinelItem);
        SentinelItem.Clean();
        SentinelItem = null;
    }


    public void UpdateLocationData(LocationData data)
    {
        _data = data;
    }

    #endregion
}
