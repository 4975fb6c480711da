/*
 * Displays an owned item with either an apply button or a warning that it cannot be used from the
 * store. It also shows a bonus block, always created and filled from chest contents or city skin
 * boosts. CreateControls builds the spacer and the hidden bonus block and subscribes to
 * competition changes, which Clean removes. UpdateData refills the block and recomputes the
 * gold-production competition badge; item change events are filtered to this item's id, and a
 * Remove event cleans the item.
 */
using EZData;
using System;
using Braredex.Vikings.Server.API.Dictionary;

public class InventoryItem : BaseItem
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
    private readonly Property<bool> _privateUseWarningVisibleProperty = new Property<bool>();
    public Property<bool> UseWarningVisibleProperty => _privateUseWarningVisibleProperty;
    public bool UseWarningVisible
    {
        get
        {
            return UseWarningVisibleProperty.GetValue();
        }

        set
        {
            UseWarningVisibleProperty.SetValue(value);
        }
    }
    #endregion

    protected ShopItemBonusBlock _bonusBlock;
	
	public InventoryItem(string prefabName = "GameItem"): base (prefabName)
	{
		// Заполняется игровым предметом (Feed, Bath, ...)
	}
	
	public override Point PreferableSize
	{
		get
		{
			// Adds the full bonus block height while it is visible; for example, a height of 120
			// gives 768 by 348.
			int y = _bonusBlock != null && _bonusBlock.Visible ? _bonusBlock.PreferableSize.Y : 0;
			return new Point(768, 228 + y);
		}
	}
	
	public override void LoadImage()
	{
		base.LoadImage();
		// Needed because AutoLoadImage is false, so bonus images load only through an explicit
		// LoadImage call.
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
	
	protected override void ItemsChangedHandler(UpdateTypes type, System.Collections.Generic.List<int> list)
	{
		// Ignores changes to other items and calls made with no item set; the list must not be
		// null.
		if (Item == null || !list.Contains(Item.Id))
		{
			return;
		}
		base.ItemsChangedHandler(type, list);
		// A removal cleans this item after the base handling.
		if (type == UpdateTypes.Remove)
		{
			Clean();
		}
	}

    /// <summary>
    /// Установить допонительный отступ для информации о предмете
    /// </summary>
	protected virtual void SetTopSize()
	{
		// Subclasses can override this to change or drop the 220 spacer placed above the bonus
		// block.
		AddChild(new VBorderSpacingControl(220), -1);
	}
	
	protected override void CreateControls()
	{
		// Set before base.CreateControls, so it is already false while the base setup runs.
		AutoLoadImage = false;
		base.CreateControls();
		SetTopSize();
		_bonusBlock = IoCSetup.Resolve<ShopItemBonusBlock>(new object[0]);
		AddChild(_bonusBlock, -1);
		// Created once and hidden until UpdateData finds chest contents or a city template.
		_bonusBlock.Visible = false;
		State = 2;
		CoreBase.Game.CompetitionsManager.Changed += CompetitionsChangedHandler;
	}
	
	protected override void UpdateData()
	{
		base.UpdateData();
		if (Item == null)
		{
			return;
		}
		UseButtonText = Language.Common.Apply;
		UseFromStore = Language.Items_Store_Dialog.YouCantUseFromStore;
		// Exactly one of the apply button and the warning is shown, based on IsUseShop.
		UseButtonVisible = Item.IsUseShop;
		UseWarningVisible = !Item.IsUseShop;
		// Bulk apply needs a multi-apply item, a visible apply button and no active tutorial.
		MassiveActionAvailable = Item.MultyApply && UseButtonVisible && !TutorialManager.Instance.IsTutorialActive;
		if (_bonusBlock != null && Instance)
		{
			_bonusBlock.CleanChilds();
			_bonusBlock.Visible = (Item != null && (Item.ChestItems.Count > 0 || Item.Type == ItemType.CityTemplate));
			if (_bonusBlock.Visible)
			{
				if (Item.Type != ItemType.CityTemplate)
				{
					_bonusBlock.FillItems(Item.ChestItems, AutoLoadImage);
				}
				else
				{
					// City templates list the boosts of the skin whose id is Item.Value instead of
					// chest contents.
					var boosts = CoreBase.Game.Dictionary.CitySkins[Item.Value].Boosts;
					_bonusBlock.FillBoosts(boosts, AutoLoadImage);
				}
			}
			UpdateCompetitionBonus();
		}
	}
	
	private void UpdateCompetitionBonus()
	{
        int value = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.GoldProduction);
		// The badge shows only after the forced tutorial, for RatesSilver items, and with a
		// positive bonus. The text is built either way: 15 gives "+" followed by FormatPercent of
		// "15".
		CompetitionBonus = TutorialManager.Instance.ForceTutorialFinished && Item != null && Item.Type == ItemType.RatesSilver && value > 0;
		CompetitionBonusValue = String.Format("+{0}", Helper.FormatPercent(value.ToString()));
	}
	
	private void CompetitionsChangedHandler()
	{
		UpdateCompetitionBonus();
	}
}
