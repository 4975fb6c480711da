/*
 * Horizontal anchor positions Left, Center and Right, numbered from zero.
 */
using UnityEngine;
using Assets.Scripts.NGUIScripts.Dynamic;

public enum HorizontalAnchor
{
    Left,
    Center,
    Right
}
