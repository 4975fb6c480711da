/*
 * Base for data-bound controls. Visibility is stored in an EZData bool property, and a real change
 * runs the Showed or Hided hook and then raises VisibleChanged. Init subscribes to language
 * changes and routes them to the LanguageChanged hook.
 */
using System;
using EZData;

public abstract class Control : Context
{
	private readonly Property<bool> _privateVisibleProperty = new Property<bool>();

	public static Action PanelClose;

	public Property<bool> VisibleProperty
	{
		get
		{
			return _privateVisibleProperty;
		}
	}

	public bool Visible
	{
		get
		{
			return VisibleProperty.GetValue();
		}
		set
		{
			// Reads the previous value first, so setting the same value still stores it but skips
			// the hooks and the event.
			bool visible = Visible;
			VisibleProperty.SetValue(value);
			if (visible != value)
			{
				ToggleVisible(value);
			}
		}
	}

	public event EmptyHandler VisibleChanged;

	public virtual void Init()
	{
		LanguageInitializer.LanguageChanged += LanguageChangedHandler;
	}

	public void ToggleVisible()
	{
		Visible = !Visible;
	}

	protected void ToggleVisible(bool visible)
	{
		if (visible)
		{
			Showed();
		}
		else
		{
			Hided();
		}
		if (this.VisibleChanged != null)
		{
			this.VisibleChanged();
		}
	}

	protected virtual void Showed()
	{
	}

	protected virtual void Hided()
	{
		if (PanelClose != null)
		{
			PanelClose();
		}
	}

	private void LanguageChangedHandler()
	{
		LanguageChanged();
	}

	protected virtual void LanguageChanged()
	{
	}
}
