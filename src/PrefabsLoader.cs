using UnityEngine;

/// <summary>
/// Loads the prefabs of the bundles (buildings' and kingdoms' skins).
/// </summary>
public class PrefabsLoader : AssetsLoader<GameObject>
{
}
