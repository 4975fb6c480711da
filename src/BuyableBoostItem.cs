/*
 * Extends the ResourceItem tile. For city-skin items it adds a block that lists the skin's boosts.
 * It skips its own boost-reactivation prompt for the one Use that follows a confirmed buy-and-use.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

internal class BuyableBoostItem : ResourceItem
{
    public BuyableBoostItem()
        : base()
    {
    }

    /// <summary>
    /// Children are added under the base tile's Background object.
    /// </summary>
    public override Transform ContentTransform
    {
        get { return InnerContent.transform; }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        if (Item.Type == ItemType.SkinForCity)
        {
            // The block is created once, after a 220 spacer; later CreateControls calls only show
            // it again.
            if (_bonusBlock == null)
            {
                AddChild(new VBorderSpacingControl(220));
                _bonusBlock = IoCSetup.Resolve<ShopItemBonusBlock>();
                AddChild(_bonusBlock);
            }
            else
            {
                _bonusBlock.Visible = true;
            }

            // The skin is looked up in the dictionary by Item.Value.
            var boosts = CoreBase.Game.Dictionary.CitySkins[Item.Value].Boosts;
            _bonusBlock.FillBoosts(boosts, AutoLoadImage);
        }
    }

    private ShopItemBonusBlock _bonusBlock;

    /// <summary>
    /// Uses the item. Fires use event.
    /// </summary>
    public override void Use()
    {
        // After a confirmed buy-and-use this subclass's prompt is skipped; the flag is cleared
        // before base.Use so it covers only one use.
        if (!_isBuyAndUse)
        {
            BoostType boostType = DataHelper.ItemTypeToBoostType(Item.Type);
            if (DataHelper.HasToReActiveBoost(Item))
            {
                PanelManager.ShowActivateBoostDialog(Item, boostType, () => FireUseClick(false));

                SoundManager.Instance.PlaySoundByName("click_base");

                return;
            }
        }

        _isBuyAndUse = false;

        base.Use();
    }

    private bool _isBuyAndUse;

    protected override void BuyAndUseValided(bool result)
    {
        if (result)
        {
            // The flag is set before base.BuyAndUseValided runs, so a Use reached from there sees
            // it.
            _isBuyAndUse = true;
        }
        base.BuyAndUseValided(result);
    }
}
