using UnityEngine;

public class FastCheatsGUI : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		DestroyImmediate(this.gameObject);
	}
}
