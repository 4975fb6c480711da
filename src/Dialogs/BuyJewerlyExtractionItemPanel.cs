/*
 * Shows a scrollable shop of gem-removal items and sends a jewel-removal request when one is used.
 * CreateControls builds the background, a description block, the scroll and a bottom spacer, then
 * fills the scroll from the game dictionary. Using an item reads the armor, hero flag and jewel
 * slot from the panel data and sends the request to the server. It then waits for the server's
 * next non-start waiting event, which ends the wait and returns to the previous panel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dialogs
{
    internal class BuyJewerlyExtractionItemPanel : CaptionPanel
    {
        protected DynamicControl _background;
        protected Scroll         _scroll;

        /// <summary>
        /// Item sent in the last removal request; kept so the completion handler can log its name,
        /// then cleared.
        /// </summary>
        private DictionaryInfo.Item _item;

        public BuyJewerlyExtractionItemPanel()
        {
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            Caption     = Language.Jewellery_Dialog.RemoveGem;
            _background = AddBackgroundAndTopBorder();

            _background.AddChild(new JewerlyExctractionShopDescriptionBlock(
                    "BuildingsPanel/Jewelry/JewerlyShopDescription"));
            _scroll = _background.AddChild<Scroll>();

            _background.AddChild(new VBottomBorderSpacingControl(12));

            FillList();
        }

        /// <summary>
        /// Virtual so subclasses can supply a different background; the returned control is the
        /// parent of every other child in CreateControls.
        /// </summary>
        protected virtual DynamicControl AddBackgroundAndTopBorder()
        {
            BackgroundControl background = new BackgroundControl();
            AddChild(background);
            background.AddChild(new VBorderSpacingControl(14));

            return background;
        }

        private void FillList()
        {
            // Existing children are removed first, so repeated calls rebuild the list instead of
            // appending to it.
            _scroll.CleanChilds();
            var data = GetJewerlyExtractItems();

            // The material class is read once from the panel data and handed to each item, which
            // compares it with the item's own maximum class.
            MaterialClassType classType = GetData<MaterialClassType>("class");

            for (int i = 0; i < data.Count; i++)
            {
                DictionaryInfo.Item     item     = data[i];
                JewerlyExtractionShopItem control = 
                        new JewerlyExtractionShopItem(classType);
                control.SetItem(item);
                control.UseClick += ItemOnUseClick;
                // A 3-pixel spacer goes before each item, so N items add 2N children to the
                // scroll.
                _scroll.AddChild(new SpacingControl(0, 3));
                _scroll.AddChild(control);
                control.LoadImage();
            }

            // The scroll is updated once, after all children are added.
            _scroll.Update();
        }

        private void ItemOnUseClick(BaseItem.UseItemData data)
        {
            // Money use is not handled here, so the server request is sent only for non-money use.
            if (data.Money)
            {
                return;
            }

            Data.ArmorData armorData = GetData<Data.ArmorData>("armorData");
            bool           heroArmor = GetData<bool>("heroArmor");
            int            jewelSlot = GetData<int>("jewelSlot");
            _item = data.Item;
            SoundManager.Instance.PlaySoundByName("gem_remove", string.Empty);

            CoreBase.Server.Craft.RemoveJewel(CoreBase.Game.User.CurrentCityId,
                                              heroArmor,
                                              armorData.Key,
                                              armorData.SlotId,
                                              jewelSlot,
                                              _item.Id,
                                              data.Money);
            // The handler is subscribed only after the request is sent, so it reacts to the wait
            // that this request starts.
            Server.BasePlugin.Waiting += WaitUseCommandHandler;
            // Reports the use as handled to the item that raised the event.
            data.Result = true;
        }

        private void WaitUseCommandHandler(string               v1,
                                           CommandWaitingType   type,
                                           int                  error)
        {
            // Start notifications are ignored, so the panel stays open until the wait ends or
            // fails.
            if (type == CommandWaitingType.Start)
            {
                return;
            }

            if (_item != null)
            {
                CoreBase.Log(string.Format("Item used: '{0}'", _item.Name));
            }

            // Cleared before unsubscribing and going back, so the finished request leaves no item
            // behind.
            _item = null;

            Server.BasePlugin.Waiting -= WaitUseCommandHandler;
            PanelManager.Back();
        }

        /// <summary>
        /// Returns, in dictionary order, every item whose type is FunctionMaterial and whose access
        /// type is Context; an empty dictionary gives an empty list.
        /// </summary>
        private List<DictionaryInfo.Item> GetJewerlyExtractItems()
        {
            List<DictionaryInfo.Item> items = new List<DictionaryInfo.Item>();

            foreach (var item in CoreBase.Game.Dictionary.Items)
            {
                if (item.Value.Type != Braredex.Vikings.Server.API.Dictionary.ItemType.FunctionMaterial)
                {
                    continue;
                }

                if (item.Value.AccessType != Braredex.Vikings.Server.API.Dictionary.ItemAccessTypes.Context)
                {
                    continue;
                }

                items.Add(item.Value);
            }

            return items;
        }
    }
}
