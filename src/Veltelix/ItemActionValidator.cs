/*
 * Decides whether an item may be used or bought, and shows an alert and reports false when it may
 * not. Each check ends by calling the result handler, either at once or after the user answers a
 * dialog. Buy-and-use runs the use check first and runs the buy check only if the use check
 * passes. The instance keeps the user's answers for each item type.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using DictionaryInfo;

namespace Veltelix
{
    /// <summary>
    /// Позволяет предотвратить повторное нажатие на кнопку вызова предупреждения одного и того же вида
    /// Это позволяет избежать множества повторных показов диалога
    /// </summary>
    public class ItemActionValidator : IItemActionValidator
    {
        /// <summary>
        /// Stores the last answer to the max-VIP purchase dialog for each item type; a missing key
        /// means the dialog was never answered.
        /// </summary>
        private readonly Dictionary<ItemType, bool> _showedValues = new Dictionary<ItemType, bool>();

        /// <summary>
        /// Returns null, not false, when the type has no stored answer.
        /// </summary>
        private bool? GetDialogShowedResult(ItemType type)
        {
            return _showedValues.ContainsKey(type) ? _showedValues[type] : (bool?)null;
        }

        /// <summary>
        /// A null value deletes the entry; a non-null value stores or overwrites it.
        /// </summary>
        private void SetDialogShowedResult(ItemType type, bool? value)
        {
            if (!value.HasValue)
            {
                _showedValues.Remove(type);
            }
            else
            {
                _showedValues[type] = value.Value;
            }
        }

        public void ValidateUse(Item item, ParameterHandler<bool> resultHandler)
        {
            HeroLevel heroLevel;
            CityData cityData;
            switch (item.Type)
            {
                // Extra mining can be used only below the top VIP level; at the top level the
                // alert's close action just goes back.
                case ItemType.ExtraMining:
                    if (CoreBase.Game.User.VipStatusData.Id < DataHelper.GetMaxVipLevel())
                    {
                        resultHandler(true);
                    }
                    else
                    {
                        PanelManager.OpenAlertDialog((string)Language.Message.Attention,
                            (string)Language.Vip_Dialog.YouReachedMaximumVIPlevelYouCannotApplyItem,
                            new Action(PanelManager.Back), (string)Language.Common.Close);
                        resultHandler(false);
                    }
                    break;
                // Spell power can be used only while DataHelper allows buying it; otherwise the
                // full-energy alert opens.
                case ItemType.SpellPowerInstant:
                    if (DataHelper.IsEnableBuySpellPower())
                    {
                        resultHandler(true);
                    }
                    else
                    {
                        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<HeroFillEnergyAlertDialog>());
                        resultHandler(false);
                    }
                    break;
                // XP items can be used only while the dictionary has an entry for the hero's next
                // level; otherwise the max-level alert opens.
                case ItemType.Xp:                
                    if (CoreBase.Game.Dictionary.HeroLevels.TryGetValue(
                        (cityData = CoreBase.Game.User.CurrentCity).Hero.Level + 1, out heroLevel))
                    {
                        resultHandler(true);
                    }
                    else
                    {
                        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<HeroAddExpAlertDialog>());
                        resultHandler(false);
                    }
                    break;
                default:
                    resultHandler(true);
                    break;
            }
        }

        public void ValidateBuy(Item item, ParameterHandler<bool> resultHandler)
        {
            if (item.Type == ItemType.ExtraMining && (CoreBase.Game.User.VipStatusData.Id == DataHelper.GetMaxVipLevel()))
            {
                bool? dialogShowedResult = GetDialogShowedResult(item.Type);
                // The confirmation shows when no answer is stored or the last answer was No; after
                // a Yes, later buys of this type skip it.
                if (!dialogShowedResult.HasValue || !dialogShowedResult.Value)
                {
                    PanelManager.OpenAlertDialog((string)Language.Message.Attention, (string)Language.Vip_Dialog.YouHaveMaximumVIPLevelAreYouSureWhatBuyItem, () => CompleteValidateBuyingDialog(item.Type, resultHandler, true), (string)Language.Common.Yes, () => CompleteValidateBuyingDialog(item.Type, resultHandler, false), (string)Language.Common.Noo);
                    return;
                }
            }
            // Every case that reaches this line, including items other than extra mining, passes.
            resultHandler(true);
        }

        public void ValidateBuyAndUse(Item item, ParameterHandler<bool> resultHandler)
        {
            // At the top VIP level an extra mining item fails here, so the buy confirmation is
            // never reached.
            ValidateUse(item, delegate (bool result)
            {
                if (!result)
                {
                    resultHandler(false);
                    return;
                }
                ValidateBuy(item, resultHandler);
            });
        }

        /// <summary>
        /// Goes back from the alert first, then stores the answer, then reports it to the handler.
        /// </summary>
        private void CompleteValidateBuyingDialog(ItemType type, ParameterHandler<bool> resultHandler, bool result)
        {
            PanelManager.Back();
            SetDialogShowedResult(type, result);
            resultHandler(result);
        }
    }
}
