/*
 * Shows the rewards granted by a promo code, taken from CoreBase.Game.User.PromoAwardPresents.
 * Money presents are summed into one formatted Money label, and IsActive shows or hides that
 * label. Every other present becomes a BankBonusItem tile in scrolling rows of six. Each tile is
 * registered with a hint, and _items maps the hint target Id back to its tile. ItemClickHandler
 * uses that map to show the clicked present's description and quantity. CloseClick returns to the
 * previous panel.
 */
using System.Collections.Generic;
using EZData;
using Braredex.Vikings;
using UnityEngine;

[Dynamic("Promocode/PromoReward")]
public class PromocodeRewardContent : DynamicControl
{
	private readonly EZData.Property<bool> _privateIsActiveProperty = new EZData.Property<bool>();
	public Property<bool> IsActiveProperty
	{
		get { return _privateIsActiveProperty; }
	}

	public bool IsActive
	{
		get { return IsActiveProperty.GetValue(); }
		set { IsActiveProperty.SetValue(value); }
	}

	private readonly EZData.Property<string> _privateMoneyProperty = new EZData.Property<string>();
	public Property<string> MoneyProperty
	{
		get { return _privateMoneyProperty; }
	}

	public string Money
	{
		get { return MoneyProperty.GetValue(); }
		set { MoneyProperty.SetValue(value); }
	}

	private readonly EZData.Property<Texture2D> _privateAwardTextureProperty = new EZData.Property<Texture2D>();
	public Property<Texture2D> AwardTextureProperty
	{
		get { return _privateAwardTextureProperty; }
	}

	public Texture2D AwardTexture
	{
		get { return AwardTextureProperty.GetValue(); }
		set { AwardTextureProperty.SetValue(value); }
	}

	/// <summary>
	/// Children are parented under the prefab's "Container" child rather than its root.
	/// </summary>
	public override Transform ContentTransform
	{
		get { return Instance.transform.Find("Container"); }
	}

	public override Point PreferableSize
	{
		// Fixes the preferred width at 768; the other two components are zero.
		get { return new Point(768, 0, 0); }
	}

	Scroll _scroll;
	HintControl _hint;
	/// <summary>
	/// Keyed by hint target Id so ItemClickHandler can find the clicked tile.
	/// </summary>
	Dictionary<int, BankBonusItem> _items;

	/// <summary>
	/// Running total of all money presents; only the loop in CreateControls adds to it.
	/// </summary>
	int _moneyValue = 0;

	public PromocodeRewardContent()
		: base("Promocode/PromoReward")
	{}

	public void CloseClick()
	{
		PanelManager.Back();
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		SoundManager.Instance.PlaySoundByName("promo_right", string.Empty); 

        SetImage(AwardTextureProperty, CoreBase.Game.Dictionary.ClientSettings.PromoAwardIllustration, false);

		_scroll = new Scroll();
		_items = new Dictionary<int, BankBonusItem>();
		AddChild(_scroll);

		_hint = new HintControl(_scroll.Instance, 50);

		int count = 0;
		// The first row is added both to this control and to the scroll.
		DynamicControl horizontalLayout = AddChild(new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl"));
		_scroll.AddChild(horizontalLayout);

		for (int i = 0; i < CoreBase.Game.User.PromoAwardPresents.Count; i++)
		{
			Data.PresentData item = CoreBase.Game.User.PromoAwardPresents[i];

			if (item.Type != Braredex.Vikings.Server.API.Dictionary.PresentType.Money)
			{
				BankBonusItem bonusItem = (BankBonusItem) horizontalLayout.AddChild(new BankBonusItem(item, false));
				bonusItem.UpdateImage();

				_hint.RegisterTarget(bonusItem.Instance, bonusItem.Instance, Parent, ItemClickHandler, null, 5f, -1, 720);
				// Relies on RegisterTarget appending the new target last, so the last entry's Id
				// belongs to this tile.
				_items.Add(_hint.Targets[_hint.Targets.Count - 1].Id, bonusItem);

				++count;

				// After every sixth tile, a spacer row and then a fresh row are added. For
				// example, 7 non-money presents give a row of 6, a spacer, and a row of 1.
				if (count % 6 == 0)
				{
					horizontalLayout = _scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl"));
					horizontalLayout.AddChild(new VBorderSpacingControl(8));
					horizontalLayout = _scroll.AddChild(new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl"));
				}
			}
			else
			{
				_moneyValue += item.Value;
			}
		}

		// Money is shown only when the summed value is non-zero.
		if (_moneyValue != 0)
		{
			IsActive = true;
			Money = Helper.FormatNumberWithSeparator(_moneyValue, 0, ",", false);
		}
		else
		{
			IsActive = false;
		}

		// Defers Update by one frame so layout runs after all tiles are added.
		Helper.Wait1Frame(Update);
	}

	void ItemClickHandler()
	{
		// Clicks arriving after _hint is cleared are ignored.
		if (_hint == null)
			return;

		// The indexer throws if the active target was not registered in CreateControls.
		BankBonusItem bonusItem = _items[_hint.ActiveTarget.Id];

		PanelData data = new PanelData();

		// Description and quantity are wrapped in bracketed color tags, each closed by "[-]". For
		// example, a present with Value 3 ends in " x3".
		data.Set("text", "[FFE49C]" + BankOffer.GetPresentDescription(bonusItem.PresentData) + "[-][FEDF03] x" + bonusItem.PresentData.Value + "[-]");
		// The hint is shifted by the scroll's absolute Y offset so it lines up with scrolled
		// tiles.
		data.Set("offset", new Vector3(0, _scroll.AbsoluteYOffset, 0));

		_hint.SetData(data);
	}
}
