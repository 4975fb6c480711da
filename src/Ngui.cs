/*
 * Awake registers this as Instance, creates a fresh Ui as the static gui, binds it to View, and
 * caches the NGUICamera-tagged camera when one is found.
 */
using UnityEngine;

public class Ngui : MonoBehaviour
{
	public static Ngui Instance { get; private set; }

	public static Ui gui { get; protected set; }

	public static Camera Camera { get; private set; }

	public NguiRootContext View;

	protected void Awake()
	{
		Instance = this;
		CreateUi();
		View.SetContext(gui);
		GameObject gameObject = GameObject.FindGameObjectWithTag("NGUICamera");
		if (gameObject)
		{
			Camera = gameObject.GetComponent<Camera>();
		}
	}

	protected void CreateUi()
	{
		gui = new Ui();
	}
}
