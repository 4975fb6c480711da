/*
 * NGUI input that tracks one static current chat input. Selecting another input deselects the
 * previous one, and a destroyed input clears itself.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Input")]
public class UIChatInput : UIInput
{
	static protected UIChatInput _current;

	static public UIChatInput Current
	{
		set
		{
			// The previous input is deselected before it is replaced, including when the new value
			// is null.
			if (_current != null)
				_current.OnDeselectEvent(false);

			_current	= value;
		}
		get
		{
			return _current;
		}
	}

	protected override void OnSelect(bool isSelected)
	{
		// Reselecting the current input does nothing, and deselection is not handled here.
		if (isSelected && _current != this)
		{
			Current = this;
			OnSelectEvent();
		}
	}

	private void OnDestroy()
	{
		if (Current == this)
		{
			Current = null;
		}
	}
}
