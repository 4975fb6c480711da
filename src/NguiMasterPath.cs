/*
 * Builds a dotted data path by prefixing MasterPath, recursively, with the full path of the
 * component NguiUtils returns among the parents. For example, a parent path "Player" and "Stats"
 * give "Player.Stats"; no parent path gives MasterPath alone.
 */
using System;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("NGUI/NData/Master Path")]
public class NguiMasterPath : MonoBehaviour
{
    public string MasterPath = string.Empty;

    public string GetFullPath()
    {
        var context = NguiUtils.GetComponentInParentsExcluding<NguiMasterPath>(gameObject);
        var parentPath = context == null ? string.Empty : context.GetFullPath();
        var masterPath = string.IsNullOrEmpty(parentPath) ? MasterPath : parentPath + '.' + MasterPath;
        return masterPath;
    }
}
