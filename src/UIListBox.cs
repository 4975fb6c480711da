/*
 * A scrollable vertical list widget that stacks DynamicControl items top-to-bottom or
 * bottom-to-top, tracks a pixel scroll offset and drives a target UIPanel's scroll position. Input
 * handlers and requests such as ScrollTo*, paging and Add/RemoveItem only change state and set
 * dirty flags. OnUpdate then applies inertia and overscroll spring-back. RebuildItems recomputes
 * TotalHeight and MaxScrollPosition. RebuildScrollPosition resolves pending scroll targets, lays
 * out the children and raises ScrollPositionChanged. Both rebuilds return early while the object
 * is inactive in the hierarchy, leaving any set flags pending.
 */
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

	/// <summary>
	/// Fractional part of scroll deltas, carried to the next call so sub-pixel movement adds up; it
	/// is dropped when a drag starts or the direction changes.
	/// </summary>
	private float _scrollFix;

	private bool _pressed;

	/// <summary>
	/// Inertia velocity: decayed by DecelerationAmount on each idle update and zeroed by
	/// programmatic scrolls and by overscroll.
	/// </summary>
	private float _lastDelta;

	private bool _scrollByUser;

	/// <summary>
	/// Set by StopScroll; scroll and drag input is ignored until the next press.
	/// </summary>
	private bool _stopScroll;

	private bool _needRebuild = true;

	private bool _needScroll = true;

	private bool _updateChilds = true;

	/// <summary>
	/// Frame of the latest scroll or drag input; OnUpdate skips inertia and spring-back on that
	/// frame.
	/// </summary>
	private int _scrollFrame = -1;

	public UIPanel TargetPanel;

	public bool DragEnabled = true;

	public bool Sticked = true;

	public ListDirection Direction = ListDirection.TopToBottom;

	/// <summary>
	/// Wheel input moves by minus delta times the root's active height times this factor. Example:
	/// delta 0.1, height 768 and 0.25 give -19.2, applied as -20 with 0.8 carried.
	/// </summary>
	public float ScrollFactor = 0.25f;

	/// <summary>
	/// Inertia is multiplied by this factor on each idle update and stops below 0.2, so 10 becomes
	/// 9, then 8.1, and so on.
	/// </summary>
	public float DecelerationAmount = 0.9f;

	public Transform ContentTransform;

	public int ItemSpacing;

	public int LeftMargin;

	public readonly List<DynamicControl> _childs = new List<DynamicControl>();

	/// <summary>
	/// Returns a copy, so changing the returned list leaves the items unchanged.
	/// </summary>
	public List<DynamicControl> Childs
	{
		get
		{
			return new List<DynamicControl>(_childs);
		}
	}

	public int TotalHeight { get; private set; }

	public int MaxScrollPosition { get; private set; }

	/// <summary>
	/// Pixel offset from the list start; it may sit below 0 or above MaxScrollPosition while
	/// overscrolling.
	/// </summary>
	public int ScrollAbsolutePosition { get; private set; }

	public float ScrollRelativePosition
	{
		get
		{
			// Example: position 150 with a maximum of 300 gives 0.5. Out-of-range offsets clamp to
			// 0 or 1, and a list that cannot scroll reports 0.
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
		// Set on both paths so the next scroll rebuild also repositions the children.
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

	/// <summary>
	/// A non-negative index recomputes the offset from the list start; a negative index -n scrolls
	/// only as far as needed to bring item n into view.
	/// </summary>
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
		// Items are reparented under ContentTransform when it is set, otherwise under the list
		// itself, at unit scale.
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
				// Appending while Sticked and scrolled past 0 shifts the offset by the new item's
				// height, plus spacing when it isn't the only item.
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
				int heightAfter = 0;
				bool allAfterWithinScroll = true;
				// Sums the heights and spacing of the items after the insertion point, starting
				// from the end; once the sum exceeds the offset, the new item's height is not
				// added. Example: offset 300 and two trailing items of 100 with spacing 10 sum to
				// 220, so the height is added.
				for (int index = _childs.Count - 1; index > beforePosition && index >= 0; index--)
				{
					heightAfter += _childs[index].UIWidget.height;
					if (index > 0)
					{
						heightAfter += ItemSpacing;
					}
					if (heightAfter > ScrollAbsolutePosition)
					{
						allAfterWithinScroll = false;
						break;
					}
				}
				if (allAfterWithinScroll)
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
		UIRoot uiRoot = root;
		if (uiRoot)
		{
			_scrollByUser = true;
			if (Direction == ListDirection.BottomToTop)
			{
				delta = -delta;
			}
			ScrollInternall(-delta * (float)uiRoot.activeHeight * ScrollFactor);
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
			float scrollDelta = delta.y / PanelManager.Instance.Scale;
			if (Direction == ListDirection.BottomToTop)
			{
				scrollDelta = -scrollDelta;
			}
			ScrollInternall(scrollDelta);
		}
	}

	public void OnPress(bool pressed)
	{
		if (pressed)
		{
			_stopScroll = false;
		}
		// While pressed, OnUpdate skips inertia and spring-back.
		_pressed = pressed;
	}

	protected override void OnAnchor()
	{
		Vector3 localPosition = cachedTransform.localPosition;
		int oldWidth = width;
		int oldHeight = height;
		base.OnAnchor();
		// Requests a rebuild only when anchoring actually moved or resized the list.
		if (localPosition != cachedTransform.localPosition || oldWidth != width || oldHeight != height)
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
		// Mathf.Sign gives 1 for zero. Example: a carried 0.6 plus a delta of 2.7 is 3.3, so 3
		// pixels apply and 0.3 is carried.
		if (Mathf.Sign(delta) != Mathf.Sign(_scrollFix))
		{
			_scrollFix = 0f;
		}
		delta += _scrollFix;
		float wholeDelta = Mathf.Floor(delta);
		_scrollFix = delta - wholeDelta;
		_needScroll = true;
		// Beyond either end, movement further outward is scaled by one minus the excess over 100,
		// reaching zero at 100 pixels, and inertia is cancelled. Example: at -40, a delta of -10
		// moves -6.
		if (ScrollAbsolutePosition < 0 && wholeDelta < 0f)
		{
			_lastDelta = 0f;
			ScrollAbsolutePosition += (int)((100f + Mathf.Max(ScrollAbsolutePosition, -100)) / 100f * wholeDelta);
		}
		else if (ScrollAbsolutePosition > MaxScrollPosition && wholeDelta > 0f)
		{
			_lastDelta = 0f;
			ScrollAbsolutePosition += (int)((100f - Mathf.Min(ScrollAbsolutePosition - MaxScrollPosition, 100)) / 100f * wholeDelta);
		}
		else
		{
			ScrollAbsolutePosition += (int)wholeDelta;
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
		// Each idle frame reapplies the decayed delta and counts it as user scrolling.
		if (!(Mathf.Abs(_lastDelta) < 0.2f))
		{
			_scrollByUser = true;
			_lastDelta *= DecelerationAmount;
			ScrollInternall(_lastDelta);
		}
	}

	private void DoScrollAdjustment()
	{
		// Without AllowAnyScrollPosition, an offset outside 0 to MaxScrollPosition moves back 10%
		// of its excess each idle frame, for example from -50 to -45, and snaps to the limit once
		// within 1 pixel.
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
		int visibleCount = 0;
		for (int i = 0; i < _childs.Count; i++)
		{
			DynamicControl dynamicControl = _childs[i];
			// Null or destroyed entries are pruned, and i steps back to recheck the shifted slot.
			if (dynamicControl == null || dynamicControl.Instance == null)
			{
				_childs.RemoveAt(i);
				i--;
			}
			else if (dynamicControl.Visible)
			{
				TotalHeight += dynamicControl.UIWidget.height;
				visibleCount++;
			}
		}
		if (visibleCount > 0)
		{
			// Spacing counts only between visible items. Example: heights 100, 80 and 120 with
			// spacing 10 total 320, giving a 200-high list a MaxScrollPosition of 120.
			TotalHeight += (visibleCount - 1) * ItemSpacing;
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
		// Heights may have changed, so children are always repositioned after this rebuild.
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
		// Pending targets resolve in order, and each branch clears the other flags, so a page
		// request overrides an item request made in the same frame.
		if (_needScrollToPageIndex)
		{
			_needScrollToPageIndex = false;
			_needScrollRelative = false;
			_needScrollToItem = false;
			// Each page is one list height: page 2 of a 400-high list starts at 800.
			ScrollAbsolutePosition = height * _currentPageIndex;
		}
		if (_needScrollToItem)
		{
			_needScrollToPageIndex = false;
			_needScrollRelative = false;
			_needScrollToItem = false;
			if (_scrollItemIndex >= 0)
			{
				ScrollAbsolutePosition = 0;
				int stopIndex = _scrollItemIndex - 1;
				int lastIndex = _childs.Count - 1;
				int index = 0;
				DynamicControl dynamicControl = null;
				while (index < stopIndex && index < lastIndex)
				{
					// Layout order runs from the end of _childs for BottomToTop lists.
					dynamicControl = ((Direction != ListDirection.TopToBottom) ? _childs[lastIndex - index] : _childs[index]);
					if (dynamicControl.Visible)
					{
						ScrollAbsolutePosition += dynamicControl.UIWidget.height;
						ScrollAbsolutePosition += ItemSpacing;
					}
					index++;
				}
				if (index < _scrollItemIndex && index < _childs.Count && dynamicControl != null && dynamicControl.Visible)
				{
					ScrollAbsolutePosition += dynamicControl.UIWidget.height;
				}
			}
			else
			{
				// Example: an item with top 500 and height 100, at offset 300 in a 250-high list,
				// ends 50 below the window, so the offset becomes 350; an item already inside the
				// window leaves the offset unchanged.
				int targetIndex = -_scrollItemIndex;
				int lastIndex = _childs.Count - 1;
				if (targetIndex == lastIndex)
				{
					ScrollAbsolutePosition = MaxScrollPosition;
				}
				else
				{
					int itemTop = 0;
					for (int i = 0; i < lastIndex; i++)
					{
						DynamicControl child = ((Direction != ListDirection.TopToBottom) ? _childs[lastIndex - i] : _childs[i]);
						if (child.Visible)
						{
							if (i == targetIndex)
							{
								if (itemTop < ScrollAbsolutePosition)
								{
									ScrollAbsolutePosition = itemTop;
								}
								else if (itemTop + child.UIWidget.height > ScrollAbsolutePosition + height)
								{
									ScrollAbsolutePosition += itemTop + child.UIWidget.height - (ScrollAbsolutePosition + height);
								}
								break;
							}
							itemTop += child.UIWidget.height;
							itemTop += ItemSpacing;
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
				int itemY = 0;
				bool hasPrevious = false;
				for (int j = 0; j < _childs.Count; j++)
				{
					DynamicControl child = _childs[j];
					if (!child.Instance)
					{
						continue;
					}
					Vector3 localPosition = child.Instance.transform.localPosition;
					if (!child.Visible)
					{
						// Children that aren't visible in a TopToBottom list are moved to x 5000;
						// the other direction leaves them in place.
						Vector3 hiddenPosition = new Vector3(5000f, 0f, 0f);
						if (!NGUIMath.IsEqual(localPosition, hiddenPosition) && !child.Visible)
						{
							child.Instance.transform.localPosition = hiddenPosition;
						}
						continue;
					}
					Vector3 newPosition = child.Instance.transform.localPosition;
					newPosition.x = LeftMargin;
					// Slots go downward from y 0. Example: with heights 100 and 80 and spacing 10,
					// top-anchored items land at 0 and -110.
					newPosition.y = itemY;
					UpdateWidgetPosition(child, ref newPosition);
					if (hasPrevious)
					{
						newPosition.y -= ItemSpacing;
					}
					// Transforms are written only when the position actually differs.
					if (!NGUIMath.IsEqual(localPosition, newPosition))
					{
						child.Instance.transform.localPosition = newPosition;
					}
					itemY -= child.UIWidget.height;
					if (hasPrevious)
					{
						itemY -= ItemSpacing;
					}
					hasPrevious = true;
				}
			}
			else
			{
				// Slots stack upward from the bottom edge, starting with the last child. Example:
				// in a 400-high list, a 100-high top-anchored last child lands at -300, with its
				// bottom on -400.
				int itemY = height;
				bool hasPrevious = false;
				for (int index = _childs.Count - 1; index >= 0; index--)
				{
					DynamicControl child = _childs[index];
					if (!child.Instance)
					{
						continue;
					}
					Vector3 localPosition = child.Instance.transform.localPosition;
					if (!child.Visible)
					{
						continue;
					}
					Vector3 newPosition = child.Instance.transform.localPosition;
					newPosition.x = LeftMargin;
					newPosition.y = -itemY;
					UpdateWidgetPosition(child, ref newPosition);
					if (hasPrevious)
					{
						newPosition.y += ItemSpacing;
					}
					newPosition.y += child.UIWidget.height;
					if (!NGUIMath.IsEqual(localPosition, newPosition))
					{
						child.Instance.transform.localPosition = newPosition;
					}
					itemY -= child.UIWidget.height;
					if (hasPrevious)
					{
						itemY -= ItemSpacing;
					}
					hasPrevious = true;
				}
			}
		}
		// Raised after every scroll rebuild, even if nothing moved; the user flag is then reset.
		FireScrollPositionChanged(_scrollByUser);
		_scrollByUser = false;
	}

	/// <summary>
	/// Shifts a slot by the child's anchoring: bottom-anchored children move down their full height
	/// and centred ones half of it. Horizontally, the shift depends on how both the list and the
	/// child are anchored; for example, a centred 60-wide child in a left-anchored list moves right
	/// by 30.
	/// </summary>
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
