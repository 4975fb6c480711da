/*
 * Shows a store item with buy and apply buttons, a price, and an optional bonus block listing
 * chest contents or city skin boosts. CreateControls sets the state, the initial visibility and
 * the competition subscription, which Clean removes. UpdateData and UpdateUserData recompute the
 * apply button from the owned count and add the 220 spacer once when the item has bonus content.
 * The bonus block is created on demand, then only hidden, shown and refilled.
 */
using System;
using System.Collections.Generic;
using DictionaryInfo;
using UnityEngine;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class ShopItem : BuyableItem
{
    #region Properties

    private readonly Property<string> _privateUseButtonTextProperty = new Property<string>();
    public Property<string> UseButtonTextProperty => _privateUseButtonTextProperty;
    public string UseButtonText
    {
        get
        {
            return UseButtonTextProperty.GetValue();
        }

        set
        {
            UseButtonTextProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateUseButtonVisibleProperty = new Property<bool>();
    public Property<bool> UseButtonVisibleProperty => _privateUseButtonVisibleProperty;
    public bool UseButtonVisible
    {
        get
        {
            return UseButtonVisibleProperty.GetValue();
        }

        set
        {
            UseButtonVisibleProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateBuyButtonTextProperty = new Property<string>();
    public Property<string> BuyButtonTextProperty => _privateBuyButtonTextProperty;
    public string BuyButtonText
    {
        get
        {
            return BuyButtonTextProperty.GetValue();
        }

        set
        {
            BuyButtonTextProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateBuyButtonVisibleProperty = new Property<bool>();
    public Property<bool> BuyButtonVisibleProperty => _privateBuyButtonVisibleProperty;
    public bool BuyButtonVisible
    {
        get
        {
            return BuyButtonVisibleProperty.GetValue();
        }

        set
        {
            BuyButtonVisibleProperty.SetValue(value);
        }
    }
    #endregion

	protected ShopItemBonusBlock _bonusBlock;
	/// <summary>
	/// Spacer above the bonus block; it stays once added, even when the block is later hidden.
	/// </summary>
	protected VBorderSpacingControl _spacing;

	public ShopItem(string prefabName = "GameItem") : base (prefabName)
	{
		// Заполняется игровым предметом (Feed, Bath, ...)
	}

	public override Transform ContentTransform
	{
		get
		{
			// Children are placed under InnerContent rather than under the root object.
			return InnerContent.transform;
		}
	}
	
	public override Point PreferableSize
	{
		get
		{
			// While InnerContent is inactive in the hierarchy, the widget's own size is reported
			// instead of the layout size.
			if (!InnerContent.activeInHierarchy)
			{
				return new Point(UIWidget.width, UIWidget.height);
			}
			// Example: a visible bonus block of height 90 gives 768 by 321.
			int y = _bonusBlock != null && _bonusBlock.Visible ? _bonusBlock.PreferableSize.Y : 0;
			return new Point(768, 231 + y);
		}
	}
	
	public override void LoadImage()
	{
		base.LoadImage();
		// Bonus images need this explicit call because AutoLoadImage is false.
		if (Item != null && _bonusBlock != null && _bonusBlock.Visible)
		{
			_bonusBlock.LoadImage();
		}
	}
	
	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.CompetitionsManager.Changed -= CompetitionsChangedHandler;
	}

	protected override void CreateControls()
	{
		AutoLoadImage = false;
		base.CreateControls();
		// State and visibility are set after base creation; subclasses change the initial buttons
		// by overriding InitVisibility.
		State = 1;
		InitVisibility();
		CoreBase.Game.CompetitionsManager.Changed += CompetitionsChangedHandler;
	}

    /// <summary>
    /// Установить отступ для бонусных вещей 
    /// </summary>
	protected virtual void SetTopSize()
	{
		// The guard keeps a single spacer even though UpdateData and UpdateUserData both call
		// this.
		if (_spacing == null)
		{
			_spacing = new VBorderSpacingControl(220);
			AddChild(_spacing, -1);
		}
	}

	protected override void UpdateData()
	{
		base.UpdateData();
		// Apply shows only for a shop-usable item with a positive count; with a count of 0 only
		// buying remains.
		UseButtonVisible = (Item != null && Item.IsUseShop && Count > 0);
		if (Item != null)
		{
            // Left unchanged when Item is null.
            MassiveActionAvailable = Item.MultyApply && !TutorialManager.Instance.IsTutorialActive;
		}
		BuyButtonText = Language.Common.Buy;
		UseButtonText = Language.Common.Apply;
		if (Instance)
		{
			if (Item != null && (Item.ChestItems.Count > 0 || Item.Type == ItemType.CityTemplate))
            {
                SetTopSize();
                if (_bonusBlock == null)
                {
                    _bonusBlock = IoCSetup.Resolve<ShopItemBonusBlock>(new object[0]);
                    AddChild(_bonusBlock, -1);
                }
                else
                {
                    _bonusBlock.Visible = true;
                }
                // Cleared before refilling so repeated updates do not duplicate entries.
                _bonusBlock.CleanChilds();
                if (Item.Type != ItemType.CityTemplate)
				{
					_bonusBlock.FillItems(Item.ChestItems, AutoLoadImage);
				}
				else
				{
					// City templates show the boosts of the skin with id Item.Value.
					var boosts = CoreBase.Game.Dictionary.CitySkins[Item.Value].Boosts;
					_bonusBlock.FillBoosts(boosts, AutoLoadImage);
				}
			}
			else if (_bonusBlock != null)
			{
				// Hidden rather than removed, so PreferableSize drops its height.
				_bonusBlock.Visible = false;
			}
			UpdateCompetitionBonus();
		}
	}
	
	protected override void UpdateUserData()
    {
        base.UpdateUserData();
        // Recomputed here because the owned count can change without a full data update.
        UseButtonVisible = (Item != null && Item.IsUseShop && Count > 0);
        if (Item != null && (Item.ChestItems.Count > 0 || Item.Type == ItemType.CityTemplate))
        {
            SetTopSize();
        }
    }

	protected virtual void InitVisibility()
	{
		BuyButtonVisible = true;
		PriceVisible = true;
    }

    private void UpdateCompetitionBonus()
    {
        int value = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.GoldProduction);
        // The badge shows only after the forced tutorial, for RatesSilver items, with a positive
        // gold production bonus.
        CompetitionBonus = TutorialManager.Instance.ForceTutorialFinished && Item != null && Item.Type == ItemType.RatesSilver && value > 0;        
        CompetitionBonusValue = String.Format("+{0}", Helper.FormatPercent(value.ToString()));

    }

    private void CompetitionsChangedHandler()
    {
        UpdateCompetitionBonus();
    }
}
