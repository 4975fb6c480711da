/*
 * Builds the detailed view of one bank offer from the ProposalData given to the constructor.
 * CreateControls fills the bound EZData properties: offer type, formatted money, bonus percentage
 * text, coin icon name and banner. It then appends child controls in order: an optional extra-gold
 * block, the first BankOfferReward present as a highlighted item, the other reward presents, and
 * every remaining present as a BankBonusItem. The two virtual methods let subclasses change the
 * bonus percentage text and the extra-gold block. PreferableSize is measured from the built
 * children, so it reflects content only after CreateControls has run.
 */
using EZData;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class BankOfferDetailInfoControl : DynamicControl
{
	public BankOfferDetailInfoControl(ProposalData proposalData, string prefabName = "BankPanel/SpecialOffer/BankOfferDetailInfoControl") : base(prefabName)
	{
		_proposalData = proposalData;
	}

	protected readonly ProposalData _proposalData;

	#region BannerImage property

	public EZData.Property<Texture2D> BannerImageProperty { get { return _privateBannerImageProperty; } }
	private readonly EZData.Property<Texture2D> _privateBannerImageProperty = new EZData.Property<Texture2D>();

	public Texture2D BannerImage { get { return BannerImageProperty.GetValue(); } set { BannerImageProperty.SetValue(value); } }
	#endregion
	#region BannerImageVisible property

	public EZData.Property<bool> BannerImageVisibleProperty { get { return _privateBannerImageVisibleProperty; } }
	private readonly EZData.Property<bool> _privateBannerImageVisibleProperty = new EZData.Property<bool>();

	public bool BannerImageVisible { get { return BannerImageVisibleProperty.GetValue(); } set { BannerImageVisibleProperty.SetValue(value); } }
	#endregion
	#region MoneyValue property

	public EZData.Property<string> MoneyValueProperty { get { return _privateMoneyValueProperty; } }
	private readonly EZData.Property<string> _privateMoneyValueProperty = new EZData.Property<string>();

	public string MoneyValue { get { return MoneyValueProperty.GetValue(); } set { MoneyValueProperty.SetValue(value); } }
	#endregion
	#region AdditionalMoney property

	public EZData.Property<string> AdditionalMoneyProperty { get { return _privateAdditionalMoneyProperty; } }
	private readonly EZData.Property<string> _privateAdditionalMoneyProperty = new EZData.Property<string>();

	public string AdditionalMoney { get { return AdditionalMoneyProperty.GetValue(); } set { AdditionalMoneyProperty.SetValue(value); } }
	#endregion
	#region AdditionalPercentage property

	public EZData.Property<string> AdditionalPercentageProperty { get { return _privateAdditionalPercentageProperty; } }
	private readonly EZData.Property<string> _privateAdditionalPercentageProperty = new EZData.Property<string>();

	public string AdditionalPercentage { get { return AdditionalPercentageProperty.GetValue(); } set { AdditionalPercentageProperty.SetValue(value); } }
	#endregion
	#region AdditionalPercentageText property

	public EZData.Property<string> AdditionalPercentageTextProperty { get { return _privateAdditionalPercentageTextProperty; } }
	private readonly EZData.Property<string> _privateAdditionalPercentageTextProperty = new EZData.Property<string>();

	public string AdditionalPercentageText { get { return AdditionalPercentageTextProperty.GetValue(); } set { AdditionalPercentageTextProperty.SetValue(value); } }
	#endregion
	#region CoinsQuantityIcon property

	public EZData.Property<string> CoinsQuantityIconProperty { get { return _privateCoinsQuantityIconProperty; } }
	private readonly EZData.Property<string> _privateCoinsQuantityIconProperty = new EZData.Property<string>();

	public string CoinsQuantityIcon { get { return CoinsQuantityIconProperty.GetValue(); } set { CoinsQuantityIconProperty.SetValue(value); } }
	#endregion
	#region OfferType property

	public EZData.Property<int> OfferTypeProperty { get { return _privateOfferTypeProperty; } }
	private readonly EZData.Property<int> _privateOfferTypeProperty = new EZData.Property<int>();

	public int OfferType { get { return OfferTypeProperty.GetValue(); } set { OfferTypeProperty.SetValue(value); } }
	#endregion

	/// <summary>
	/// Children are looked up under the "childs" node of the prefab instance, and PreferableSize
	/// measures that same node.
	/// </summary>
	public override Transform ContentTransform { get { return Instance.transform.Find("childs"); } }
	public override Point PreferableSize
	{
		get
		{
			// Width is fixed and height is the content bounds plus a fixed 554. Example: content
			// 300.4 tall rounds to 300, giving 768 x 854.
			var bounds = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform);
			return new Point(768, Mathf.RoundToInt(bounds.size.y) + 554);
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// The bound property is an int, so the ProposalType is stored as its integer value.
		OfferType = (int)_proposalData.Type;
		UpdateBannerImage();
		MoneyValue = Helper.FormatNumberWithSeparator(_proposalData.Money);
		AdditionalPercentageText = Language.Bank_Dialog.SpecialBonus;
		SetAdditionalPercentageValue();
		// IconId 0 falls back to 1, so an offer without an icon shows "icon_1", while IconId 5
		// gives "icon_5".
		var iconId = _proposalData.IconId != 0 ? (int)_proposalData.IconId : 1;
		CoinsQuantityIcon = "icon_" + iconId;
		AddAdditionalGoldBlock();
		// First pass: the main present is the first present whose dictionary item is a
		// BankOfferReward. A present whose ItemId is missing from the dictionary is never picked.
		var presents = _proposalData.Presents.List;
		PresentData mainProposalPresent = null;
		for (var i = 0; i < presents.Count; i++)
		{
			var present = presents[i];
			DictionaryInfo.Item itemData;
			if (CoreBase.Game.Dictionary.Items.TryGetValue(present.ItemId, out itemData))
				if (itemData.Type == ItemType.BankOfferReward)
				{
					mainProposalPresent = present;
					break;
				}
		}
		if (mainProposalPresent != null)
		{
			// The main present is placed ahead of all other presents, with 6 of padding above and
			// below.
			AddChild(new VBorderSpacingControl(6));
			AddChild(new BankSpecialItemControl(mainProposalPresent));
			AddChild(new VBorderSpacingControl(6));
		}
		for (var i = 0; i < presents.Count; i++)
		{
			var present = presents[i];
			// Skips the main present and also any later present that shares its ItemId.
			if (mainProposalPresent != null && mainProposalPresent.ItemId == present.ItemId)
				continue;
			DictionaryInfo.Item itemData;
			if (CoreBase.Game.Dictionary.Items.TryGetValue(present.ItemId, out itemData) && itemData.Type == ItemType.BankOfferReward)
			{
				// When extra gold is shown, each further reward item gets a 6 spacer before it and
				// is added with 2 as the second argument instead of 0.
				if (_proposalData.AdditionalMoney > 0)
					AddChild(new VBorderSpacingControl(6));
				AddChild(new BankSpecialItemControl(present), _proposalData.AdditionalMoney > 0 ? 2 : 0);
			}
			else
			{
				((BankBonusItem)AddChild(IoCSetup.Resolve<BankBonusItem>(present, true))).UpdateImage();
			}
		}
	}

	protected virtual void SetAdditionalPercentageValue()
	{
		// The bonus money is wrapped in an NGUI color tag, followed by the percentage in
		// parentheses. Both numbers go through the separator formatter, and the percentage then
		// also goes through FormatPercent.
		AdditionalPercentage = string.Format("[FFBD30]{0}[-] ({1})", Helper.FormatNumberWithSeparator(_proposalData.AdditionalPercentageMoney),
		                                     Helper.FormatPercent(Helper.FormatNumberWithSeparator(_proposalData.AdditionalPercentage)));
	}

	protected virtual void AddAdditionalGoldBlock()
	{
		// Zero or negative AdditionalMoney adds no block.
		if (_proposalData.AdditionalMoney > 0)
			AddChild(new BankAdditionalGoldBlock(_proposalData.AdditionalMoney));
	}

	void UpdateBannerImage()
	{
		// The banner stays hidden when there is no proposal, a texture is already set, or there is
		// no URL, so an existing texture is not fetched again.
		if (_proposalData == null || BannerImage != null || string.IsNullOrEmpty(_proposalData.ImgUrl))
			BannerImageVisible = false;
		else
		{
			// The banner is shown before the download finishes. LoadWebTexture writes the texture
			// into BannerImageProperty, and the callback hides the banner again if the result is
			// null.
			BannerImageVisible = true;
			Helper.LoadWebTexture(_proposalData.ImgUrl, BannerImageProperty, d =>
			{
				BannerImageVisible = d != null;
			}, this, true);
		}
	}
}
