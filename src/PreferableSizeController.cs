/*
 * Computes a preferred width and height for a DynamicControl. Each side chooses between measured
 * control bounds, content bounds plus Const, zero, a constant, or an NCalc expression. GetSize
 * measures bounds only when some side needs them, then passes each side through CalculateSize.
 * With Cache set, every call after the first returns the stored size until Reset. Names added
 * through SetParameter are copied into every Function expression before it is evaluated.
 */
using System;
using System.Collections.Generic;
using Data;
using UnityEngine;

public class PreferableSizeController : MonoBehaviour
{
	public enum SizeType
	{
		Control,
		Content,
		Flexible,
		Const,
		Function
	}

	[Serializable]
	public class SideSize
	{
		public SizeType Type;

		public NCalc.Expression FunctionExpression;

		/// <summary>
		/// Used as is for Const sides, and added to the measured content size for Content sides.
		/// </summary>
		public int Const = 768;

		/// <summary>
		/// NCalc text; it can use ChildCount, ControlSize, ContentSize and any names given to
		/// SetParameter.
		/// </summary>
		public string Function = "ControlSize";
	}

	[SerializeField]
	public bool Cache;

	[SerializeField]
	public SideSize Width = new SideSize();

	[SerializeField]
	public SideSize Height = new SideSize();

	private Point _cachedSize;

	private bool _isFirstRequest = true;

	private Dictionary<string, object> _parameters;

	public Point GetSize(DynamicControl control)
	{
		if (Cache && !_isFirstRequest)
		{
			return _cachedSize;
		}
		_isFirstRequest = false;
		bool boundsRequired = IsBoundsRequired(Width) || IsBoundsRequired(Height);
		bool contentBoundsRequired = IsContentBoundsRequired(Width) || IsContentBoundsRequired(Height);
		Bounds controlBounds = default(Bounds);
		Bounds contentBounds = default(Bounds);
		// A null control leaves both bounds at their defaults, so measured sizes come out as zero.
		if (boundsRequired && control != null)
		{
			controlBounds = NGUIMath.CalculateRelativeWidgetBounds(control.Instance.transform);
		}
		if (contentBoundsRequired && control != null)
		{
			contentBounds = NGUIMath.CalculateRelativeWidgetBounds(control.ContentTransform);
		}
		int width = CalculateSize(control, Width, controlBounds.size.x, contentBounds.size.x);
		int height = CalculateSize(control, Height, controlBounds.size.y, contentBounds.size.y);
		_cachedSize = new Point(width, height, 0);
		return _cachedSize;
	}

	public void Reset()
	{
		_cachedSize = new Point();
		_isFirstRequest = true;
		// Clearing the expressions makes the next Function evaluation parse them again from the
		// Function strings.
		_parameters = null;
		Width.FunctionExpression = null;
		Height.FunctionExpression = null;
	}

	public void SetParameter(string name, object value)
	{
		if (_parameters == null)
		{
			_parameters = new Dictionary<string, object>();
		}
		_parameters[name] = value;
	}

	private bool IsBoundsRequired(SideSize size)
	{
		switch (size.Type)
		{
		case SizeType.Control:
			return true;
		case SizeType.Function:
			// A plain substring test: any Function text containing ControlSize causes the control
			// to be measured.
			return size.Function.Contains("ControlSize");
		default:
			return false;
		}
	}

	private bool IsContentBoundsRequired(SideSize size)
	{
		switch (size.Type)
		{
		case SizeType.Content:
			return true;
		case SizeType.Function:
			return size.Function.Contains("ContentSize");
		default:
			return false;
		}
	}

	private int CalculateSize(DynamicControl control, SideSize size, float controlSize, float contentSize)
	{
		switch (size.Type)
		{
		case SizeType.Control:
			return Mathf.RoundToInt(controlSize);
		case SizeType.Content:
			// Example: content 100.4 wide with Const 20 rounds to 120.
			return Mathf.RoundToInt(contentSize + (float)size.Const);
		case SizeType.Flexible:
			return 0;
		case SizeType.Const:
			return size.Const;
		case SizeType.Function:
		{
			if (size.FunctionExpression == null)
			{
				// The parsed expression is kept on the SideSize and reused, so later edits to
				// Function take effect only after Reset.
				size.FunctionExpression = new NCalc.Expression(size.Function);
			}
			size.FunctionExpression.Parameters["ChildCount"] = ((control != null) ? control.ChildCount : 0);
			size.FunctionExpression.Parameters["ControlSize"] = controlSize;
			size.FunctionExpression.Parameters["ContentSize"] = contentSize;
			if (_parameters != null)
			{
				foreach (KeyValuePair<string, object> parameter in _parameters)
				{
					size.FunctionExpression.Parameters[parameter.Key] = parameter.Value;
				}
			}
			// Results that are not int, float, double or decimal yield 0; a double of 12.5 becomes
			// 12, because RoundToInt rounds halves to even.
			object evaluated = size.FunctionExpression.Evaluate();
			int result = 0;
			if (evaluated is int)
			{
				result = (int)evaluated;
			}
			else if (evaluated is float)
			{
				result = Mathf.RoundToInt((float)evaluated);
			}
			else if (evaluated is double)
			{
				result = Mathf.RoundToInt((float)(double)evaluated);
			}
			else if (evaluated is decimal)
			{
				result = Mathf.RoundToInt((float)(decimal)evaluated);
			}
			return result;
		}
		default:
			return 0;
		}
	}
}
