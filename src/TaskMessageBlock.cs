/*
 * Shows a task-related message in one of two modes chosen by the simple flag. A non-simple message
 * shows a button that opens either the VIP account panel or the alliance panel. A simple message
 * looks up the first dictionary item matching the task class and shows its description, price,
 * icon and owned count, with Apply and Buy-and-Apply actions; subclasses add the rest through
 * FillInfo. Buy-and-apply is chained through the server plugin's Waiting event, and _waitingForUse
 * blocks repeat purchases until the chain ends.
 */
using System;
using System.Collections.Generic;
using DictionaryInfo;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public abstract class TaskMessageBlock : DynamicControl
{
    /// <summary>
    /// Stays null in non-simple mode, or when no item matches the task class; both use actions then
    /// return without doing anything.
    /// </summary>
    protected DictionaryInfo.Item _dictionaryItem;

    private readonly Property<string> _privateTextProperty = new Property<string>();
    private readonly Property<bool> _privateButtonIsVisibleProperty = new Property<bool>();
    private readonly Property<string> _privateButtonTextProperty = new Property<string>();
    private readonly Property<string> _privateTimeLeftProperty = new Property<string>();
    private readonly Property<int> _privateItemCountProperty = new Property<int>();
    private readonly Property<string> _privateInfoBlockTitleProperty = new Property<string>();
    private readonly Property<string> _privateUserHasTitleProperty = new Property<string>();
    private readonly Property<string> _privateItemCountTextProperty = new Property<string>();
    private readonly Property<string> _privateItemBlockTextProperty = new Property<string>();
    private readonly Property<string> _privateItemPriceTextProperty = new Property<string>();
    private readonly Property<string> _privateApplytButtonTextProperty = new Property<string>();
    private readonly Property<string> _privateBuyAndApplyButtonTextProperty = new Property<string>();
    private readonly Property<Texture2D> _privateItemIconProperty = new Property<Texture2D>();

    private readonly TaskClass _taskClass;
    /// <summary>
    /// The player's own copy of the item; null when the player has none.
    /// </summary>
    private Data.ItemData _item;
    private readonly bool _isVip;
    /// <summary>
    /// True from the moment a purchase is sent until the purchase fails or the following use
    /// command finishes.
    /// </summary>
    private bool _waitingForUse;

    /// <summary>
    /// A null prefabName falls back to "TaskWarningMessage". ButtonIsVisible is set to !simple
    /// here, and CreateControls reads it later to choose the mode.
    /// </summary>
    public TaskMessageBlock(TaskClass taskClass, string text, string prefabName, bool simple, string buttonText, bool isVip = false)
        : base((prefabName ?? "TaskWarningMessage"))
    {
        _taskClass = taskClass;
        Text = text;
        ButtonIsVisible = !simple;
        ButtonText = buttonText;
        _isVip = isVip;
    }

    //---------------------------------

    public Property<string> TextProperty
    {
        get
        {
            return _privateTextProperty;
        }
    }

    public string Text
    {
        get
        {
            return TextProperty.GetValue();
        }
        set
        {
            TextProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<bool> ButtonIsVisibleProperty
    {
        get
        {
            return _privateButtonIsVisibleProperty;
        }
    }

    public bool ButtonIsVisible
    {
        get
        {
            return ButtonIsVisibleProperty.GetValue();
        }
        set
        {
            ButtonIsVisibleProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> ButtonTextProperty
    {
        get
        {
            return _privateButtonTextProperty;
        }
    }

    public string ButtonText
    {
        get
        {
            return ButtonTextProperty.GetValue();
        }
        set
        {
            ButtonTextProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> TimeLeftProperty
    {
        get
        {
            return _privateTimeLeftProperty;
        }
    }

    public string TimeLeft
    {
        get
        {
            return TimeLeftProperty.GetValue();
        }
        set
        {
            TimeLeftProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<int> ItemCountProperty
    {
        get
        {
            return _privateItemCountProperty;
        }
    }

    public int ItemCount
    {
        get
        {
            return ItemCountProperty.GetValue();
        }
        set
        {
            ItemCountProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> InfoBlockTitleProperty
    {
        get
        {
            return _privateInfoBlockTitleProperty;
        }
    }

    public string InfoBlockTitle
    {
        get
        {
            return InfoBlockTitleProperty.GetValue();
        }
        set
        {
            InfoBlockTitleProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> UserHasTitleProperty
    {
        get
        {
            return _privateUserHasTitleProperty;
        }
    }

    public string UserHasTitle
    {
        get
        {
            return UserHasTitleProperty.GetValue();
        }
        set
        {
            UserHasTitleProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> ItemCountTextProperty
    {
        get
        {
            return _privateItemCountTextProperty;
        }
    }

    public string ItemCountText
    {
        get
        {
            return ItemCountTextProperty.GetValue();
        }
        set
        {
            ItemCountTextProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> ItemBlockTextProperty
    {
        get
        {
            return _privateItemBlockTextProperty;
        }
    }

    public string ItemBlockText
    {
        get
        {
            return ItemBlockTextProperty.GetValue();
        }
        set
        {
            ItemBlockTextProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> ItemPriceTextProperty
    {
        get
        {
            return _privateItemPriceTextProperty;
        }
    }

    public string ItemPriceText
    {
        get
        {
            return ItemPriceTextProperty.GetValue();
        }
        set
        {
            ItemPriceTextProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> ApplytButtonTextProperty
    {
        get
        {
            return _privateApplytButtonTextProperty;
        }
    }

    public string ApplytButtonText
    {
        get
        {
            return ApplytButtonTextProperty.GetValue();
        }
        set
        {
            ApplytButtonTextProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> BuyAndApplyButtonTextProperty
    {
        get
        {
            return _privateBuyAndApplyButtonTextProperty;
        }
    }

    public string BuyAndApplyButtonText
    {
        get
        {
            return BuyAndApplyButtonTextProperty.GetValue();
        }
        set
        {
            BuyAndApplyButtonTextProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<Texture2D> ItemIconProperty
    {
        get
        {
            return _privateItemIconProperty;
        }
    }

    public Texture2D ItemIcon
    {
        get
        {
            return ItemIconProperty.GetValue();
        }
        set
        {
            ItemIconProperty.SetValue(value);
        }
    }

    //---------------------------------

    public void ButtonClick()
    {
        // isVip decides which panel the message button opens.
        PanelManager.Instance.OpenPanel(_isVip ? IoCSetup.ResolveType<VipAccountPanel>() : typeof(AlliancePanel));
    }

    public void UseButtonClick()
    {
        // Ignored while the panel is being cleaned or a server command is pending; the item is
        // used in the player's current city.
        if(IsPanelCleaning || Server.BasePlugin.IsWaitCommand)
            return;

        if(_dictionaryItem == null)
            return;

        SoundManager.Instance.PlaySoundByName("new_task", string.Empty);

        CoreBase.Server.Item.UseItem(CoreBase.Game.User.CurrentCityId, _dictionaryItem.Id);
    }

    public void BuyAndUseButtonClick()
    {
        if (IsPanelCleaning || Server.BasePlugin.IsWaitCommand || _waitingForUse) return;

        if(_dictionaryItem == null)
            return;

        // Money is compared with the item's RealMoney before any request; if it falls short, only
        // the not-enough-money dialog opens.
        if (CoreBase.Game.User.Money < _dictionaryItem.RealMoney)
        {
            PanelManager.OpenNotEnoughtMoneyDialog();
            return;
        }

        // The flag is set before BuyItem so a second click is rejected. The handler is attached
        // right after the request to catch its waiting events.
        _waitingForUse = true;

        CoreBase.Server.Item.BuyItem(_dictionaryItem.Id, true);

        Server.BasePlugin.Waiting += WaitBuyCommandHandler;
    }

    /// <summary>
    /// Both waiting handlers are removed, whichever stage the buy-and-use chain reached; removing
    /// an unattached handler is harmless.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        Server.BasePlugin.Waiting -= WaitBuyCommandHandler;
        Server.BasePlugin.Waiting -= WaitUseCommandHandler;
    }
    
    /// <summary>
    /// Takes text that is already formatted; the caller turns seconds into a string.
    /// </summary>
    public void UpdateView(string secondsToString)
    {
        TimeLeft = secondsToString;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;

        // Item details are filled only in simple mode, where no panel button is shown.
        if (!ButtonIsVisible)
        {
            // Maps task class to item type: Study to Study items, Building to Building items,
            // Recruit to Unit items. The first match in dictionary order wins; any other class
            // finds nothing.
            foreach (var kvp in CoreBase.Game.Dictionary.Items)
            {
                if (kvp.Value.Type == ItemType.Study && _taskClass == TaskClass.Study)
                {
                    _dictionaryItem = kvp.Value;
                    break;
                }
                if (kvp.Value.Type == ItemType.Building && _taskClass == TaskClass.Building)
                {
                    _dictionaryItem = kvp.Value;
                    break;
                }
                if (kvp.Value.Type == ItemType.Unit && _taskClass == TaskClass.Recruit)
                {
                    _dictionaryItem = kvp.Value;
                    break;
                }
            }

            // With no matching item, FillInfo and every item field are skipped.
            if (_dictionaryItem == null)
                return;


            FillInfo();

            ItemBlockText = Language.Items.Description_tech[_dictionaryItem.Id];
            ItemPriceText = Helper.FormatNumberWithSeparator(_dictionaryItem.RealMoney, 0);
            ApplytButtonText = Language.Common.Apply;
            BuyAndApplyButtonText = Language.Common.BuyAndApply;
            UserHasTitle = Language.Items_Store_Dialog.PlayerHas;
            SetImage(ItemIconProperty, _dictionaryItem.IconURL);

            _item = DataHelper.GetUserItem(_dictionaryItem.Id);

            // ItemCount is 0 when the player owns no copy; the count text then reads "x0", and
            // with three copies it reads "x3".
            ItemCount = (_item == null || _item.Count == 0) ? 0 : _item.Count;
            ItemCountText = "x" + ItemCount;
        }
    }

    protected abstract void FillInfo();

    /// <summary>
    /// The handler detaches itself on its first event. Any state other than End counts as a failed
    /// purchase and clears the flag; on End the item is used and the use handler is attached.
    /// </summary>
    private void WaitBuyCommandHandler(string message, CommandWaitingType command, int error)
    {
        Server.BasePlugin.Waiting -= WaitBuyCommandHandler;

        if (command != CommandWaitingType.End)
        {
            _waitingForUse = false; 
            return;
        }

        UseButtonClick();

        Server.BasePlugin.Waiting += WaitUseCommandHandler;
    }

    private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
    {
        // None events are ignored; any other state ends the chain, clears the flag and detaches
        // this handler.
        if (command == CommandWaitingType.None)
            return;

        _waitingForUse = false;
        Server.BasePlugin.Waiting -= WaitUseCommandHandler;
    }
}
