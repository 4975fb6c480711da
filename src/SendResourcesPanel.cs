/*
 * Runs the market panel that sends resources to one alliance member. It builds five
 * SendResourceItem rows inside a scroll plus a SendResourceBlock summary, keeps the selected
 * amount of each type, and keeps the combined selection within the market help limit. Each slider
 * change goes through OnItemValueChangedHandler, which cuts the other resources in proportion when
 * the limit is passed, writes the corrected counts back to the sliders, and shows the selected
 * amount, tax and total in the block. The send button posts the positive counts as a support march
 * and resets every row. Subclasses provide the background, borders and spacing controls.
 */
using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public abstract class SendResourcesPanel : CaptionPanel
{
    private Scroll _scroll;
    private SendResourceBlock _bottomBlock;
    private readonly Dictionary<ResourceType, SendResourceItem> _resourceItems;
    private readonly Dictionary<ResourceType, int> _selectedResources;
    /// <summary>
    /// Fractional parts of the cuts made to each resource. They build up while the same type keeps
    /// changing and start over when a different type changes.
    /// </summary>
    private Dictionary<ResourceType, float> _resourcesRest;
    private ResourceType _lastChangedType;
    private AllianceMemberData _allianceMemberData;
    /// <summary>
    /// Help limit and fee rate, both read once at construction; the rate is the fee bonus divided
    /// by 100, so 30 becomes 0.3.
    /// </summary>
    private readonly int _maximum;
    private readonly float _tax;

    /// <summary>
    /// Set while this panel pushes counts into the sliders, so any change events they raise back
    /// are ignored instead of recursing.
    /// </summary>
    private bool _dontUpdate;
    /// <summary>
    /// Number of unmatched false signals from ThumbPressChanged; scrolling is allowed only while it
    /// is zero.
    /// </summary>
    private int _rolloverCounter;

    public SendResourcesPanel()
    {
        _resourceItems = new Dictionary<ResourceType, SendResourceItem>();
        _selectedResources = new Dictionary<ResourceType, int>();
        _resourcesRest = new Dictionary<ResourceType, float>();

        _maximum = (int)DataHelper.GetBuildingBonusSum(DictionaryInfo.BuildingType.Market, DictionaryInfo.BuildingBonusType.MaxSizeOfResourcesHelp, CoreBase.Game.User.CurrentCity.Id);
        _tax = DataHelper.GetBuildingBonusSum(DictionaryInfo.BuildingType.Market, DictionaryInfo.BuildingBonusType.DecreaseOfMarketFee, CoreBase.Game.User.CurrentCity.Id) / 100f;
    }

    protected override void CreateControls()
    {
        // The target member comes from the panel data under the key "user" and is needed before
        // the block is resolved below.
        _allianceMemberData = Data.Get<AllianceMemberData>("user");

        base.CreateControls();

        CoreBase.Server.City.CityResourceChanged += CityResourceChangedHandler;

        var background = AddBackground();

        Caption = Language.Market_Dialog.Tab_ResoursesHelp;
        IsFlexibleHeight = IsFlexibleWidth = true;

        // SendResourceBlock is abstract; the concrete block comes from the IoC container, built
        // with the member.
        _bottomBlock = IoCSetup.Resolve<SendResourceBlock>(_allianceMemberData);
        _bottomBlock.OnSendClick += OnSendClickHandler;

        _scroll = new Scroll();

        // Vertical layout: top border, the resource scroll, spacing, the summary block, then the
        // bottom border.
        AddBgTopBorder(background);
        background.AddChild(_scroll, -1);
        AddBgSpacing(background);
        background.AddChild(_bottomBlock, -1);
        AddBgBottomBorder(background);

        // Rows appear as Food, Wood, Metal, Stone, Silver, with spacing between each pair.
        AddResourceItem(ResourceType.Food);
        AddScrollSpacing(_scroll);
        AddResourceItem(ResourceType.Wood);
        AddScrollSpacing(_scroll);
        AddResourceItem(ResourceType.Metal);
        AddScrollSpacing(_scroll);
        AddResourceItem(ResourceType.Stone);
        AddScrollSpacing(_scroll);
        AddResourceItem(ResourceType.Silver);
    }

    protected abstract DynamicControl AddBackground();
    protected abstract void AddBgTopBorder(DynamicControl layout);
    protected abstract void AddBgSpacing(DynamicControl layout);
    protected abstract void AddBgBottomBorder(DynamicControl layout);
    protected abstract void AddScrollSpacing(DynamicControl layout);

    #region EventHandlers

    private void CityResourceChangedHandler(CityResourceEventData cityResourceEventData)
    {
        _scroll.Update();
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Server.City.CityResourceChanged -= CityResourceChangedHandler;
    }

    #endregion

    /// <summary>
    /// One row per type is stored by type, so the handler can write counts back to the right
    /// slider.
    /// </summary>
    private void AddResourceItem(ResourceType type)
    {
        _resourceItems[type] = new SendResourceItem(type);
        _resourceItems[type].ThumbPressChanged += ScrollAllowHandler;
        _scroll.AddChild(_resourceItems[type]);
        _resourceItems[type].ResourceValueChanged += OnItemValueChangedHandler;
    }

    /// <summary>
    /// Each false signal blocks scrolling and each true signal releases one block, never going
    /// below zero. Two falses then one true leave the counter at 1, so scrolling stays off until a
    /// second true.
    /// </summary>
    private void ScrollAllowHandler(bool value)
    {
        if (_scroll == null)
        {
            return;
        }

        if (!value)
        {
            ++_rolloverCounter;
        }
        else if (_rolloverCounter > 0)
        {
            --_rolloverCounter;
        }
        else
        {
            _rolloverCounter = 0;
        }

        _scroll.AllowScroll = _rolloverCounter == 0;
    }

    #region EventHandlers

    /// <summary>
    /// Keeps the sum of all selected counts at or below _maximum while treating the slider just
    /// moved as fixed.
    /// </summary>
    private void OnItemValueChangedHandler(ResourceType type, int value)
    {
        if (_dontUpdate)
        {
            return;
        }

        // A different type was moved, so the remainders from the previous type's cuts no longer
        // apply.
        if (_lastChangedType != type)
        {
            _resourcesRest = new Dictionary<ResourceType, float>();
            _lastChangedType = type;
        }

        List<ResourceType> keyList;
        // A single slider above the limit takes the whole limit and every other type drops to 0.
        // The keys are read into a list first, because assigning values while enumerating the
        // dictionary itself would throw.
        if (value > _maximum)
        {
            value = _maximum;
            _selectedResources[type] = value;
            keyList = new List<ResourceType>(_selectedResources.Keys);
            for (int i = 0, count = keyList.Count; i < count; ++i)
            {
                if (keyList[i] == type)
                {
                    _selectedResources[keyList[i]] = value;
                    continue;
                }
                _selectedResources[keyList[i]] = 0;
            }
            _dontUpdate = true;
            foreach (var pair in _selectedResources)
            {
                _resourceItems[pair.Key].Slider.SetSelectedCount(pair.Value);
            }
            _dontUpdate = false;
            _bottomBlock.Selected = Helper.ConvertIntNumberToString(_maximum);
            // Tax is truncated to int: with a limit of 5000 and a rate of 0.3 it is 1500, and the
            // total shown is 3500.
            var tax = (int)(_maximum * _tax);
            _bottomBlock.Tax = Helper.ConvertIntNumberToString(tax);
            _bottomBlock.Total = Helper.ConvertIntNumberToString(_maximum - tax);
            return;
        }
        _selectedResources[type] = value;
        var sum = 0;
        foreach (var pair in _selectedResources)
        {
            sum += pair.Value;
        }

        // Over the limit, each other type loses the excess in proportion to its share, the moved
        // type keeping its value. Example: with a limit of 1000 and food 500, wood 333, stone 167,
        // moving metal to 100 gives a sum of 1100 and an excess of 100. Food, wood and stone lose
        // 50, 33.3 and 16.7, but only the integer parts are taken: 450, 300 and 151, with
        // remainders 0, 0.3 and 0.7.
        if (sum > _maximum)
        {
            float diff = sum - _maximum;
            float totalMinusChanged = sum - value;
            keyList = new List<ResourceType>(_selectedResources.Keys);
            for (int i = 0, count = keyList.Count; i < count; ++i)
            {
                if (keyList[i] != type)
                {
                    var changedValue = diff * _selectedResources[keyList[i]] / totalMinusChanged;
                    _selectedResources[keyList[i]] -= (int)changedValue;
                    if (_resourcesRest.ContainsKey(keyList[i]))
                    {
                        _resourcesRest[keyList[i]] += changedValue - (int)changedValue;
                    }
                    else
                    {
                        _resourcesRest[keyList[i]] = changedValue - (int)changedValue;
                    }
                }
            }
            float totalRest = 0;
            foreach (var pair in _resourcesRest)
            {
                totalRest += _resourcesRest[pair.Key];
            }
            // Each pass takes one unit from the type with the largest stored remainder until the
            // total remainder rounds to 0. In the example stone drops to 150, its remainder
            // becomes -0.3, and the sum is exactly 1000.
            do
            {
                var maxPair = new KeyValuePair<ResourceType, float>();
                totalRest = 0;
                foreach (var pair in _resourcesRest)
                {
                    if (maxPair.Key == 0)
                    {
                        maxPair = pair;
                    }
                    else if (maxPair.Value < pair.Value)
                    {
                        maxPair = pair;
                    }
                    totalRest += _resourcesRest[pair.Key];
                }
                // Rounding to 4 decimals keeps float leftovers below 0.00005 from removing a unit.
                if (Math.Round(totalRest, 4) > 0)
                {
                    Debug.Log("totalRest = " + totalRest);
                    _selectedResources[maxPair.Key]--;
                    _resourcesRest[maxPair.Key]--;
                    totalRest--;
                }
            } while (Math.Round(totalRest) > 0);
            // Writes every corrected count back to its slider under the guard, so the resulting
            // change events do not re-enter this handler.
            _dontUpdate = true;
            foreach (var pair in _selectedResources)
            {
                _resourceItems[pair.Key].Slider.SetSelectedCount(pair.Value);
            }
            _dontUpdate = false;
            // Over the limit the block shows the limit itself as the selected amount, and the tax
            // is computed from it.
            _bottomBlock.Selected = Helper.ConvertIntNumberToString(_maximum);
            var tax = (int)(_maximum * _tax);
            _bottomBlock.Tax = Helper.ConvertIntNumberToString(tax);
            _bottomBlock.Total = Helper.ConvertIntNumberToString(_maximum - tax);
        }
        else
        {
            // Within the limit the block reflects the actual sum: 800 at a rate of 0.3 gives a tax
            // of 240 and a total of 560, and 333 gives 99.9, truncated to 99.
            _bottomBlock.Selected = Helper.ConvertIntNumberToString(sum);
            var tax = (int)(sum * _tax);
            _bottomBlock.Tax = Helper.ConvertIntNumberToString(tax);
            _bottomBlock.Total = Helper.ConvertIntNumberToString(sum - tax);
        }
    }

    /// <summary>
    /// Sends only the types with a positive count; an empty selection shows an alert instead.
    /// </summary>
    private void OnSendClickHandler()
    {
        var toSend = new Dictionary<ResourceType, int>();
        foreach (var selectedResource in _selectedResources)
        {
            if (selectedResource.Value > 0)
            {
                toSend.Add(selectedResource.Key, selectedResource.Value);
            }
        }
        if (toSend.Count > 0)
        {
            CoreBase.Server.March.SendSupport(CoreBase.Game.User.CurrentCityId, _allianceMemberData.User.Location.Point, toSend);
            // Controls added by AddScrollSpacing may also be scroll children, so each child is
            // cast and non-rows are skipped. Each ResetValues reports its row's new count, which
            // updates _selectedResources and the block through OnItemValueChangedHandler.
            for (int i = 0; i < _scroll.ChildCount; i++)
            {
                var child = _scroll.GetChild(i) as SendResourceItem;
                if (child == null)
                {
                    continue;
                }
                child.ResetValues();
            }
        }
        else
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, string.Format(Language.Message.ChooseResourcesThatYouWantToSend), PanelManager.Back, Language.Common.Close);
        }
    }

    #endregion
}
