/*
 * Row of Apply, Buy-and-apply and Cancel buttons for a mass speedup. The owner sets Mode, calls
 * UpdateData to show the one action button matching it, and listens to the three events. Either
 * action click raises its own event and then the cancel event, so a cancel listener also runs
 * after every use.
 */
using UnityEngine;
using UnityEngine.Events;

public class MassiveSpeedupButtonsBlock : DynamicControl
{
	private readonly EZData.Property<string> _privateUseButtonTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateBuyAndUseButtonTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateCancelButtonTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<bool> _privateMassiveSpeedupButtonsVisibleProperty = new EZData.Property<bool>();
	private readonly EZData.Property<bool> _privateUseButtonVisibleProperty = new EZData.Property<bool>();
	private readonly EZData.Property<bool> _privateBuyAndUseButtonVisibleProperty = new EZData.Property<bool>();
	public event UnityAction OnCancel;
	public event UnityAction OnUse;
	public event UnityAction OnBuyAndUse;
	/// <summary>
	/// Only Use and BuyAndUse show a button in UpdateData; any other value hides both action
	/// buttons.
	/// </summary>
	public MassiveActionConst.Mode Mode;
	
	public MassiveSpeedupButtonsBlock()
		: base("MassiveSpeedupButtons")
	{
		ExcludeFromLayout = true;
	}

	/// <summary>
	/// Each text and visibility value lives in an EZData property for binding, with a plain
	/// accessor reading and writing the same property.
	/// </summary>
	public EZData.Property<string> UseButtonTextProperty { get { return this._privateUseButtonTextProperty; } }

	public string UseButtonText
	{
		get
		{
			return this.UseButtonTextProperty.GetValue();
		}
		set
		{
			this.UseButtonTextProperty.SetValue(value);
		}
	}

	public EZData.Property<string> BuyAndUseButtonTextProperty { get { return this._privateBuyAndUseButtonTextProperty; } }

	public string BuyAndUseButtonText
	{
		get
		{
			return this.BuyAndUseButtonTextProperty.GetValue();
		}
		set
		{
			this.BuyAndUseButtonTextProperty.SetValue(value);
		}
	}

	public EZData.Property<string> CancelButtonTextProperty { get { return this._privateCancelButtonTextProperty; } }

	public string CancelButtonText
	{
		get
		{
			return this.CancelButtonTextProperty.GetValue();
		}
		set
		{
			this.CancelButtonTextProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Not set anywhere in this class; its value comes from outside.
	/// </summary>
	public EZData.Property<bool> MassiveSpeedupButtonsVisibleProperty { get { return this._privateMassiveSpeedupButtonsVisibleProperty; } }

	public bool MassiveSpeedupButtonsVisible
	{
		get
		{
			return this.MassiveSpeedupButtonsVisibleProperty.GetValue();
		}
		set
		{
			this.MassiveSpeedupButtonsVisibleProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> UseButtonVisibleProperty { get { return this._privateUseButtonVisibleProperty; } }

	public bool UseButtonVisible
	{
		get
		{
			return this.UseButtonVisibleProperty.GetValue();
		}
		set
		{
			this.UseButtonVisibleProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> BuyAndUseButtonVisibleProperty { get { return this._privateBuyAndUseButtonVisibleProperty; } }

	public bool BuyAndUseButtonVisible
	{
		get
		{
			return this.BuyAndUseButtonVisibleProperty.GetValue();
		}
		set
		{
			this.BuyAndUseButtonVisibleProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Must be called after Mode changes; assigning Mode alone does not touch visibility.
	/// </summary>
	public void UpdateData()
	{
		this.UseButtonVisible = ( this.Mode == MassiveActionConst.Mode.Use );
		this.BuyAndUseButtonVisible = ( this.Mode == MassiveActionConst.Mode.BuyAndUse );
	}
	
	protected override void CreateControls()
	{
		base.CreateControls();
		this.UseButtonText = Language.Common.Apply;
		this.BuyAndUseButtonText = Language.Common.BuyAndApply;
		this.CancelButtonText = Language.Common.Cancel;
	}

	public void CancelButtonClick()
	{
		// Events are raised only when at least one handler is attached.
		if (this.OnCancel != null) {
			this.OnCancel();	
		}
	}

	public void UseButtonClick()
	{
		if ( this.OnUse != null ) {
			this.OnUse();
		}

		// Cancel fires after OnUse, so a handler that closes the block on cancel also runs after
		// applying.
		this.CancelButtonClick();
	}

	public void BuyAndUseButtonClick()
	{
		if ( this.OnBuyAndUse != null ) {
			this.OnBuyAndUse();
		}

		this.CancelButtonClick();
	}
}
