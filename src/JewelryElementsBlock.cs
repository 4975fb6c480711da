/*
 * Lists the user's jewel stacks as rows of tiles in a scroll, or shows a warning when there are
 * none. CreateControls builds a top border, a container and a bottom border, subscribes to the
 * craft manager's jewel changes, and fills the list. Every change rebuilds the whole list through
 * RemoveJewels and CreateJewels. Tile clicks bubble up through OnJewelClickEvent. Rows scrolled
 * out of view lose their real tiles and get them back when visible again. Clean unsubscribes from
 * both the craft manager and the scroll.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

    public class JewelryElementsBlock : DynamicControl
    {
        /// <summary>
        /// Raised with type, class and count when any tile is clicked. Clean resets it to null.
        /// </summary>
        public event Parameter3Handler<int, MaterialClassType, int> OnJewelClickEvent;

        /// <summary>
        /// Exists only while at least one jewel stack is listed.
        /// </summary>
        private Scroll _scroll;
        private DynamicControl _warning;
        private DynamicControl _topControl;
        private DynamicControl _bottomControl;
        /// <summary>
        /// Holds either the scroll or the warning, between the two borders.
        /// </summary>
        private SpacingControl _container;

        public JewelryElementsBlock()
            :base("BuildingsPanel/Jewelry/JewelBackgroundControl")
        {
            _layoutType = LayoutType.Vertical;
        }

        /// <summary>
        /// Removes and recreates everything. The container must already exist, so this may only run
        /// from CreateControls onward.
        /// </summary>
        public void ResetJewels()
        {
            RemoveJewels();
            CreateJewels();
        }
        
        protected override void CreateControls()
        {
            base.CreateControls();

            // Subscribed here and removed in Clean, so a block that is never cleaned keeps
            // receiving jewel changes.
            CoreBase.Game.CraftManager.JewelChanged += UpdateJewels;

            _container = new SpacingControl();
            
            _topControl = AddTopBorder();
            AddChild(_container);
            _bottomControl = AddBottomBorder();
            ResetJewels();
        }

        public override void Clean()
        {
            OnJewelClickEvent = null;

            CoreBase.Game.CraftManager.JewelChanged -= UpdateJewels;

            if (_scroll != null)
            {
                _scroll.ItemVisibleChanged -= ScrollOnItemVisibleChanged;
            }

            base.Clean();
        }

        /// <summary>
        /// Highlights every tile whose type and class both match, and clears the rest. It needs the
        /// scroll, which exists only when at least one stack is listed.
        /// </summary>
        public void HighlightChosenJewel(int type, MaterialClassType classType)
        {
            var lists = _scroll.GetChilds<HorizontalLayout>();
            foreach(var layout in lists)
            {
                var jewels = layout.GetChilds<JewelryElementContent>();
                foreach(var jewel in jewels)
                {
                    if(jewel.Type == type && jewel.ClassType == classType)
                    {
                        jewel.Highlight(true);
                    }
                    else
                    {
                        jewel.Highlight(false);
                    }
                }
            }
        }

        private void UpdateJewels()
        {
            ResetJewels();
        }

        /// <summary>
        /// Overridable row width in tiles, 4 by default.
        /// </summary>
        protected virtual int GetLineCapacity()
        {
            return 4;
        }

        /// <summary>
        /// Each tile is preceded by a 15 by 225 spacer, so gaps sit between tiles and after the
        /// row's leading spacer.
        /// </summary>
        protected virtual void CreateHorizontalSpacing(HorizontalLayout layout)
        {
            layout.AddChild(new SpacingControl(15, 225));
        }

        protected virtual SpacingControl CreateFirstSpacing()
        {
            return new SpacingControl(40, 10);
        }

        protected virtual DynamicControl AddTopBorder()
        {
            return AddChild(new VBorderSpacingControl(25));
        }

        protected virtual DynamicControl AddBottomBorder()
        {
            return AddChild(new VBorderSpacingControl(15));
        }

        /// <summary>
        /// Flattens the owned jewels into one model per type and class, sorts them by count and
        /// lays them out in rows.
        /// </summary>
        private void CreateJewels()
        {
            int capacity = GetLineCapacity();

            var jewelList = new List<JewelryElementModel>();

            var index = 0;

            foreach (var jewel in CoreBase.Game.User.Jewels)
            {
                foreach (var classType in jewel.Value.Classes)
                {
                    jewelList.Add(new JewelryElementModel(jewel.Key, classType.Key, classType.Value));
                }
            }

            // Sorted by descending count. For example, counts 3, 10 and 5 become 10, 5, 3.
            // List.Sort does not keep the order of equal counts.
            jewelList.Sort((it1, it2) => it2.Count - it1.Count);
            
            if (jewelList.Count == 0)
            {
                if(_warning == null)
                {
                    _warning = new DynamicControl("BuildingsPanel/Jewelry/NoJewelsWarning");
                }

                _container.AddChild(_warning);
                // The warning is stretched to this block's preferred height.
                _warning.PreferableSize.Y = PreferableSize.Y;
            }
            else
            {
                _scroll = new Scroll();
                // Items out of view are disabled, and ScrollOnItemVisibleChanged reacts to that.
                _scroll.DisableInvisibleItems = true;
                _scroll.ItemVisibleChanged += ScrollOnItemVisibleChanged;
                _container.AddChild(_scroll);
                var layout = CreateLine();
                _scroll.AddChild(layout);
                for (int i = 0; i < jewelList.Count; i++)
                {
                    var tile = new JewelryElementContent(jewelList[i].Class, jewelList[i].Type, (string) Language.Jewellery_Dialog.StoneName[jewelList[i].Type], jewelList[i].Count);
                    tile.OnClickEvent += TileClickHandler;
                    CreateHorizontalSpacing(layout);
                    layout.AddChild(tile);

                    index++;
                    // After every capacity tiles a new row starts. For example, with capacity 4,
                    // nine stacks give rows of 4, 4 and 1. When the count is an exact multiple of
                    // capacity, a final row holding only its leading spacer is added.
                    if (index >= capacity)
                    {
                        layout = CreateLine();
                        _scroll.AddChild(layout);
                        index = 0;
                    }
                }

                _scroll.Update();
                _container.PreferableSize.Y = PreferableSize.Y;
            }

            _container.Update();
        }

        /// <summary>
        /// Only rows are handled. A row becoming visible builds its tiles' JewelryElement children,
        /// and a row leaving view removes them.
        /// </summary>
        private void ScrollOnItemVisibleChanged(DynamicControl target, bool isVisible)
        {
            if (target is HorizontalLayout)
            {
                var listItems = target.GetChilds<JewelryElementContent>();
                for (int i = 0; i < listItems.Count; i++)
                {
                    if (isVisible)
                    {
                        listItems[i].Create();
                    }
                    else
                    {
                        listItems[i].Remove();
                    }
                }
            }
        }

        private void TileClickHandler(int type, MaterialClassType classtype, int count)
        {
            if (OnJewelClickEvent != null)
            {
                OnJewelClickEvent(type, classtype, count);
            }
        }

        /// <summary>
        /// Detaches and cleans the warning and the scroll with its rows, then clears whatever
        /// remains in the container.
        /// </summary>
        private void RemoveJewels()
        {
            if(_warning != null)
            {
                _container.RemoveChild(_warning);
                _warning.Clean();
                _warning = null;
            }

            if(_scroll != null)
            {
                _container.RemoveChild(_scroll);
                // The rows are cleaned before the scroll itself.
                _scroll.CleanChilds();
                _scroll.Clean();
                _scroll = null;
            }

            _container.CleanChilds();
        }

        /// <summary>
        /// Every row starts with the overridable leading spacer, 40 by 10 by default.
        /// </summary>
        private HorizontalLayout CreateLine()
        {
            var layout = new HorizontalLayout(HorizontalAnchor.Left, "LayoutControl");
            layout.AddChild(CreateFirstSpacing());
            return layout;
        }
    }
