/*
 * Display block for bonus gold: the amount is fixed at construction and turned into bound text,
 * beside a localized label, when CreateControls runs.
 */
using UnityEngine;

public class BankAdditionalGoldBlock : DynamicControl
{
	/// <summary>
	/// Amount passed to the constructor; it is read only in CreateControls.
	/// </summary>
	private readonly float _money;
	private readonly EZData.Property<string> _privateAdditionalGoldTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateAdditionalGoldValueProperty = new EZData.Property<string>();

	public BankAdditionalGoldBlock(float money) : base("BankPanel/BankAdditionalGoldBlock")
	{
		this._money = money;
	}

	/// <summary>
	/// Each text is kept in an EZData property, exposed both as the property for binding and as a
	/// plain string accessor that reads and writes it.
	/// </summary>
	public EZData.Property<string> AdditionalGoldTextProperty { get { return this._privateAdditionalGoldTextProperty; } }

	public string AdditionalGoldText
	{
		get
		{
			return this.AdditionalGoldTextProperty.GetValue();
		}
		set
		{
			this.AdditionalGoldTextProperty.SetValue(value);
		}
	}

	public EZData.Property<string> AdditionalGoldValueProperty { get { return this._privateAdditionalGoldValueProperty; } }

	public string AdditionalGoldValue
	{
		get
		{
			return this.AdditionalGoldValueProperty.GetValue();
		}
		set
		{
			this.AdditionalGoldValueProperty.SetValue(value);
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		this.AdditionalGoldText = Language.Bank_Dialog.BonusGold;
		// Always prefixed with "+", and formatted by Helper.FormatNumberWithSeparator with 0 and a
		// comma as the separator arguments.
		this.AdditionalGoldValue = "+" + Helper.FormatNumberWithSeparator(this._money, 0, ",", false);
	}
}
