/*
 * Level placement directions, with right as 0, left as 1 and middle as 2.
 */
using UnityEngine;
using Assets.Scripts.NGUIScripts.Dynamic;

public enum LevelDirection : int
{
    right = 0,
    left = 1,
    middle = 2
}
