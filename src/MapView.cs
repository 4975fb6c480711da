/*
 * Is the shared base for the switchable map views: it holds an Active flag that only subclasses
 * set, and a HideClouds flag, true by default, that subclasses may override.
 */
using UnityEngine;

public abstract class MapView : MonoBehaviour
{

    public bool Active
    {
        get;
        protected set;
    }

    public virtual bool HideClouds
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Every view starts inactive. The switcher later turns it on through ChangeActiveState.
    /// </summary>
    public virtual void Init()
    {
        Active = false;
    }

    public virtual void ChangeActiveState(bool activate)
    {
        Active = activate;
    }
}
