/*
 * Base for building tab bodies that stretch both ways; Back returns false unless overridden.
 */
using DictionaryInfo;
using UnityEngine;

public abstract class BuildingContentControl : VerticalDynamicContent
{
    protected BuildingContentControl(string prefabName = null)
        : base(prefabName)
    {
        IsFlexibleWidth = IsFlexibleHeight = true;
    }

    public virtual bool Back()
    {
        return false;
    }
}
