/*
 * Component that only holds one template string.
 */
using UnityEngine;

public class GUITemplate : MonoBehaviour
{
	public string Template;

}
