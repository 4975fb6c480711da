/*
 * Builds a scrollable list of speedup items for a timed process and keeps the item that best fits
 * the remaining time marked and first. CreateControls runs the steps in order: layout spacing
 * through an injected helper, the list fill that records the suitable item, a polling check that
 * re-marks the list when that pick changes, and the massive-use blocks. ShowMassiveSpeedupBlock
 * switches the list into a single-row mode for using several items at once, and installs a cancel
 * action that Back and both blocks' cancel events share. Derived panels supply the remaining time,
 * the block above the list and the request sent when an item is used; FrameUpdate closes the
 * parent panel once the time reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class SpeedupPanel : CaptionPanel
{
    protected DynamicControl _background;
    protected Scroll _scroll;

    /// <summary>
    /// Chooses the item family: March items when set, otherwise Construction items; both list
    /// builders filter on it.
    /// </summary>
    protected bool _isMarch;
    /// <summary>
    /// Set to true by the cancel action after it restores the list, so the next Back goes to the
    /// base handler; ShowMassiveSpeedupBlock sets it to false.
    /// </summary>
    private bool _isBack;

    protected ISpeedupPanelHelper _helper;
    protected MassiveSpeedupBlock _massiveSpeedupBlock;
    protected MassiveSpeedupButtonsBlock _massiveSpeedupButtonsBlock;

    private bool _useNativeBack;
    private UnityEngine.Events.UnityAction _cancelAction;

    /// <summary>
    /// Rows in the order they were added; hint target ids are indexes into this list.
    /// </summary>
    private readonly List<ResourceItem> _items = new List<ResourceItem>();
    private HintControl _hint;
    protected SpeedupBlock _speedupBlock;
    /// <summary>
    /// The suitable item recorded by the last list build; CheckSuitableItem compares the current
    /// pick against it.
    /// </summary>
    private DictionaryInfo.Item _lastSuitableItem;

    protected abstract float RemainingTime { get; }

    protected abstract SpeedupBlock AddSpeedupBlock();
    protected abstract void UseClickHandler(BaseItem.UseItemData data);

    protected override void CreateControls()
    {
        base.CreateControls();

        // Resolved first because every spacing call below goes through it.
        _helper = IoCSetup.Resolve<ISpeedupPanelHelper>();

        _helper.BeforeBackgroundSpacing(this);

        _background = new BackgroundControl();
        AddChild(_background);

        _helper.BackgroundTopSpacing(_background);

        // The background must already exist here, since derived panels add their block to it.
        _speedupBlock = AddSpeedupBlock();

        // scroll
        _scroll = new Scroll();
        _background.AddChild(_scroll);

        _helper.AfterScrollSpacing(_background);

        Caption = Language.SpeedUpProcess_Dialog.Win_Name;

        // Needs the scroll's instance, so it is created after the scroll; FillList registers hint
        // targets on it.
        _hint = new HintControl(_scroll.Instance, 50);

        FillList();
        // Runs after FillList so that _lastSuitableItem is already set.
        CheckSuitableItem();
        // Added after FillList because the list build empties the scroll's children, which would
        // drop these blocks.
        AddMassiveSpeedupBlock();
    }
	
    /// <summary>
    /// Does nothing if the clicked widget is not inside a list box. The row is the widget's
    /// grandparent.
    /// </summary>
    public void ShowMassiveSpeedupBlock(GameObject target, int itemId, MassiveActionConst.Mode mode)
    {
        var widget = target.GetComponent<UIWidget>();
        var listBox = NGUITools.FindInParents<UIListBox>(widget.parent.parent.transform);
        if (listBox != null)
        {
            listBox.AllowAnyScrollPosition = true;

            UIRect item = widget.parent.parent;
            // The list box corner at index 1 is converted to screen space, measured from the top
            // of the screen and scaled to panel units; the row's y gets the current scroll added
            // back, so the difference is the scroll change that aligns the row with that corner.
            float bottomWorldY = (Ngui.Camera.WorldToScreenPoint(listBox.worldCorners[1]).y -  Screen.height) / PanelManager.Instance.Scale;
            float itemWorldY = PanelManager.Instance.PanelsRoot.InverseTransformPoint(item.transform.position).y + listBox.ScrollAbsolutePosition;
            int offset = (int)(bottomWorldY - itemWorldY);
            listBox.ScrollToPosition(listBox.ScrollAbsolutePosition + offset);

            // Hide not selected items
            var children = _scroll.GetChilds<ResourceItem>();
            foreach (var control in children)
            {
                if (control.UIWidget.gameObject != item.gameObject)
                {
                    control.UIWidget.gameObject.SetActive(false);
                }
                else
                {
                    // The chosen row stays visible but its own buttons are disabled while the
                    // block is open.
                    control.ControlsDisabled = true;
                }
            }

            // Position & show block
            Vector3 pos = _massiveSpeedupBlock.UIWidget.transform.localPosition;
            // Places the block just under the row; subtracting the scroll position keeps it in
            // content coordinates.
            pos.y = -((UIWidget)item).height - listBox.ScrollAbsolutePosition;
            _massiveSpeedupBlock.UIWidget.transform.localPosition = pos;
            _massiveSpeedupBlock.MassiveSpeedupBlockVisible = true;
            _massiveSpeedupBlock.Mode = mode;
            _massiveSpeedupBlock.Item = CoreBase.Game.Dictionary.Items[itemId];
            _massiveSpeedupBlock.SpeedupBlock = _speedupBlock;
            _massiveSpeedupBlock.UpdateData();

            // Position & show buttons block
            _massiveSpeedupButtonsBlock.MassiveSpeedupButtonsVisible = true;
            _massiveSpeedupButtonsBlock.Mode = mode;
            _massiveSpeedupButtonsBlock.UpdateData();
            Vector3 pos2 = _massiveSpeedupButtonsBlock.UIWidget.transform.position;
            // Snaps the buttons block to the list box corner at index 0 in world space, then
            // shifts it by the scroll position in local space so it sits at that point inside the
            // scrolled content.
            pos2.y = listBox.worldCorners[0].y;
            _massiveSpeedupButtonsBlock.UIWidget.transform.position = pos2;
            pos2 = _massiveSpeedupButtonsBlock.UIWidget.transform.localPosition;            
            pos2.y -= listBox.ScrollAbsolutePosition;
            _massiveSpeedupButtonsBlock.UIWidget.transform.localPosition = pos2;

            //shrink background for buttonsblock
            Transform backgroundControl = UIPanel.gameObject.transform.FindChild("BackgroundControl");
            if (backgroundControl != null)
                Helper.Wait1Frame(() => backgroundControl.gameObject.GetComponent<UIWidget>().height -= _massiveSpeedupButtonsBlock.UIWidget.height);
            
            listBox.LockScroll = true;

            // Removes the previous handler before replacing it, so repeated calls do not stack
            // cancel handlers on the blocks.
            if (_cancelAction != null)
            {
                _massiveSpeedupButtonsBlock.OnCancel -= _cancelAction;
                _massiveSpeedupBlock.OnCancel -= _cancelAction;
            }

            // When the block is open, undoes every change made above; when it is closed,
            // cancelling closes the parent panel instead.
            _cancelAction = () =>
            {
                if (_massiveSpeedupBlock.MassiveSpeedupBlockVisible)
                {
                    // The restore is skipped if the panel's UIPanel is gone, but the flag below is
                    // still set.
                    if (UIPanel != null)
                    {
                        listBox.AllowAnyScrollPosition = false;
                        foreach (var control in children)
                        {
                            control.UIWidget.gameObject.SetActive(true);
                            control.ControlsDisabled = false;
                        }
                        _massiveSpeedupBlock.MassiveSpeedupBlockVisible = false;
                        _massiveSpeedupButtonsBlock.MassiveSpeedupButtonsVisible = false;
                        listBox.LockScroll = false;

                        //resize back background for buttonsblock
                        backgroundControl = UIPanel.gameObject.transform.FindChild("BackgroundControl");
                        if (backgroundControl != null)
                        {
                            UIWidget bg = backgroundControl.gameObject.GetComponent<UIWidget>();
                            bg.height += _massiveSpeedupButtonsBlock.UIWidget.height;
                        }
                    }
                    _useNativeBack = true;
                }
                else
                {
                    PanelManager.Close(ParentPanel);
                }
            };
            _massiveSpeedupButtonsBlock.OnCancel += _cancelAction;
            _massiveSpeedupBlock.OnCancel += _cancelAction;

            // From here on Back runs the cancel action instead of the default back behaviour.
            _useNativeBack = false;
        }
    }

    public override bool Back()
    {
        // Before the first ShowMassiveSpeedupBlock there is no cancel action, so Back uses the
        // base behaviour.
        if (!_useNativeBack && _cancelAction != null)
        {
            _cancelAction();
            return true;
        }
        return base.Back();
    }

    private void AddMassiveSpeedupBlock()
    {
        _massiveSpeedupBlock = new MassiveSpeedupBlock();
        _scroll.AddChild(_massiveSpeedupBlock);
        _massiveSpeedupButtonsBlock = new MassiveSpeedupButtonsBlock();
        _scroll.AddChild(_massiveSpeedupButtonsBlock);
        // The two handlers differ only in the flag passed as the second UseItemData argument; a
        // slider count of zero sends nothing.
        _massiveSpeedupButtonsBlock.OnUse += () =>
                                                 {
                                                     if (_massiveSpeedupBlock.Slider.SelectedCount > 0)
                                                     {
                                                         var data = new BaseItem.UseItemData(_massiveSpeedupBlock.Item, false, _massiveSpeedupBlock.Slider.SelectedCount);
                                                         UseClickHandler(data);
                                                     }
                                                 };
        _massiveSpeedupButtonsBlock.OnBuyAndUse += () =>
                                                        {
                                                            if (_massiveSpeedupBlock.Slider.SelectedCount > 0)
                                                            {
                                                                var data = new BaseItem.UseItemData(_massiveSpeedupBlock.Item, true, _massiveSpeedupBlock.Slider.SelectedCount);
                                                                UseClickHandler(data);
                                                            }
                                                        };
    }

    public override void Clean()
    {
        // The hint is cleaned before the rows go back to the pool.
        if (_hint != null)
        {
            _hint.Clean();
            _hint = null;
        }

        SaveItemsToPool();

        base.Clean();
    }

    protected void UpdateScroll()
    {
        UpdateSuitable();
    }

    private void UpdateSuitable()
    {
        var children = _scroll.GetChilds<ResourceItem>();
        var suitableItem = GetSuitableItem();

        foreach (var child in children)
        {
            // Items with the Sc access type never show the buy-and-use button or the price.
            if(child.Item.AccessType == Braredex.Vikings.Server.API.Dictionary.ItemAccessTypes.Sc)
            {
                child.BuyAndUseButtonVisible = false;
                child.PriceVisible = false;
            }
            

            // Exactly the suitable item is selected and marked; every other row is cleared, so a
            // change of pick moves the mark.
            if (child.Item == suitableItem)
            {
                child.Selected = true;
                child.SuitableMarkVisible = true;
            }
            else
            {
                child.Selected = false;
                child.SuitableMarkVisible = false;
            }
        }
    }

    /// <summary>
    /// Applies the same filter as GetSpeedupList and returns the item that
    /// DataHelper.FindSuitableItem picks for the current RemainingTime, which is always placed
    /// first in the result.
    /// </summary>
    private DictionaryInfo.Item GetSuitableItem()
    {
        var itemList = new List<DictionaryInfo.Item>();
        foreach (var pair in CoreBase.Game.Dictionary.Items)
        {
            if (_isMarch && pair.Value.Type != Braredex.Vikings.Server.API.Dictionary.ItemType.March)
                continue;

            if (!_isMarch && pair.Value.Type != Braredex.Vikings.Server.API.Dictionary.ItemType.Construction)
                continue;

            // Sc items are listed only if the user already owns some.
            if (pair.Value.AccessType == Braredex.Vikings.Server.API.Dictionary.ItemAccessTypes.Sc && !CoreBase.Game.User.Items.ContainsKey(pair.Value.Id))
                continue;

            itemList.Add(pair.Value);
        }

        var suitableItem = DataHelper.FindSuitableItem(itemList, RemainingTime);

        itemList.Remove(suitableItem);
        itemList.Sort(delegate(DictionaryInfo.Item def1, DictionaryInfo.Item def2)
                      {
                          return def1.SortId - def2.SortId;
                      });

        var result = new List<DictionaryInfo.Item>();
        result.Add(suitableItem);
        result.AddRange(itemList);

        return result.Count > 0 ? result[0] : null;
    }

    private void FillList()
    {
        // Row updates are locked while the list is rebuilt and unlocked before the scroll is
        // refreshed.
        LockUpdate(true);

        // Returns previous rows to the pool first, so rebuilding reuses controls.
        SaveItemsToPool();

        var list = GetSpeedupList();

        bool firstItem = true;
        foreach (var item in list)
        {
            var resourceItem = PoolManager.Instance.GetControl<ResourceItem>();
            if (resourceItem == null)
                resourceItem = new ResourceItem("GameItem");

            resourceItem.SetItem(item);
            // Only the first row, which is the suitable item, starts selected.
            resourceItem.Selected = firstItem;
            resourceItem.UseClick += UseClickHandler;
            
            _scroll.AddChild(resourceItem);
            _helper.ListItemSpacing(_scroll);
            
            _items.Add(resourceItem);
            firstItem = false;

            if(resourceItem.CompetitionBonus)
            {
                var target = resourceItem.Instance.transform.Find("Background/Image").gameObject;
                var contIcon = resourceItem.Instance.transform.Find("Background/Image/IconContainer/CompetitionBonus").gameObject;
                // The row's index in _items is passed as the target id, and HintClick reads it
                // back to find the bonus value.
                _hint.RegisterTarget(contIcon, target, _scroll, HintClick, null, 5, _items.Count-1, 720);
            }
        }

        LockUpdate(false);

        _scroll.Update();
        // Scrolls to the top so the suitable item is visible.
        _scroll.ScrollToPosition(0);
    }

    private void HintClick()
    {
        var data = new PanelData();
        // Wraps the localized text and the bonus value in NGUI color tags.
        data.Set("text", string.Format("[FFE49C]" + Language.Common.SpeedUpOn, "[-]" + "[FEDF03]" + _items[_hint.ActiveTarget.Id].CompetitionBonusValue + "[-]"));
        _hint.SetData(data);
    }

    private void SaveItemsToPool()
    {
        _scroll.AddChildsToPool<BaseItem>();
        _scroll.CleanChilds();
    }

    /// <summary>
    /// Orders items as: the suitable one, then those worth no more than it in descending Value,
    /// then those worth more, also descending. For Values 60, 300, 900 and 3600 with 900 suitable,
    /// the order is 900, 300, 60, 3600.
    /// </summary>
    private List<DictionaryInfo.Item> GetSpeedupList()
    {
        var itemList = new List<DictionaryInfo.Item>();
        foreach (var pair in CoreBase.Game.Dictionary.Items)
        {
            if (_isMarch && pair.Value.Type != Braredex.Vikings.Server.API.Dictionary.ItemType.March)
                continue;

            if (!_isMarch && pair.Value.Type != Braredex.Vikings.Server.API.Dictionary.ItemType.Construction)
                continue;

            if (pair.Value.AccessType == Braredex.Vikings.Server.API.Dictionary.ItemAccessTypes.Sc && !CoreBase.Game.User.Items.ContainsKey(pair.Value.Id))
                continue;

            itemList.Add(pair.Value);
        }

        var suitableItem = DataHelper.FindSuitableItem(itemList, RemainingTime);

        itemList.Remove(suitableItem);
        itemList.Sort(delegate(DictionaryInfo.Item def1, DictionaryInfo.Item def2)
                      {
                          return def2.Value - def1.Value;
                      });

        _lastSuitableItem = suitableItem;

        var aboveSuitable = new List<DictionaryInfo.Item>();
        for (int i = 0; i < itemList.Count; i++)
        {
            // Moves each item worth more than the suitable one to a separate list; i-- keeps the
            // index on the element that shifted into the removed slot.
            if (itemList[i].Value > suitableItem.Value)
            {
                aboveSuitable.Add(itemList[i]);
                itemList.Remove(itemList[i]);
                i--;
            }
        }
        aboveSuitable.Sort(delegate(DictionaryInfo.Item def1, DictionaryInfo.Item def2)
                           {
                               return def2.Value - def1.Value;
                           });

        itemList.AddRange(aboveSuitable);

        var result = new List<DictionaryInfo.Item>(){suitableItem};
        result.AddRange(itemList);

        return result;
    }

    /// <summary>
    /// Polls by rescheduling itself after a wait of 1, and stops once the panel is cleaning or the
    /// game is not started. Rows are re-marked whenever the current pick differs from the one
    /// recorded at list build.
    /// </summary>
    private void CheckSuitableItem()
    {
        if (IsCleaning)
            return;

        if (!CoreBase.Game.IsStarted)
            return;

        if (_lastSuitableItem != GetSuitableItem())
            UpdateSuitable();

        Helper.Wait(1, CheckSuitableItem);
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();

        if (IsCleaning)
            return;

        if (!CoreBase.Game.IsStarted)
            return;

        // Panels return 0 when their queue data is missing, so a finished or vanished process also
        // closes the panel.
        if (!Mathf.Approximately(RemainingTime, 0f))
            return;

        if (IsCleaning) 
            return;

        PanelManager.Close(ParentPanel);
    }
}
