/*
 * Renders one item tile through EZData properties and routes a use request through validation
 * before raising UseClick. SetItem stores the dictionary item, subscribes once to the item
 * manager's change event and calls UpdateData, which fills the title, description, count and
 * image. ItemsChangedHandler later refreshes only the owned count, and only when this item's id is
 * in the changed list. Use asks the optional ActionValidator, then UseValided runs the
 * alliance-task, city-skin, boost, kingdom-return and set-slot checks in that order; each may show
 * a dialog and take over the request. Bulk use drives a long-press slider with coroutines hosted
 * on PanelManager.Instance, then opens a bulk-apply dialog whose callback either lets UseClick
 * handlers take the request or sends it to the server. Pooled and Clean drop handlers and the
 * change subscription so a reused tile keeps no old listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

/// <summary>
/// This class represents abstract item. Used in Inventory, Shop.
/// Has event use, which can be handle by the instance owner.
/// </summary>
public class BaseItem : DynamicControl
{
    /// <summary>
    /// Subscribers get a UseItemData; setting its Result to true tells FireUseClick callers the
    /// request was handled, and MassiveUseHandler then skips its own server call.
    /// </summary>
    public event ParameterHandler<UseItemData> UseClick;
    /// <summary>
    /// Values for State; nothing in this class assigns State, so the owner picks one.
    /// </summary>
    public const int SHOP_STATE = 1;
    public const int INVENTORY_STATE = 2;
    public const int RESOURCE_STATE = 3;
    public const int ALLIANCE_MARKET_STATE = 4;

    /// <summary>
    /// Dictionary item.
    /// </summary>
    public DictionaryInfo.Item Item { get; private set; }

    /// <summary>
    /// Validator of actions on the item.
    /// </summary>
    public IItemActionValidator ActionValidator { get; set; }
    
    /// <summary>
    /// If true, image loads automatically.
    /// </summary>
    public bool AutoLoadImage { get; set; }

    #region Data binding

    /// <summary>
    /// Guards against adding ItemsChangedHandler twice when SetItem is called again with another
    /// non-null item.
    /// </summary>
    private bool _subscribed;
    /// <summary>
    /// Resolved lazily in RectChanged and kept for later rect changes.
    /// </summary>
    protected IBaseItemHelper _helper;

    private readonly Property<string> _privateItemCountTitileProperty = new Property<string>();

    /// <summary>
    /// Item count title.
    /// </summary>
    public Property<string> ItemCountTitileProperty
    {
        get { return _privateItemCountTitileProperty; }
    }

    public string ItemCountTitile
    {
        get { return ItemCountTitileProperty.GetValue(); }
        set { ItemCountTitileProperty.SetValue(value); }
    }

    private readonly Property<int> _privateCountProperty = new Property<int>();

    /// <summary>
    /// Item count.
    /// </summary>
    public Property<int> CountProperty
    {
        get { return _privateCountProperty; }
    }

    public int Count
    {
        get { return CountProperty.GetValue(); }
        set { CountProperty.SetValue(value); }
    }

    private readonly Property<string> _privateCountValueProperty = new Property<string>();

    /// <summary>
    /// Item count value to show.
    /// </summary>
    public Property<string> CountValueProperty
    {
        get { return _privateCountValueProperty; }
    }

    public string CountValue
    {
        get { return CountValueProperty.GetValue(); }
        set { CountValueProperty.SetValue(value); }
    }

    private readonly Property<string> _privateTitleProperty = new Property<string>();

    /// <summary>
    /// Item title.
    /// </summary>
    public Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

    private readonly Property<string> _privateUseFromStoreProperty = new Property<string>();

    /// <summary>
    /// Use from store title.
    /// </summary>
    public Property<string> UseFromStoreProperty
    {
        get { return _privateUseFromStoreProperty; }
    }

    public string UseFromStore
    {
        get { return UseFromStoreProperty.GetValue(); }
        set { UseFromStoreProperty.SetValue(value); }
    }

    private readonly Property<string> _privateDescriptionProperty = new Property<string>();

    /// <summary>
    /// Item description.
    /// </summary>
    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    private readonly Property<int> _privateStateProperty = new Property<int>();

    /// <summary>
    /// Item state. Can be shop or inventory.
    /// </summary>
    public Property<int> StateProperty
    {
        get { return _privateStateProperty; }
    }

    public int State
    {
        get { return StateProperty.GetValue(); }
        set { StateProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateSuitableMarkVisibleProperty =
        new Property<bool>();

    /// <summary>
    /// Visibility of the suitable mark.
    /// </summary>
    public Property<bool> SuitableMarkVisibleProperty
    {
        get { return _privateSuitableMarkVisibleProperty; }
    }

    public bool SuitableMarkVisible
    {
        get { return SuitableMarkVisibleProperty.GetValue(); }
        set { SuitableMarkVisibleProperty.SetValue(value); }
    }

    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();

    /// <summary>
    /// Item image.
    /// </summary>
    public Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateSelectedProperty = new Property<bool>();

    /// <summary>
    /// Selection of the item. 
    /// </summary>
    public Property<bool> SelectedProperty
    {
        get { return _privateSelectedProperty; }
    }

    public bool Selected
    {
        get { return SelectedProperty.GetValue(); }
        set { SelectedProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateCountNumberVisibleProperty =
        new Property<bool>();

    /// <summary>
    /// Visibility of the count number.
    /// </summary>
    public Property<bool> CountNumberVisibleProperty
    {
        get { return _privateCountNumberVisibleProperty; }
    }

    public bool CountNumberVisible
    {
        get { return CountNumberVisibleProperty.GetValue(); }
        set { CountNumberVisibleProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateCompetitionBonusProperty = new Property<bool>();

    /// <summary>
    /// Shows if item has competition related bonuses.
    /// </summary>
    public Property<bool> CompetitionBonusProperty
    {
        get { return _privateCompetitionBonusProperty; }
    }

    public bool CompetitionBonus
    {
        get { return CompetitionBonusProperty.GetValue(); }
        set { CompetitionBonusProperty.SetValue(value); }
    }

    private readonly Property<string> _privateCompetitionBonusValueProperty = new Property<string>();

    /// <summary>
    /// Competition related star button value.
    /// </summary>
    public Property<string> CompetitionBonusValueProperty
    {
        get { return _privateCompetitionBonusValueProperty; }
    }

    public string CompetitionBonusValue
    {
        get { return CompetitionBonusValueProperty.GetValue(); }
        set { CompetitionBonusValueProperty.SetValue(value); }
    }

    private readonly Property<Vector3> _privateBuyButtonPositionProperty = new Property<Vector3>();

    /// <summary>
    /// Buy button position.
    /// </summary>
    public Property<Vector3> BuyButtonPositionProperty
    {
        get { return _privateBuyButtonPositionProperty; }
    }

    public Vector3 BuyButtonPosition
    {
        get { return BuyButtonPositionProperty.GetValue(); }
        set { BuyButtonPositionProperty.SetValue(value); }
    }

    private readonly Property<Vector3> _privatePricePositionProperty = new Property<Vector3>();

    /// <summary>
    /// Position of the price label, reset together with BuyButtonPosition in UpdateButtonsPosition.
    /// </summary>
    public Property<Vector3> PricePositionProperty
    {
        get { return _privatePricePositionProperty; }
    }

    public Vector3 PricePosition
    {
        get { return PricePositionProperty.GetValue(); }
        set { PricePositionProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateMassiveActionAvailableProperty = new Property<bool>();

    /// <summary>
    /// Massive actions available.
    /// </summary>
    public Property<bool> MassiveActionAvailableProperty
    {
        get { return _privateMassiveActionAvailableProperty; }
    } 

    public bool MassiveActionAvailable
    {
        get { return MassiveActionAvailableProperty.GetValue(); }
        set { MassiveActionAvailableProperty.SetValue(value); }
    }

    #endregion

    /// <summary>
    /// AutoLoadImage starts true, so UpdateData fetches the icon unless the owner turns it off
    /// before SetItem.
    /// </summary>
    public BaseItem(string prefabName = "GameItem")
        : base(prefabName)
    {
        AutoLoadImage = true;
    }

    /// <summary>
    /// Uses the item. Fires use event.
    /// </summary>
    public virtual void Use()
    {
        // With a validator, UseValided runs whenever the validator reports its answer; with none,
        // the use counts as allowed.
        if (ActionValidator != null)
        {
            ActionValidator.ValidateUse(Item, UseValided);
        }
        else
        {
            UseValided(true);
        }
    }

    /// <summary>
    /// Handler of use answer.
    /// </summary>
    /// <param name="result">Result of use answer.</param>
    protected virtual void UseValided(bool result)
    {
        if (!result)
        {
            return;
        }

        // If the owning panel is already being cleaned when the answer arrives, nothing is shown
        // or fired.
        if (IsPanelCleaning)
        {
            return;
        }

        // Each check below returns true when it has taken over the request, usually by opening a
        // dialog whose confirm action fires the use itself, so the order decides which rule wins:
        // a skin item while a different skin is active stops here and never reaches the boost
        // check.
        if (UseRefreshAllianceTasks())
        {
            return;
        }

        if (UseCitySkin())
        {
            return;
        }

        if (UseBoostItem())
        {
            return;
        }

        if (UseReturnToKingdomItem())
        {
            return;
        }

        // CheckPointsForSet shows its own alert before returning false.
        if (!CheckPointsForSet())
            return;


        // Default path: a single use paid without hard currency.
        FireUseClick(false);
    }

    /// <summary>
    /// Only HeroSetsSlots items are checked: the hero's set points are compared with RequeredPoints
    /// of the HeroSets entry indexed by HeroSets.Count, and once they reach it an alert is shown
    /// and false blocks both single and bulk use.
    /// </summary>
    protected bool CheckPointsForSet()
    {
        bool result = true;
        if (Item.Type == ItemType.HeroSetsSlots)
        {
            if (CoreBase.Game.User.CurrentCity.Hero.SetsPoints >=
                CoreBase.Game.Dictionary.HeroSets[CoreBase.Game.Dictionary.HeroSets.Count].RequeredPoints)
            {
                result = false;
                PanelManager.OpenAlertDialog(Language.Message.Attention,
                    Language.Message.YouAlreadyUnlockedMaximumSlots, ()=>{PanelManager.Back();}, Language.Common.Close);
            }
        }

        return result;
    }

    /// <summary>
    /// Only KingBattleResturn items are handled here, and for them the method always returns true.
    /// With no CityPhantom an alert is shown and no use event fires. When CheckCityMove passes, a
    /// confirmation sends ReturnKingdomCityBattle directly and also fires no use event. Otherwise
    /// the relocation-conditions dialog opens, and its callback reruns this method so the move
    /// check is repeated.
    /// </summary>
    private bool UseReturnToKingdomItem()
    {
        if (Item.Type != ItemType.KingBattleResturn)
        {
            return false;
        }

        if (CoreBase.Game.User.CurrentCity.CityPhantom == null)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention,
                Language.KingdomsWar.YouCannotPerformActionWhileBeingInYourHomeKingdom, () =>
                {
                    PanelManager.Back();
                }, Language.Common.Close);

            return true;
        }

        if (CoreBase.Game.CityManager.CheckCityMove(CoreBase.Game.User.CurrentCityId))
        {
            // Label of the confirm button.
            String confirmLabel = Language.Common.Yes;
            PanelManager.OpenAlertDialog(
                Language.Message.Attention,
                Language.KingdomsWar.AreYouSureWantReturnYourTownBackYourHomeKingdom,
                () => {
                    SoundManager.Instance.PlaySoundByName("city_moved");
                    // All panels are closed before the request is sent.
                    PanelManager.CloseAll();
                    CoreBase.Server.City.ReturnKingdomCityBattle(CoreBase.Game.User.CurrentCityId, CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId, false);
                },
                confirmLabel, () => { PanelManager.Back(); }, Language.Common.Noo);
        }
        else
        {
            PanelManager.OpenCityRelocationConditionsDialog(new Point(), p =>
            {
                UseReturnToKingdomItem();
            });
        }

        return true;
    }

    private bool UseRefreshAllianceTasks()
    {
        // Matches by id against the dictionary's RefreshAlliance item; the prompt appears only
        // when the user has no alliance.
        DictionaryInfo.Item refreshAllianeTasksItem = DataHelper.GetItemInfo(ItemType.RefreshAlliance);
        if (Item.Id != refreshAllianeTasksItem.Id || CoreBase.Game.User.Alliance != null)
            return false;

        // The warning names the item; Yes closes it and still fires the use, No only closes it.
        PanelManager.OpenAlertDialog(Language.Message.Attention,
            String.Format(Language.Message.PlayerNotInClanButUseClanItem,
               (string) Language.Items.Name[Item.Id]),
            () =>
                {
                    PanelManager.Back();
                    FireUseClick(false);
                },
            Language.Common.Yes,
            () => PanelManager.Back(), Language.Common.Noo);

        return true;
    }

    private bool UseCitySkin()
    {
        // The check intercepts only when a different skin boost is active; an item for the skin
        // already active falls through to the later checks, such as boost reactivation.
        if (Item.Type != ItemType.SkinForCity ||
            CoreBase.Game.User.CurrentCity.BoostSkin == null ||
            CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Id == Item.Value)
        {
            return false;
        }

        PanelManager.ShowHasAlreadyActivatedBoostDialog(Item, () =>
        {
            // The confirm action raises UseClick with a default single, non-money UseItemData, the
            // same data as FireUseClick(false), but its Result is ignored.
            if (UseClick == null)
            {
                return;
            }

            var data = new UseItemData(Item);
            UseClick(data);
        });

        //Play sound for activating city skin
        SoundManager.Instance.PlaySoundByName("click_base");

        return true;
    }

    private bool UseBoostItem()
    {
        // DataHelper.HasToReActiveBoost decides whether a confirmation is needed; if it is, the
        // dialog's confirm fires the use.
        if (!DataHelper.HasToReActiveBoost(Item))
        {
            return false;
        }

        PanelManager.ShowActivateBoostDialog(Item, DataHelper.ItemTypeToBoostType(Item.Type), () => FireUseClick(false));

        //Play sound to inform user that the boost is to be re-activated
        SoundManager.Instance.PlaySoundByName("click_base");

        return true;
    }

    /// <summary>
    /// Gets inner content of the background.
    /// </summary>
    public GameObject InnerContent
    {
        get
        {
            // Finds the "Background" child once Instance exists and caches it; before that it
            // returns null.
            if (_innerContent == null && Instance)
            {
                _innerContent = Instance.transform.Find("Background").gameObject;
            }

            return _innerContent;
        }
    }

    private GameObject _innerContent;

    /// <summary>
    /// Sets the item and updates data to visualize.
    /// </summary>
    /// <param name="item">Item to show.</param>
    public virtual void SetItem(DictionaryInfo.Item item)
    {
        Item = item;

        // A non-null item subscribes to item changes once; a null item unsubscribes, so an empty
        // tile gets no change events.
        if (item != null)
        {
            if (!_subscribed)
            {
                CoreBase.Game.ItemManager.ItemsChanged += ItemsChangedHandler;
            }
            _subscribed = true;
        }
        else
        {
            if (_subscribed)
            {
                CoreBase.Game.ItemManager.ItemsChanged -= ItemsChangedHandler;
            }
            _subscribed = false;
        }

        // Runs even for a null item so the image is reset.
        UpdateData();

    }

    /// <summary>
    /// Loads image of the item.
    /// </summary>
    public virtual void LoadImage()
    {
        if (Item == null)
        {
            return;
        }

        // The image is fetched from the item's IconURL.
        SetImage(ImageProperty, Item.IconURL);
    }

    /// <summary>
    /// Cleans the control.
    /// </summary>
    public override void Clean()
    {
        base.Clean();

        // Unsubscribing is harmless if the handler was never added.
        CoreBase.Game.ItemManager.ItemsChanged -= ItemsChangedHandler;
        // Cancels any pending wait under this tile's hash-based key, the same key UpdateData
        // cancels.
        Helper.StopWait("ShopItem.LoadImage." + GetHashCode());

        ActionValidator = null;
    }

    /// <summary>
    /// Creates the controls in this instance.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();

        // Count visibility is turned on before the first UpdateData.
        CountNumberVisible = true;

        UpdateData();
    }

    /// <summary>
    /// Updates data to visualize.
    /// </summary>
    protected virtual void UpdateData()
    {
        // Any pending image wait is cancelled and the image property reset before the null check,
        // so an empty or recycled tile always gets this reset.
        Helper.StopWait("ShopItem.LoadImage." + GetHashCode());
        SetImage(ImageProperty);

        if (Item == null)
        {
            return;
        }

        // Title
        Title = Language.Items.Name[Item.Id];
        // Editor only: an item with no localized name shows "+" followed by its dictionary name.
        if (Application.isEditor && string.IsNullOrEmpty(Title))
        {
            Title = "+" + Item.Name;
        }
        ItemCountTitile = Language.Items_Store_Dialog.PlayerHas2;
        Description = Language.Items.Description_tech[Item.Id];

        // UpdateUserData also calls UpdateButtonsPosition, so the positions are set twice per
        // UpdateData.
        UpdateUserData();

        if (AutoLoadImage)
        {
            LoadImage();
        }

        UpdateButtonsPosition();
    }

    /// <summary>
    /// Updates user related data.
    /// </summary>
    protected virtual void UpdateUserData()
    {
        if (Item == null)
        {
            return;
        }
        ItemData userItem = DataHelper.GetUserItem(Item.Id);
        // No user holding counts as 0; the shown value is formatted with separators and zero
        // decimals.
        Count = userItem != null ? userItem.Count : 0;
        CountValue = Helper.FormatNumberWithSeparator(Count, 0);

        UpdateButtonsPosition();
    }

    /// <summary>
    /// Updates positions of the buttons.
    /// </summary>
    protected virtual void UpdateButtonsPosition()
    {
        // Fixed layout for the base tile; subclasses override this method to move the buttons.
        BuyButtonPosition = new Vector3(342, -71);
        PricePosition = new Vector3(121, -74);
    }

    /// <summary>
    /// Handles items changed event.
    /// </summary>
    /// <param name="type">Update type.</param>
    /// <param name="list">List of ids of the changed items.</param>
    protected virtual void ItemsChangedHandler(UpdateTypes type, List<int> list)
    {
        // Filters by id: for a changed list [5, 9], a tile whose Item.Id is 9 refreshes its count,
        // and any other tile ignores the event. Title and image are not reloaded.
        if (Item == null || !list.Contains(Item.Id))
        {
            return;
        }

        UpdateUserData();
    }

    /// <summary>
    /// Handles rect change event.
    /// </summary>
    protected override void RectChanged()
    {
        base.RectChanged();

        // If the IoC container can't resolve a helper, nothing happens and resolution is tried
        // again on the next rect change.
        if (_helper == null)
        {
            _helper = IoCSetup.Resolve<IBaseItemHelper>();
        }

        if (_helper != null)
        {
            _helper.RectChange(this);
        }

    }

    /// <summary>
    /// Fires the use click event.
    /// </summary>
    /// <param name="money">Determines whether it is need to use money to application.</param>
    /// <param name="count">Count to use.</param>
    /// <returns>Returns the result set by the event handlers, or false if there are no subscribers.</returns>
    protected bool FireUseClick(bool money, int count = 1)
    {
        // Without subscribers this returns false, which MassiveUseHandler reads as "not handled"
        // and so calls the server itself.
        if (UseClick == null)
        {
            return false;
        }

        var data = new UseItemData(Item, money, count);
        UseClick(data);

        return data.Result;
    }

    public override void Pooled()
    {
        base.Pooled();
        // Handlers are cleared first so the reset in SetItem(null) can't reach an old owner;
        // SetItem(null) then unsubscribes and resets the displayed data.
        UseClick = null;
        SetItem(null);
    }

    #region Massive

    /// <summary>
    /// Data model for the event.
    /// </summary>
    public class UseItemData
    {
        /// <summary>
        /// Defaults describe a single use without hard currency; Result starts false.
        /// </summary>
        public UseItemData(DictionaryInfo.Item item, bool money = false, int count = 1)
        {
            this.Item = item;
            this.Money = money;
            this.Count = count;
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        public DictionaryInfo.Item Item { get; private set; }

        /// <summary>
        /// Discribes whether it is used hard currency.
        /// </summary>
        public bool Money { get; private set; }

        /// <summary>
        /// Gets the count.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Gets or sets the result of main event to handle external events.
        /// </summary>
        public bool Result { get; set; }
    }

    private readonly Property<float> _privateLongTapSliderValueProperty = new Property<float>();

    public Property<float> LongTapSliderValueProperty
    {
        get { return _privateLongTapSliderValueProperty; }
    }

    public float LongTapSliderValue
    {
        get { return LongTapSliderValueProperty.GetValue(); }
        set
        {
            // Any value above 0 shows the slider, and 0 or below hides it, so resetting to 0 also
            // hides it.
            LongTapSliderVisibility = value > 0f;
            LongTapSliderValueProperty.SetValue(value);
        }
    }

    private readonly Property<bool> _privateLongTapSliderVisibilityProperty = new Property<bool>();

    public Property<bool> LongTapSliderVisibilityProperty
    {
        get { return _privateLongTapSliderVisibilityProperty; }
    }

    public bool LongTapSliderVisibility
    {
        get { return LongTapSliderVisibilityProperty.GetValue(); }
        set { LongTapSliderVisibilityProperty.SetValue(value); }
    }

    private readonly Property<Vector3> _privateLongTapSliderPositionProperty = new Property<Vector3>();

    public Property<Vector3> LongTapSliderPositionProperty
    {
        get { return _privateLongTapSliderPositionProperty; }
    }

    public Vector3 LongTapSliderPosition
    {
        get { return LongTapSliderPositionProperty.GetValue(); }
        set { LongTapSliderPositionProperty.SetValue(value); }
    }

    /// <summary>
    /// Starts the fill animation, then places the slider at the sender widget's local position; a
    /// sender that is not a GameObject leaves the previous position in place.
    /// </summary>
    public void MassiveLongTapBegin(object sender)
    {
        StartLongTapCoroutine();

        var go = sender as GameObject;
        if (go == null)
        {
            return;
        }

        LongTapSliderPosition = go.GetComponent<UIWidget>().transform.localPosition;
    }

    public void MassiveLongTapEnd(object sender)
    {
        // Releasing starts draining the slider over 0.25 s.
        StartLongTapClearingCoroutine();
    }

    /// <summary>
    /// Handles to coroutines hosted on PanelManager.Instance; each start stops both so a fill and a
    /// drain never run together.
    /// </summary>
    private Coroutine _longTapProcessCoroutine;
    private Coroutine _longTapClearingProcessCoroutine;

    private void StartLongTapCoroutine()
    {
        // Resets to 0, which also hides the slider, before the previous coroutines are stopped.
        LongTapSliderValue = 0f;

        StopLongTapCoroutine();
        StopLongTapClearingCoroutine();

        _longTapProcessCoroutine = PanelManager.Instance.StartCoroutine(ProceedLongTapAnimation());
    }

    private void StartLongTapClearingCoroutine(bool immediately = false)
    {
        StopLongTapCoroutine();
        StopLongTapClearingCoroutine();

        // Draining takes 0.25 s, or 0.01 s when it must happen at once, as before opening the bulk
        // panel.
        _longTapClearingProcessCoroutine =
            PanelManager.Instance.StartCoroutine(ProceedLongTapAnimation(false, immediately ? .01f : .25f));
    }

    private void StopLongTapClearingCoroutine()
    {
        if (_longTapClearingProcessCoroutine != null)
        {
            PanelManager.Instance.StopCoroutine(_longTapClearingProcessCoroutine);
            _longTapClearingProcessCoroutine = null;
        }
    }

    private void StopLongTapCoroutine()
    {
        if (_longTapProcessCoroutine != null)
        {
            PanelManager.Instance.StopCoroutine(_longTapProcessCoroutine);
            _longTapProcessCoroutine = null;
        }
    }

    /// <summary>
    /// Moves the slider so a full 0-to-1 sweep takes `time` seconds. timeleft starts at 0 and only
    /// decreases, so a step is applied every frame. accum sums per-frame rates, and accum / frames
    /// is their average. The step is one average frame time divided by `time`. At 60 fps and time 1
    /// the step is about 0.0167, so it fills in about 60 frames; draining with 0.25 gives about
    /// 0.067, roughly 15 frames.
    /// </summary>
    private IEnumerator ProceedLongTapAnimation(bool increment = true, float time = 1f)
    {
        float accum = 0f;
        int frames = 0;
        float timeleft = 0f;

        while (true)
        {
            timeleft -= Time.deltaTime;
            // At timeScale 1 this is the current frame's rate, e.g. 1 / 0.02 = 50.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;

            if (timeleft <= 0.0)
            {
                float fps = accum / frames;
                float frameTime = 1f / fps;
                float step = frameTime / time;

                if (increment)
                {
                    LongTapSliderValue += step;
                }
                else
                {
                    LongTapSliderValue -= step;
                }
            }

            // Overshoot ends the matching coroutine. The value is left as is, so a drained slider
            // sits just below 0 and stays hidden.
            if (LongTapSliderValue > 1)
            {
                StopLongTapCoroutine();
            }

            if (LongTapSliderValue < 0)
            {
                StopLongTapClearingCoroutine();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Handler for massive action using item. 
    /// </summary>
    /// <param name="sender">Sender of the action. Must be present to correctly detect slider position.</param>
    public virtual void MassiveUse(object sender)
    {
        // Opening the panel is deferred so that a boost or skin confirmation dialog can run it
        // later.
        Action showMassivePanelAction = () => ShowMassivePanel(sender, Item.Id, MassiveActionConst.Mode.Use,
            MassiveUseHandler);

        if (ActionValidator != null)
        {
            ActionValidator.ValidateUse(Item, allowed =>
                {
                    // Each check that returns false has already shown its own dialog; when
                    // CheckBoostReactivate opens one, its confirm opens the panel directly.
                    if (allowed && CheckBoostReactivate(Item, showMassivePanelAction) && CheckPointsForSet())
                    {
                        showMassivePanelAction();
                    }
                });
        }
        else if (CheckBoostReactivate(Item, showMassivePanelAction) && CheckPointsForSet())
        {
            showMassivePanelAction();
        }
    }

    private void MassiveUseHandler(UseItemData data)
    {
        // A count of 0 or less is ignored; if a UseClick handler sets Result to true, no server
        // request is sent.
        if (data.Count <= 0 || FireUseClick(data.Money, data.Count))
        {
            return;
        }

        // Otherwise the chosen count is sent straight to the server for the current city.
        CoreBase.Server.Item.UseItem(CoreBase.Game.User.CurrentCityId, data.Item.Id, data.Count);
    }

    /// <summary>
    /// Returns true when nothing blocks the use; otherwise it shows a dialog that will run
    /// yesAction on confirm, plays a click and returns false.
    /// </summary>
    protected bool CheckBoostReactivate(DictionaryInfo.Item item,System.Action yesAction)
    {
        if (DataHelper.HasToReActiveBoost(item))
        {
            PanelManager.ShowActivateBoostDialog(item, DataHelper.ItemTypeToBoostType(item.Type), yesAction);
            SoundManager.Instance.PlaySoundByName("click_base");
            return false;
        }

        if (Item.Type == ItemType.SkinForCity &&
            CoreBase.Game.User.CurrentCity.BoostSkin != null &&
            CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Id != item.Value)
        {
            PanelManager.ShowHasAlreadyActivatedBoostDialog(item, () =>
                {
                    // The confirm action runs yesAction two frames later through Helper.WaitFrame.
                    Helper.WaitFrame(2, yesAction, null);
                });

            //Play sound for activating city skin
            SoundManager.Instance.PlaySoundByName("click_base");
            return false;
        }

        return true;
    }

    protected void ShowMassivePanel(object target, int itemId, MassiveActionConst.Mode mode, UnityEngine.Events.UnityAction<UseItemData> massiveAction)
    {
        // Drains the long-press slider almost at once before the panel opens.
        StartLongTapClearingCoroutine(true);

        // Stops a surrounding list box so the long press doesn't leave it scrolling.
        var scrollview = NGUITools.FindInParents<UIListBox>(UIWidget.transform);
        if (scrollview != null)
        {
            scrollview.StopScroll();
        }

        // Speedup items inside a SpeedupPanel use that panel's inline bulk block instead of the
        // dialog.
        if (Item.Type == ItemType.NerfSpeedup && ParentPanel is SpeedupPanel)
        {
            ((SpeedupPanel)ParentPanel).ShowMassiveSpeedupBlock(target as GameObject, itemId, mode);
            return;
        }
        
        // The dialog reads the mode, item id and callback under these keys.
        var panelData = new PanelData();

        panelData.Set("mode", mode);
        panelData.Set("itemId", itemId);
        panelData.Set("massive_apply_action", massiveAction);

        PanelManager.Instance.OpenPanel(typeof(MassiveApplyDialog), panelData, -1);
    }

    protected bool CheckUserMoney()
    {
        // Compares the user's hard currency with the item's RealMoney price. On a shortfall it
        // drains the slider, records a billing trigger with the item id and opens the
        // not-enough-money dialog with that price.
        if (CoreBase.Game.User.Money < Item.RealMoney)
        {
            StartLongTapClearingCoroutine(true);

            int type = (int)DepositTriggerType.DepositFromShowItemNotEnoughMoney;
            BillingStatistics.SetTriggerType((DepositTriggerType)type, new[] { Item.Id.ToString() });


            int badMoney = Item.RealMoney;
            PanelManager.OpenNotEnoughtMoneyDialog(null, null, badMoney);
            return false;
        }
        return true;
    }

    #endregion

}
