/*
 * Shows or hides this object each frame depending on whether its list item is the first or last
 * visible child of a ListBox. Start climbs from the data-context control to the ancestor sitting
 * directly under the ListBox. Update then finds the first or last visible child, optionally
 * skipping spacers, and toggles this object.
 */
using UnityEngine;

public class ListBoxItemVisibleHelper : MonoBehaviour
{
	public enum ListBoxPosition
	{
		First,
		Last
	}

	public enum VisibleAction
	{
		Show,
		Hide
	}

	public ListBoxPosition Position = ListBoxPosition.Last;

	public VisibleAction Action = VisibleAction.Hide;

	public bool SkipSpacing = true;

	public bool IgnoreFilledListBox = true;

	private DynamicControl _child;

	private void Start()
	{
		NguiDataContext dataContext = GetComponentInParent<NguiDataContext>();
		if (!dataContext)
		{
			return;
		}
		_child = dataContext.Context as DynamicControl;
		if (_child == null)
		{
			return;
		}
		ListBox listBox = _child.FindParent<ListBox>();
		if (listBox == null)
		{
			return;
		}
		// Climbs until _child is the item directly under the ListBox, the level at which first and
		// last are judged.
		while (true)
		{
			if (_child.Parent == listBox)
			{
				break;
			}
			_child = _child.Parent;
		}
	}

	private void Update()
	{
		if (_child == null || !_child.Visible || !_child.WeakVisible)
		{
			return;
		}
		if (IgnoreFilledListBox && CheckFilled())
		{
			return;
		}
		switch (Position)
		{
		case ListBoxPosition.First:
			ProcessFirst();
			break;
		default:
			ProcessLast();
			break;
		}
	}

	private bool CheckFilled()
	{
		ListBox listBox = _child.Parent as ListBox;
		if (listBox == null)
		{
			return true;
		}
		// Items whose total height reaches the widget's height count as filled, so with
		// IgnoreFilledListBox set the helper leaves visibility alone.
		return listBox.UIListBox.TotalHeight >= listBox.UIWidget.height;
	}

	private void ProcessFirst()
	{
		DynamicControl parent = _child.Parent;
		for (int i = 0; i < parent.ChildCount; i++)
		{
			DynamicControl child = parent.GetChild(i);
			if (child.Visible && child.WeakVisible)
			{
				if (SkipSpacing && child is SpacingControl)
				{
					continue;
				}
				ToggleControl(child);
				break;
			}
		}
	}

	private void ProcessLast()
	{
		DynamicControl parent = _child.Parent;
		for (int i = parent.ChildCount - 1; i >= 0; i--)
		{
			DynamicControl child = parent.GetChild(i);
			if (child.Visible && child.WeakVisible)
			{
				if (SkipSpacing && child is SpacingControl)
				{
					continue;
				}
				ToggleControl(child);
				break;
			}
		}
	}

	private void ToggleControl(DynamicControl control)
	{
		// Example: with Show, this object is shown when the edge item is its own and hidden when
		// another item is at the edge; Hide inverts both cases.
		bool isOwnChild = control == _child;
		bool visible = Action == VisibleAction.Show;
		if (!isOwnChild)
		{
			visible = !visible;
		}
		NguiUtils.SetVisible(base.gameObject, visible);
	}
}
