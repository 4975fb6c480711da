/*
 * A request for an asset from a bundle loader: the loader hands the asset to Complete, which calls
 * Callback unless the requesting object (sender) has been destroyed meanwhile. Preload marks a
 * request that only warms the cache.
 */
using System;

public class LoadWaiter<T>
{
    public bool Preload;

    public object sender;

    public Action<T> Callback;

    public void Complete(T asset)
    {
        var unityObject = sender as UnityEngine.Object;
        if (sender != null && unityObject != null && !unityObject)
            return;
        if (Callback != null)
            Callback(asset);
    }
}
