/*
 * Event arguments that carry the one panel an event concerns.
 */
using System;
using UnityEngine;

public class PanelControlEventArgs : EventArgs
{
    public PanelControlEventArgs(PanelControl panel)
    {
        Panel = panel;
    }

    public PanelControl Panel { get; private set; }
}
