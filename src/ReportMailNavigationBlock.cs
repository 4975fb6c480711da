/*
 * A bar of previous, next and remove buttons whose state lives in bindable EZData properties and
 * whose clicks are passed on as events; ReportMailDialog sets the enabled flags and subscribes to
 * the events.
 */
using EZData;

public class ReportMailNavigationBlock : DynamicControl
{
	/// <summary>
	/// Copied into DeleteLabel in CreateControls, so a change has to be made before the controls
	/// are built.
	/// </summary>
	public string DeleteString = Language.Common.DeleteReport;

	public event EmptyHandler PrevClicked;

	public event EmptyHandler NextClicked;

	public event EmptyHandler RemoveClicked;

	public ReportMailNavigationBlock()
		: base("Mail/Report/Navigation")
	{
	}

	private readonly Property<string> _privateDeleteLabelProperty = new Property<string>();

	public Property<string> DeleteLabelProperty => _privateDeleteLabelProperty;

	public string DeleteLabel
	{
		get
		{
			return DeleteLabelProperty.GetValue();
		}
		set
		{
			DeleteLabelProperty.SetValue(value);
		}
	}

	private readonly Property<bool> _privateIsPrevEnabledProperty = new Property<bool>();

	public Property<bool> IsPrevEnabledProperty => _privateIsPrevEnabledProperty;

	public bool IsPrevEnabled
	{
		get
		{
			return IsPrevEnabledProperty.GetValue();
		}
		set
		{
			IsPrevEnabledProperty.SetValue(value);
		}
	}

	private readonly Property<bool> _privateIsNextEnabledProperty = new Property<bool>();

	public Property<bool> IsNextEnabledProperty => _privateIsNextEnabledProperty;

	public bool IsNextEnabled
	{
		get
		{
			return IsNextEnabledProperty.GetValue();
		}
		set
		{
			IsNextEnabledProperty.SetValue(value);
		}
	}

	private readonly Property<bool> _privateRemoveIsDisabledProperty = new Property<bool>();

	public Property<bool> RemoveIsDisabledProperty => _privateRemoveIsDisabledProperty;

	public bool RemoveIsDisabled
	{
		get
		{
			return RemoveIsDisabledProperty.GetValue();
		}
		set
		{
			RemoveIsDisabledProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Each click method plays the click sound and raises its event only when a handler is
	/// attached, so with no subscriber a click does nothing, not even the sound.
	/// </summary>
	public void PrevClick()
	{
		if (this.PrevClicked != null)
		{
			SoundManager.Instance.PlaySoundByName("click_base");
			this.PrevClicked();
		}
	}

	public void NextClick()
	{
		if (this.NextClicked != null)
		{
			SoundManager.Instance.PlaySoundByName("click_base");
			this.NextClicked();
		}
	}

	public void RemoveClick()
	{
		if (this.RemoveClicked != null)
		{
			SoundManager.Instance.PlaySoundByName("click_base");
			this.RemoveClicked();
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		DeleteLabel = DeleteString;
	}
}
