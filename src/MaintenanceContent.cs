/*
 * Builds the maintenance notice shown in the maintenance dialog. UpdateControls joins localized
 * paragraphs with colour tags into Text and sets the restart button label. A remaining-time
 * paragraph appears only when the control data holds a "time" entry, which SecondsToString turns
 * into hours and minutes. RestartClick hands control back to game start-up through the core
 * singleton.
 */
using System.Text;

public class MaintenanceContent : DynamicControl
{
	private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateButtonRestartTextProperty = new EZData.Property<string>();

	public EZData.Property<string> TextProperty
	{
		get
		{
			return this._privateTextProperty;
		}
	}

	public string Text
	{
		get
		{
			return this.TextProperty.GetValue();
		}
		set
		{
			this.TextProperty.SetValue(value);
		}
	}

	public EZData.Property<string> ButtonRestartTextProperty
	{
		get
		{
			return this._privateButtonRestartTextProperty;
		}
	}

	public string ButtonRestartText
	{
		get
		{
			return this.ButtonRestartTextProperty.GetValue();
		}
		set
		{
			this.ButtonRestartTextProperty.SetValue(value);
		}
	}

	public MaintenanceContent() : base("Maintenance/MaintenanceContent")
	{
	}

	public void RestartClick()
	{
		CoreBase.Instance.BeginGame();
	}

	/// <summary>
	/// Each colour helper appends its tag to the given builder in place and returns that builder,
	/// so a subclass can override the palette.
	/// </summary>
	protected virtual StringBuilder SetMainTextColor(StringBuilder str)
	{
		return str.Append("[dca653]");
	}

	protected virtual StringBuilder SetSecondaryTextColor(StringBuilder str)
	{
		return str.Append("[ffe49c]");
	}

	protected override void UpdateControls()
	{
		base.UpdateControls();
		StringBuilder stringBuilder = new StringBuilder();
		this.SetMainTextColor(stringBuilder);
		stringBuilder.AppendLine(LanguageDefaults.Maintenance.TextOfTechnicalWorksPart1);
		stringBuilder.AppendLine();
		stringBuilder.AppendLine(LanguageDefaults.Maintenance.TextOfTechnicalWorksPart2);
		stringBuilder.AppendLine();
		// The time paragraph is optional. Without a "time" key, only parts 1, 2, 4 and 5 are
		// written.
		if (this.Data.Contain("time"))
		{
			stringBuilder.AppendLine(LanguageDefaults.Maintenance.TextOfTechnicalWorksPart3);
			// The colour switches to secondary for the duration only and goes back to main before
			// the blank line, so part 4 starts in the main colour.
			this.SetSecondaryTextColor(stringBuilder);
			stringBuilder.AppendLine(MaintenanceContent.SecondsToString(this.Data.Get<int>("time")));
			this.SetMainTextColor(stringBuilder);
			stringBuilder.AppendLine();
		}
		stringBuilder.AppendLine(LanguageDefaults.Maintenance.TextOfTechnicalWorksPart4);
		this.SetSecondaryTextColor(stringBuilder);
		// The italic tag opens before part 5, and AppendLine puts the newline inside the italics.
		// The closing tag follows that newline.
		stringBuilder.Append("[i]");
		stringBuilder.AppendLine(LanguageDefaults.Maintenance.TextOfTechnicalWorksPart5);
		stringBuilder.Append("[/i]");
		this.Text = stringBuilder.ToString();
		this.ButtonRestartText = LanguageDefaults.Common.Restart;
	}

	private static string SecondsToString(int seconds)
	{
		// Integer division truncates. For 5430 s, hours = 1 and minutes = (5430 - 3600) / 60 = 30,
		// and any leftover seconds are dropped.
		int hours = seconds / 60 / 60;
		int minutes = (seconds - hours * 3600) / 60;
		// Under an hour, only minutes are shown, so 59 s prints as 0 minutes.
		if (hours > 0)
		{
			return string.Format("{0} {1} {2} {3}", new object[]
			{
				hours,
				LanguageDefaults.Common.TimerHour,
				minutes,
				LanguageDefaults.Common.TimerMinute
			});
		}
		return string.Format("{0} {1}", minutes, LanguageDefaults.Common.TimerMinute);
	}
}
