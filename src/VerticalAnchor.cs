/*
 * Vertical anchor positions Top, GameTop, Center, GameBottom and Bottom, numbered from zero.
 */
using UnityEngine;
using Assets.Scripts.NGUIScripts.Dynamic;

public enum VerticalAnchor
{
    Top,
    GameTop,
    Center,
    GameBottom,
    Bottom
}
