/*
 * Shows a resource item that is either applied from stock or bought and applied at once, depending
 * on the owned count. UpdateData sets the resource state, button texts and the competition badge.
 * UpdateUserData first runs the base price update, then switches between the apply button and the
 * buy-and-apply button with price. Competition changes are subscribed in CreateControls and
 * removed in Clean.
 */
using System;
using UnityEngine;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class ResourceItem : BuyableItem
{
    #region Properties

    private readonly Property<bool> _privateBuyAndUseButtonVisibleProperty = new Property<bool>();
    public Property<bool> BuyAndUseButtonVisibleProperty => _privateBuyAndUseButtonVisibleProperty;
    public bool BuyAndUseButtonVisible
    {
        get
        {
            return BuyAndUseButtonVisibleProperty.GetValue();
        }

        set
        {
            BuyAndUseButtonVisibleProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateBuyAndUseButtonTextProperty = new Property<string>();
    public Property<string> BuyAndUseButtonTextProperty => _privateBuyAndUseButtonTextProperty;
    public string BuyAndUseButtonText
    {
        get
        {
            return BuyAndUseButtonTextProperty.GetValue();
        }

        set
        {
            BuyAndUseButtonTextProperty.SetValue(value);
        }
    }
    private readonly Property<GameObject> _privateUseButtonGameObjectProperty = new Property<GameObject>();
    public Property<GameObject> UseButtonGameObjectProperty => _privateUseButtonGameObjectProperty;
    public GameObject UseButtonGameObject
    {
        get
        {
            return UseButtonGameObjectProperty.GetValue();
        }

        set
        {
            UseButtonGameObjectProperty.SetValue(value);
        }
    }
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
    #endregion
    public ResourceItem(string prefabName = "GameItem"): base (prefabName)
	{
		// Заполняется игровым предметом (Feed, Bath, ...)
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.CompetitionsManager.Changed -= CompetitionsChangedHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// Subscribed after base setup and removed in Clean, so the manager calls this item until
		// Clean runs.
		CoreBase.Game.CompetitionsManager.Changed += CompetitionsChangedHandler;
	}

	protected override void UpdateData()
	{
		base.UpdateData();
		// Re-applied on every data update, so the state ends as RESOURCE_STATE whatever the base
		// set.
		State = RESOURCE_STATE;
		BuyAndUseButtonText = Language.Common.BuyAndApply;
		UseButtonText = Language.Common.Apply;
		UpdateCompetitionBonus();
	}

	protected override void UpdateUserData()
	{
		base.UpdateUserData();
		UpdateItemState();
	}

	private void UpdateItemState()
	{
		// Example: count 3 shows only Apply. Count 0 hides Apply and shows Buy and Apply with the
		// price, unless the access type is Invisible, which hides both.
		if (Count > 0)
		{
			UseButtonVisible = true;
			BuyAndUseButtonVisible = false;
			PriceVisible = false;
		}
		else
		{
			UseButtonVisible = false;
			bool isInvisible = Item.AccessType == ItemAccessTypes.Invisible;
			BuyAndUseButtonVisible = !isInvisible;
			PriceVisible = !isInvisible;
		}
        // Bulk action needs a multi-apply item, either button visible and no active tutorial.
        MassiveActionAvailable = Item.MultyApply && (UseButtonVisible || BuyAndUseButtonVisible) &&
            !TutorialManager.Instance.IsTutorialActive;
	}

	private void UpdateCompetitionBonus()
	{
        int value = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.GoldProduction);
		// The badge needs a finished forced tutorial, a RatesSilver item and a positive gold
		// production bonus. A value of 0 keeps it hidden, while the text still becomes "+"
		// followed by FormatPercent of "0".
		CompetitionBonus = TutorialManager.Instance.ForceTutorialFinished && Item != null && Item.Type == ItemType.RatesSilver && value > 0;
		CompetitionBonusValue = String.Format("+{0}", Helper.FormatPercent(value.ToString()));
	}

	private void CompetitionsChangedHandler()
	{
		UpdateCompetitionBonus();
	}
}
