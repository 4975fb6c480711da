/*
 * An empty MonoBehaviour that only adds a component type GameObjects can carry.
 */
using UnityEngine;

public class CameraViewport : MonoBehaviour
{
}
