using UnityEngine;
using Assets.Scripts.NGUIScripts.Dynamic;

/// <summary>
/// Тип расположения элементов в контейнере
/// </summary>
public enum LayoutType
{
    None,
    Horizontal,
    Vertical
}
