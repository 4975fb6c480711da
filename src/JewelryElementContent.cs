/*
 * A lightweight placeholder of fixed size 152 by 206 that stores a jewel stack's type, class, name
 * and count. It builds the real JewelryElement child only on demand. Create and Remove build and
 * tear down that child and keep its click hooked to this control's OnClickEvent. The highlight
 * flag is kept here, so a recreated child shows the same selection.
 */
using System;
using UnityEngine;

public class JewelryElementContent : DynamicControl
{
	public delegate void OnClick(int type, MaterialClassType classType, int count);

	public readonly int Type;
	public readonly MaterialClassType ClassType;

	private readonly string _name;
    private readonly int _count;

    private JewelryElement _item;
    private bool _highlighted;

	public OnClick OnClickEvent;
	
	public JewelryElementContent(MaterialClassType classType, int type, string name, int count)
		: base(null)
	{
		Type = type;
		ClassType = classType;
		_name = name;
        _count = count;
	}

    public override Point PreferableSize
    {
        get { return new Point(152, 206); }
    }

	public void Create()
	{
		// Repeated calls are ignored while a child exists.
		if (_item != null)
		{
			return;
		}

        _item = new JewelryElement(ClassType, Type, _name, _count);
        _item.Selected = _highlighted;
		_item.OnClickEvent += OnClickHandler;
		AddChild(_item);
	}

	public void Highlight(bool highlight)
	{
	    // Stored even when there is no child, so the next Create applies it.
	    _highlighted = highlight;
	    if (_item != null)
	    {
            _item.Selected = highlight;
	    }
	}

	private void OnClickHandler(int type, MaterialClassType classType, int count)
	{
        OnClickEvent(type, classType, count);
	}

	public void Remove()
	{
		if (_item == null)
		{
			return;
		}

		// Unhooked before cleanup, so the discarded child no longer routes clicks here.
		_item.OnClickEvent -= OnClickHandler;
		RemoveChild(_item);
		_item.Clean();
		_item = null;
	}

    protected override void CreateControls()
    {
        base.CreateControls();

        UIWidget.pivot = UIWidget.Pivot.Center;
    }
}
