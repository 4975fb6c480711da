/*
 * The body of the update dialog. UpdateControls reads "isRequired" into IsRequired, sets the three
 * button labels and builds colour-tagged text with either the required or the optional follow-up
 * paragraph. UpdateClick opens the "url" entry if one exists. NoClick closes the dialog and
 * records the decline in UpdateDialog's static IsNotUpdateClicked. Both handlers clear
 * UpdateDialog.IsOpened, which UpdateDialog sets when it builds its controls.
 */
using EZData;
using System.Text;
using UnityEngine;

public class UpdateContent : DynamicControl
{
	private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();

	private readonly EZData.Property<bool> _privateIsRequiredProperty = new EZData.Property<bool>();

	private readonly EZData.Property<string> _privateUpdateButtonTextProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateYesButtonTextProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateNoButtonTextProperty = new EZData.Property<string>();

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

	public EZData.Property<bool> IsRequiredProperty
	{
		get
		{
			return this._privateIsRequiredProperty;
		}
	}

	public bool IsRequired
	{
		get
		{
			return this.IsRequiredProperty.GetValue();
		}
		set
		{
			this.IsRequiredProperty.SetValue(value);
		}
	}

	public EZData.Property<string> UpdateButtonTextProperty
	{
		get
		{
			return this._privateUpdateButtonTextProperty;
		}
	}

	public string UpdateButtonText
	{
		get
		{
			return this.UpdateButtonTextProperty.GetValue();
		}
		set
		{
			this.UpdateButtonTextProperty.SetValue(value);
		}
	}

	public EZData.Property<string> YesButtonTextProperty
	{
		get
		{
			return this._privateYesButtonTextProperty;
		}
	}

	public string YesButtonText
	{
		get
		{
			return this.YesButtonTextProperty.GetValue();
		}
		set
		{
			this.YesButtonTextProperty.SetValue(value);
		}
	}

	public EZData.Property<string> NoButtonTextProperty
	{
		get
		{
			return this._privateNoButtonTextProperty;
		}
	}

	public string NoButtonText
	{
		get
		{
			return this.NoButtonTextProperty.GetValue();
		}
		set
		{
			this.NoButtonTextProperty.SetValue(value);
		}
	}

	public UpdateContent() : base("Maintenance/UpdateContent")
	{
	}

	public void UpdateClick()
	{
		// Without a "url" entry nothing opens, but the flag is still cleared. This handler does
		// not close the dialog itself.
		if (this.Data.Contain("url"))
		{
			Application.OpenURL(this.Data.Get<string>("url"));
		}
		UpdateDialog.IsOpened = false;
	}

	public void NoClick()
	{
		// Closes the dialog before setting the static flags, which UpdateDialog declares and
		// shares across all instances.
		PanelManager.Back();
		UpdateDialog.IsNotUpdateClicked = true;
		UpdateDialog.IsOpened = false;
	}

	/// <summary>
	/// Appends the colour tag in place and returns the same builder; a subclass can override it.
	/// </summary>
	protected virtual StringBuilder SetMainTextColor(StringBuilder str)
	{
		return str.Append("[dca653]");
	}

	protected override void UpdateControls()
	{
		base.UpdateControls();
		// IsRequired is read without a presence check. The text branch below checks Contain first,
		// so a missing key selects the not-required paragraph.
		this.IsRequired = this.Data.Get<bool>("isRequired");
		this.UpdateButtonText = LanguageDefaults.Update.Update;
		this.YesButtonText = LanguageDefaults.Update.Yes;
		this.NoButtonText = LanguageDefaults.Update.No;
		StringBuilder stringBuilder = new StringBuilder();
		this.SetMainTextColor(stringBuilder);
		stringBuilder.AppendLine(LanguageDefaults.Update.CommonText);
		stringBuilder.AppendLine();
		if (this.Data.Contain("isRequired") && this.Data.Get<bool>("isRequired"))
		{
			stringBuilder.AppendLine(LanguageDefaults.Update.AdditionalTextWhenUpdateIsRequired);
		}
		else
		{
			stringBuilder.AppendLine(LanguageDefaults.Update.AdditionalTextWhenUpdateNotRequired);
		}
		stringBuilder.AppendLine();
		// No closing colour tag is added, so the whole text stays in the main colour.
		this.Text = stringBuilder.ToString();
	}
}
