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
		NguiDataContext componentInParent = GetComponentInParent<NguiDataContext>();
		if (!componentInParent)
		{
			return;
		}
		_child = componentInParent.Context as DynamicControl;
		if (_child == null)
		{
			return;
		}
		ListBox listBox = _child.FindParent<ListBox>();
		if (listBox == null)
		{
			return;
		}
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
		bool result = listBox.UIListBox.TotalHeight >= listBox.UIWidget.height;
		return result;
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
		for (int num = parent.ChildCount - 1; num >= 0; num--)
		{
			DynamicControl child = parent.GetChild(num);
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
		bool flag = control == _child;
		bool flag2 = Action == VisibleAction.Show;
		if (!flag)
		{
			flag2 = !flag2;
		}
		NguiUtils.SetVisible(base.gameObject, flag2);
	}
}
