/*
 * Abstract base that holds the current GUI location, set to City by default and again at Start,
 * plus a LocationChanged callback; subclasses decide how ChangeLocation updates it.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class GuiManager : MonoBehaviour
{
	public System.Action LocationChanged;

	protected GUILocationType _GUILocation = GUILocationType.City;

	public GUILocationType CurrentLocation
	{
		get
		{
			return _GUILocation;
		}
	}

	public GUILocationType GuiLocation
	{
		get
		{
			return _GUILocation;
		}
		set
		{
			_GUILocation = value;
		}
	}

	public IEnumerator InitNGui()
	{
		// Completes only after the UI's Init coroutine has finished.
		Coroutine asset = StartCoroutine(Ngui.gui.Init());
		yield return asset;
	}

	protected virtual void Start()
	{
		GuiLocation = GUILocationType.City;
	}

	public abstract void ChangeLocation(GUILocationType location);
}
