/*
 * Forwards scroll and drag input to a UIListBox; on the first event an unset Target falls back to
 * the nearest parent UIListBox, and input is dropped if none exists.
 */
using UnityEngine;

public class UIDragListBox : MonoBehaviour
{
	public UIListBox Target;

	private bool _initialized;

	private void Init()
	{
		if (Target == null)
		{
			Target = GetComponentInParent<UIListBox>();
		}
		_initialized = true;
	}

	public void OnScroll(float delta)
	{
		if (!_initialized)
		{
			Init();
		}
		if (!(Target == null))
		{
			Target.OnScroll(delta);
		}
	}

	public void OnDrag(Vector2 delta)
	{
		if (!_initialized)
		{
			Init();
		}
		if (!(Target == null))
		{
			Target.OnDrag(delta);
		}
	}
}
