using System;
using System.Collections.Generic;
using UnityEngine;

public class UIListBox : UIWidget
{
	[Serializable]
	public enum ListDirection
	{
		BottomToTop,
		TopToBottom
	}

	private bool _needScrollRelative;

	private float _scrollRelative;

	private int _scrollItemIndex;

	private bool _needScrollToItem;

	private int _currentPageIndex;

	private bool _needScrollToPageIndex;

	private float _scrollFix;

	private bool _pressed;

	private float _lastDelta;

	private bool _scrollByUser;

	private bool _stopScroll;

	private bool _needRebuild = true;

	private bool _needScroll = true;

	private bool _updateChilds = true;

	private int _scrollFrame = -1;

	public UIPanel TargetPanel;

	public bool DragEnabled = true;

	public bool Sticked = true;

	public ListDirection Direction = ListDirection.TopToBottom;

	public float ScrollFactor = 0.25f;

	public float DecelerationAmount = 0.9f;

	public Transform ContentTransform;

	public int ItemSpacing;

	public int LeftMargin;

	public readonly List<DynamicControl> _childs = new List<DynamicControl>();

	public List<DynamicControl> Childs
	{
		get
		{
			return new List<DynamicControl>(_childs);
		}
	}

	public int TotalHeight { get; private set; }

	public int MaxScrollPosition { get; private set; }

	public int ScrollAbsolutePosition { get; private set; }

	public float ScrollRelativePosition
	{
		get
		{
			return (MaxScrollPosition == 0) ? 0f : ((float)Mathf.Clamp(ScrollAbsolutePosition, 0, MaxScrollPosition) / (float)MaxScrollPosition);
		}
	}

	public bool AllowAnyScrollPosition { get; set; }

	public bool LockScroll { get; set; }

	public event EmptyHandler Changed;

	public event ParameterHandler<bool> ScrollPositionChanged;

	public void StopScroll()
	{
		_stopScroll = true;
	}

	public void SetSize(int width, int height)
	{
		base.width = width;
		base.height = height;
	}

	public void RequestRebuild(bool forceNow = false)
	{
		if (forceNow)
		{
			RebuildItems();
		}
		else
		{
			_needRebuild = true;
		}
	}

	public void RequestPositionsRebuild(bool forceNow = false)
	{
		_updateChilds = true;
		if (forceNow)
		{
			RebuildScrollPosition();
		}
		else
		{
			_needScroll = true;
		}
	}

	public void ScrollToPosition(int position)
	{
		if (!LockScroll)
		{
			_lastDelta = 0f;
			ScrollAbsolutePosition = position;
			_needScroll = true;
		}
	}

	public void ScrollToItem(int index)
	{
		_lastDelta = 0f;
		_scrollItemIndex = index;
		_needScrollToItem = true;
		_needScroll = true;
	}

	public void NextPage()
	{
		_lastDelta = 0f;
		_currentPageIndex++;
		_needScrollToPageIndex = true;
		_needScroll = true;
	}

	public void PrevPage()
	{
		_lastDelta = 0f;
		_currentPageIndex--;
		_needScrollToPageIndex = true;
		_needScroll = true;
	}

	public void AddItem(DynamicControl item, int beforePosition = -1)
	{
		if (item == null || item.ExcludeFromLayout)
		{
			return;
		}
		item.Instance.transform.parent = ((ContentTransform == null) ? base.transform : ContentTransform);
		item.Instance.transform.localScale = Vector3.one;
		if (beforePosition == -1)
		{
			_childs.Add(item);
		}
		else
		{
			_childs.Insert(beforePosition, item);
		}
		if (item.Visible)
		{
			if (beforePosition == -1)
			{
				if (Sticked && ScrollAbsolutePosition > 0)
				{
					ScrollAbsolutePosition += item.UIWidget.height;
					if (_childs.Count > 1)
					{
						ScrollAbsolutePosition += ItemSpacing;
					}
				}
			}
			else
			{
				int num = 0;
				bool flag = true;
				for (int num2 = _childs.Count - 1; num2 > beforePosition && num2 >= 0; num2--)
				{
					num += _childs[num2].UIWidget.height;
					if (num2 > 0)
					{
						num += ItemSpacing;
					}
					if (num > ScrollAbsolutePosition)
					{
						flag = false;
						break;
					}
				}
				if (flag)
				{
					ScrollAbsolutePosition += item.UIWidget.height;
				}
			}
		}
		_needRebuild = true;
	}

	public void RemoveItem(DynamicControl child)
	{
		_childs.Remove(child);
		_needRebuild = true;
	}

	public void OnScroll(float delta)
	{
		if (_stopScroll)
		{
			return;
		}
		_scrollFrame = Time.frameCount;
		UIRoot uIRoot = root;
		if ((bool)uIRoot)
		{
			_scrollByUser = true;
			if (Direction == ListDirection.BottomToTop)
			{
				delta = 0f - delta;
			}
			ScrollInternall((0f - delta) * (float)uIRoot.activeHeight * ScrollFactor);
		}
	}

	public void OnDrag(Vector2 delta)
	{
		if (_stopScroll)
		{
			return;
		}
		_scrollFrame = Time.frameCount;
		_scrollFix = 0f;
		if (DragEnabled)
		{
			_scrollByUser = true;
			float num = delta.y / PanelManager.Instance.Scale;
			if (Direction == ListDirection.BottomToTop)
			{
				num = 0f - num;
			}
			ScrollInternall(num);
		}
	}

	public void OnPress(bool pressed)
	{
		if (pressed)
		{
			_stopScroll = false;
		}
		_pressed = pressed;
	}

	protected override void OnAnchor()
	{
		Vector3 localPosition = cachedTransform.localPosition;
		int num = width;
		int num2 = height;
		base.OnAnchor();
		if (localPosition != cachedTransform.localPosition || num != width || num2 != height)
		{
			_needRebuild = true;
		}
	}

	private void ScrollInternall(float delta)
	{
		if (LockScroll)
		{
			return;
		}
		_lastDelta = delta;
		if (Mathf.Sign(delta) != Mathf.Sign(_scrollFix))
		{
			_scrollFix = 0f;
		}
		delta += _scrollFix;
		float num = Mathf.Floor(delta);
		_scrollFix = delta - num;
		_needScroll = true;
		if (ScrollAbsolutePosition < 0 && num < 0f)
		{
			_lastDelta = 0f;
			ScrollAbsolutePosition += (int)((100f + Mathf.Max(ScrollAbsolutePosition, -100)) / 100f * num);
		}
		else if (ScrollAbsolutePosition > MaxScrollPosition && num > 0f)
		{
			_lastDelta = 0f;
			ScrollAbsolutePosition += (int)((100f - Mathf.Min(ScrollAbsolutePosition - MaxScrollPosition, 100)) / 100f * num);
		}
		else
		{
			ScrollAbsolutePosition += (int)num;
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (_scrollFrame != Time.frameCount && !_pressed)
		{
			DoAutoScroll();
			DoScrollAdjustment();
		}
		if (_needRebuild)
		{
			RebuildItems();
		}
		if (_needScroll)
		{
			RebuildScrollPosition();
		}
	}

	private void DoAutoScroll()
	{
		if (!(Mathf.Abs(_lastDelta) < 0.2f))
		{
			_scrollByUser = true;
			_lastDelta *= DecelerationAmount;
			ScrollInternall(_lastDelta);
		}
	}

	private void DoScrollAdjustment()
	{
		if (!AllowAnyScrollPosition)
		{
			if (ScrollAbsolutePosition < 0)
			{
				_scrollByUser = true;
				_lastDelta = 0f;
				ScrollInternall(-10f * (float)ScrollAbsolutePosition / 100f);
				_needScroll = true;
				if (ScrollAbsolutePosition > -2 && ScrollAbsolutePosition < 2)
				{
					ScrollAbsolutePosition = 0;
				}
			}
			if (ScrollAbsolutePosition > MaxScrollPosition)
			{
				_scrollByUser = true;
				_lastDelta = 0f;
				ScrollInternall(-10f * (float)(ScrollAbsolutePosition - MaxScrollPosition) / 100f);
				_needScroll = true;
				if (ScrollAbsolutePosition > MaxScrollPosition - 2 && ScrollAbsolutePosition < MaxScrollPosition + 2)
				{
					ScrollAbsolutePosition = MaxScrollPosition;
				}
			}
		}
	}

	private void FireChanged()
	{
		if (this.Changed != null)
		{
			this.Changed();
		}
	}

	private void FireScrollPositionChanged(bool byUser)
	{
		if (this.ScrollPositionChanged != null)
		{
			this.ScrollPositionChanged(byUser);
		}
	}

	private void RebuildItems()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		_needRebuild = false;
		TotalHeight = 0;
		int num = 0;
		for (int i = 0; i < _childs.Count; i++)
		{
			DynamicControl dynamicControl = _childs[i];
			if (dynamicControl == null || dynamicControl.Instance == null)
			{
				_childs.RemoveAt(i);
				i--;
			}
			else if (dynamicControl.Visible)
			{
				TotalHeight += dynamicControl.UIWidget.height;
				num++;
			}
		}
		if (num > 0)
		{
			TotalHeight += (num - 1) * ItemSpacing;
		}
		if (TotalHeight < height)
		{
			MaxScrollPosition = 0;
		}
		else
		{
			MaxScrollPosition = TotalHeight - height;
		}
		FireChanged();
		_updateChilds = true;
		RebuildScrollPosition();
	}

	private void RebuildScrollPosition()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		_needScroll = false;
		if (_needScrollToPageIndex)
		{
			_needScrollToPageIndex = false;
			_needScrollRelative = false;
			_needScrollToItem = false;
			ScrollAbsolutePosition = height * _currentPageIndex;
		}
		if (_needScrollToItem)
		{
			_needScrollToPageIndex = false;
			_needScrollRelative = false;
			_needScrollToItem = false;
			bool flag = _scrollItemIndex >= 0;
			if (flag)
			{
				ScrollAbsolutePosition = 0;
				int num = _scrollItemIndex - 1;
				int num2 = _childs.Count - 1;
				int num3 = 0;
				DynamicControl dynamicControl = null;
				while (num3 < num && num3 < num2)
				{
					dynamicControl = ((Direction != ListDirection.TopToBottom) ? _childs[num2 - num3] : _childs[num3]);
					if (dynamicControl.Visible)
					{
						ScrollAbsolutePosition += dynamicControl.UIWidget.height;
						ScrollAbsolutePosition += ItemSpacing;
					}
					num3++;
				}
				if (num3 < _scrollItemIndex && num3 < _childs.Count && dynamicControl != null && dynamicControl.Visible)
				{
					ScrollAbsolutePosition += dynamicControl.UIWidget.height;
				}
			}
			else
			{
				int num4 = -_scrollItemIndex;
				int num5 = _childs.Count - 1;
				if (num4 == num5)
				{
					ScrollAbsolutePosition = MaxScrollPosition;
				}
				else
				{
					int num6 = 0;
					for (int i = 0; i < num5; i++)
					{
						DynamicControl dynamicControl2 = ((Direction != ListDirection.TopToBottom) ? _childs[num5 - i] : _childs[i]);
						if (dynamicControl2.Visible)
						{
							if (i == num4)
							{
								if (num6 < ScrollAbsolutePosition)
								{
									ScrollAbsolutePosition = num6;
								}
								else if (num6 + dynamicControl2.UIWidget.height > ScrollAbsolutePosition + height)
								{
									ScrollAbsolutePosition += num6 + dynamicControl2.UIWidget.height - (ScrollAbsolutePosition + height);
								}
								break;
							}
							num6 += dynamicControl2.UIWidget.height;
							num6 += ItemSpacing;
						}
					}
				}
			}
		}
		if (_needScrollRelative)
		{
			_needScrollToPageIndex = false;
			_needScrollRelative = false;
			_needScrollToItem = false;
			ScrollAbsolutePosition = (int)((float)TotalHeight * _scrollRelative);
		}
		if (TargetPanel != null)
		{
			TargetPanel.scrollPosition = new Vector2(0f, (Direction != ListDirection.TopToBottom) ? (-ScrollAbsolutePosition) : ScrollAbsolutePosition);
		}
		if (_updateChilds)
		{
			_updateChilds = false;
			if (Direction == ListDirection.TopToBottom)
			{
				int num7 = 0;
				bool flag2 = false;
				for (int j = 0; j < _childs.Count; j++)
				{
					DynamicControl dynamicControl3 = _childs[j];
					if (!dynamicControl3.Instance)
					{
						continue;
					}
					Vector3 localPosition = dynamicControl3.Instance.transform.localPosition;
					if (!dynamicControl3.Visible)
					{
						Vector3 lhs = new Vector3(5000f, 0f, 0f);
						if (!NGUIMath.IsEqual(localPosition, lhs) && !dynamicControl3.Visible)
						{
							dynamicControl3.Instance.transform.localPosition = lhs;
						}
						continue;
					}
					Vector3 localPosition2 = dynamicControl3.Instance.transform.localPosition;
					localPosition2.x = LeftMargin;
					localPosition2.y = num7;
					UpdateWidgetPosition(dynamicControl3, ref localPosition2);
					if (flag2)
					{
						localPosition2.y -= ItemSpacing;
					}
					if (!NGUIMath.IsEqual(localPosition, localPosition2))
					{
						dynamicControl3.Instance.transform.localPosition = localPosition2;
					}
					num7 -= dynamicControl3.UIWidget.height;
					if (flag2)
					{
						num7 -= ItemSpacing;
					}
					flag2 = true;
				}
			}
			else
			{
				int num8 = height;
				bool flag3 = false;
				for (int num9 = _childs.Count - 1; num9 >= 0; num9--)
				{
					DynamicControl dynamicControl4 = _childs[num9];
					if (!dynamicControl4.Instance)
					{
						continue;
					}
					Vector3 localPosition3 = dynamicControl4.Instance.transform.localPosition;
					if (!dynamicControl4.Visible)
					{
						continue;
					}
					Vector3 localPosition4 = dynamicControl4.Instance.transform.localPosition;
					localPosition4.x = LeftMargin;
					localPosition4.y = -num8;
					UpdateWidgetPosition(dynamicControl4, ref localPosition4);
					if (flag3)
					{
						localPosition4.y += ItemSpacing;
					}
					localPosition4.y += dynamicControl4.UIWidget.height;
					if (!NGUIMath.IsEqual(localPosition3, localPosition4))
					{
						dynamicControl4.Instance.transform.localPosition = localPosition4;
					}
					num8 -= dynamicControl4.UIWidget.height;
					if (flag3)
					{
						num8 -= ItemSpacing;
					}
					flag3 = true;
				}
			}
		}
		FireScrollPositionChanged(_scrollByUser);
		_scrollByUser = false;
	}

	private void UpdateWidgetPosition(DynamicControl control, ref Vector3 position)
	{
		if (Helper.IsBottomAnchor(control.UIWidget))
		{
			position.y -= control.UIWidget.height;
		}
		else if (!Helper.IsTopAnchor(control.UIWidget))
		{
			position.y -= Mathf.RoundToInt((float)control.UIWidget.height / 2f);
		}
		if (Helper.IsLeftAnchor(this))
		{
			if (Helper.IsRightAnchor(control.UIWidget))
			{
				position.x += control.UIWidget.width;
			}
			else if (!Helper.IsLeftAnchor(control.UIWidget))
			{
				position.x += Mathf.RoundToInt((float)control.UIWidget.width / 2f);
			}
		}
		else if (!Helper.IsRightAnchor(this))
		{
			if (Helper.IsRightAnchor(control.UIWidget))
			{
				position.x += Mathf.RoundToInt((float)control.UIWidget.width / 2f);
			}
			else if (Helper.IsLeftAnchor(control.UIWidget))
			{
				position.x -= Mathf.RoundToInt((float)control.UIWidget.width / 2f);
			}
		}
		else if (Helper.IsLeftAnchor(control.UIWidget))
		{
			position.x -= control.UIWidget.width;
		}
		else if (!Helper.IsRightAnchor(control.UIWidget))
		{
			position.x -= Mathf.RoundToInt((float)control.UIWidget.width / 2f);
		}
	}
}
