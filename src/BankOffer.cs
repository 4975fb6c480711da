/*
 * Displays one bank purchase proposal as a data-bound control, fills its view properties from a
 * ProposalData, and starts an in-app purchase when its buy button is clicked. Setup is lazy:
 * SetContentVisible runs Initialize and Update the first time the content is shown, and loads
 * banner and present images on every show. Initialize picks one of several setup paths by proposal
 * type; the non-Single paths build rows of present items and register each one with the shared
 * hint control. PreferableSize computes the height from the same visible-present list that builds
 * those rows. _helper is resolved in CreateControls, which must run before PreferableSize or
 * Initialize read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data;
using UnityEngine;
using Braredex.Vikings.Server.API;
using Dictionary = Braredex.Vikings.Server.API.Dictionary;

/// <summary>
/// Subclasses can change the presents shown, the grid building, the hint text, the update step and
/// the package title through the virtual and protected members. The protected constructor skips the
/// position offset, ProposalId and the city-boost-skin lookup.
/// </summary>
public class BankOffer : DynamicControl
{
    #region Properties
    /// <summary>
    /// Vertical gap inserted between rows of presents in InitOfferPresents; PreferableSize adds a
    /// matching share of it to the height.
    /// </summary>
    private const int DISTANCE_BETWEEN_BONUSES = 8;
    /// <summary>
    /// Number of presents per row: a new row starts after every sixth present, and PreferableSize
    /// counts rows with the same divisor.
    /// </summary>
    protected const int PRESENTS_COUNT_IN_LINE = 6;

    /// <summary>
    /// Shared by all instances and overwritten on each purchase click, so it holds only the most
    /// recent attempt.
    /// </summary>
    public static string LastOfferID;
    public static string LastOfferCurrency;
    /// <summary>
    /// Holds the price string shown to the user (user price, or the USD price as a fallback), not a
    /// parsed number.
    /// </summary>
    public static string LastOfferPrice;

    #region Title
    /// <summary>
    /// Each region wraps an EZData.Property that the bound view reads; the plain property gets and
    /// sets through GetValue and SetValue rather than keeping its own field, so every write reaches
    /// the view.
    /// </summary>
    private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();
    public EZData.Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }
    #endregion

    #region Value
    private readonly EZData.Property<string> _privateMoneyValueProperty = new EZData.Property<string>();
    public EZData.Property<string> MoneyValueProperty
    {
        get { return _privateMoneyValueProperty; }
    }

    public string MoneyValue
    {
        get { return MoneyValueProperty.GetValue(); }
        set { MoneyValueProperty.SetValue(value); }
    }
    #endregion

    #region AdditionalMoney
    private readonly EZData.Property<string> _privateAdditionalMoneyProperty = new EZData.Property<string>();
    public EZData.Property<string> AdditionalMoneyProperty
    {
        get { return _privateAdditionalMoneyProperty; }
    }

    public string AdditionalMoney
    {
        get { return AdditionalMoneyProperty.GetValue(); }
        set { AdditionalMoneyProperty.SetValue(value); }
    }
    #endregion

    #region AdditionalPercentage
    private readonly EZData.Property<string> _privateAdditionalPercentageProperty = new EZData.Property<string>();
    public EZData.Property<string> AdditionalPercentageProperty
    {
        get { return _privateAdditionalPercentageProperty; }
    }

    public string AdditionalPercentage
    {
        get { return AdditionalPercentageProperty.GetValue(); }
        set { AdditionalPercentageProperty.SetValue(value); }
    }
    #endregion

    #region AdditionalPercentageText
    private readonly EZData.Property<string> _privateAdditionalPercentageTextProperty = new EZData.Property<string>();
    public EZData.Property<string> AdditionalPercentageTextProperty
    {
        get { return _privateAdditionalPercentageTextProperty; }
    }

    public string AdditionalPercentageText
    {
        get { return AdditionalPercentageTextProperty.GetValue(); }
        set { AdditionalPercentageTextProperty.SetValue(value); }
    }
    #endregion

    #region PriceText
    private readonly EZData.Property<string> _privatePriceTextProperty = new EZData.Property<string>();
    public EZData.Property<string> PriceTextProperty
    {
        get { return _privatePriceTextProperty; }
    }

    public string PriceText
    {
        get { return PriceTextProperty.GetValue(); }
        set { PriceTextProperty.SetValue(value); }
    }
    #endregion

    #region BuyBtnText
    private readonly EZData.Property<string> _privateBuyBtnTextProperty = new EZData.Property<string>();
    public EZData.Property<string> BuyBtnTextProperty
    {
        get { return _privateBuyBtnTextProperty; }
    }

    public string BuyBtnText
    {
        get { return BuyBtnTextProperty.GetValue(); }
        set { BuyBtnTextProperty.SetValue(value); }
    }
    #endregion

    #region FreeLabel
    private readonly EZData.Property<string> _privateFreeLabelProperty = new EZData.Property<string>();
    public EZData.Property<string> FreeLabelProperty
    {
        get { return _privateFreeLabelProperty; }
    }

    public string FreeLabel
    {
        get { return FreeLabelProperty.GetValue(); }
        set { FreeLabelProperty.SetValue(value); }
    }
    #endregion

    #region OldPriceText
    private readonly EZData.Property<string> _privateOldPriceTextProperty = new EZData.Property<string>();
    public EZData.Property<string> OldPriceTextProperty
    {
        get { return _privateOldPriceTextProperty; }
    }

    public string OldPriceText
    {
        get { return OldPriceTextProperty.GetValue(); }
        set { OldPriceTextProperty.SetValue(value); }
    }
    #endregion

    #region OldPriceTitle
    private readonly EZData.Property<string> _privateOldPriceTitleProperty = new EZData.Property<string>();
    public EZData.Property<string> OldPriceTitleProperty
    {
        get { return _privateOldPriceTitleProperty; }
    }

    public string OldPriceTitle
    {
        get { return OldPriceTitleProperty.GetValue(); }
        set { OldPriceTitleProperty.SetValue(value); }
    }
    #endregion

    #region FullListBtnText
    private readonly EZData.Property<string> _privateFullListBtnTextProperty = new EZData.Property<string>();
    public EZData.Property<string> FullListBtnTextProperty
    {
        get { return _privateFullListBtnTextProperty; }
    }

    public string FullListBtnText
    {
        get { return FullListBtnTextProperty.GetValue(); }
        set { FullListBtnTextProperty.SetValue(value); }
    }
    #endregion

    #region OldPriceIsVisible
    /// <summary>
    /// Set in Initialize and again in InitSaleOffer, both times from OldProductId &gt; 0.
    /// </summary>
    private readonly EZData.Property<bool> _privateOldPriceIsVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> OldPriceIsVisibleProperty
    {
        get { return _privateOldPriceIsVisibleProperty; }
    }

    public bool OldPriceIsVisible
    {
        get { return OldPriceIsVisibleProperty.GetValue(); }
        set { OldPriceIsVisibleProperty.SetValue(value); }
    }
    #endregion

    #region SaleOut
    private readonly EZData.Property<string> _privateSaleOutProperty = new EZData.Property<string>();
    public EZData.Property<string> SaleOutProperty
    {
        get { return _privateSaleOutProperty; }
    }

    public string SaleOut
    {
        get { return SaleOutProperty.GetValue(); }
        set { SaleOutProperty.SetValue(value); }
    }
    #endregion

    #region RemainingTime
    private readonly EZData.Property<string> _privateRemainingTimeProperty = new EZData.Property<string>();
    public EZData.Property<string> RemainingTimeProperty
    {
        get { return _privateRemainingTimeProperty; }
    }

    public string RemainingTime
    {
        get { return RemainingTimeProperty.GetValue(); }
        set { RemainingTimeProperty.SetValue(value); }
    }
    #endregion

    #region RemainingTimeText
    private readonly EZData.Property<string> _privateRemainingTimeTextProperty = new EZData.Property<string>();
    public EZData.Property<string> RemainingTimeTextProperty
    {
        get { return _privateRemainingTimeTextProperty; }
    }

    public string RemainingTimeText
    {
        get { return RemainingTimeTextProperty.GetValue(); }
        set { RemainingTimeTextProperty.SetValue(value); }
    }
    #endregion

    #region PresentExists
    private readonly EZData.Property<bool> _privatePresentExistsProperty = new EZData.Property<bool>();
    public EZData.Property<bool> PresentExistsProperty
    {
        get { return _privatePresentExistsProperty; }
    }

    public bool PresentExists
    {
        get { return PresentExistsProperty.GetValue(); }
        set { PresentExistsProperty.SetValue(value); }
    }
    #endregion

    #region AdditionalMoneyExist
    private readonly EZData.Property<bool> _privateAdditionalMoneyExistProperty = new EZData.Property<bool>();
    public EZData.Property<bool> AdditionalMoneyExistProperty
    {
        get { return _privateAdditionalMoneyExistProperty; }
    }

    public bool AdditionalMoneyExist
    {
        get { return AdditionalMoneyExistProperty.GetValue(); }
        set { AdditionalMoneyExistProperty.SetValue(value); }
    }
    #endregion

    #region PresentDescription
    private readonly EZData.Property<string> _privatePresentDescriptionProperty = new EZData.Property<string>();
    public EZData.Property<string> PresentDescriptionProperty
    {
        get { return _privatePresentDescriptionProperty; }
    }

    public string PresentDescription
    {
        get { return PresentDescriptionProperty.GetValue(); }
        set { PresentDescriptionProperty.SetValue(value); }
    }
    #endregion

    #region PresentIcon
    private readonly EZData.Property<Texture2D> _privatePresentIconProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> PresentIconProperty
    {
        get { return _privatePresentIconProperty; }
    }

    public Texture2D PresentIcon
    {
        get { return PresentIconProperty.GetValue(); }
        set { PresentIconProperty.SetValue(value); }
    }
    #endregion

    #region CoinsQuantityIcon
    private readonly EZData.Property<string> _privateCoinsQuantityIconProperty = new EZData.Property<string>();
    public EZData.Property<string> CoinsQuantityIconProperty
    {
        get { return _privateCoinsQuantityIconProperty; }
    }

    public string CoinsQuantityIcon
    {
        get { return CoinsQuantityIconProperty.GetValue(); }
        set { CoinsQuantityIconProperty.SetValue(value); }
    }
    #endregion

    #region NotURLImage
    /// <summary>
    /// True when the single-offer present is drawn from a local sprite named by NotURLImagePath,
    /// rather than from a texture loaded into PresentIcon.
    /// </summary>
    private readonly EZData.Property<bool> _privateNotURLImageProperty = new EZData.Property<bool>();
    public EZData.Property<bool> NotURLImageProperty
    {
        get { return _privateNotURLImageProperty; }
    }

    public bool NotURLImage
    {
        get { return NotURLImageProperty.GetValue(); }
        set { NotURLImageProperty.SetValue(value); }
    }
    #endregion

    #region NotURLImagePath
    private readonly EZData.Property<string> _privateNotURLImagePathProperty = new EZData.Property<string>();
    public EZData.Property<string> NotURLImagePathProperty
    {
        get { return _privateNotURLImagePathProperty; }
    }

    public string NotURLImagePath
    {
        get { return NotURLImagePathProperty.GetValue(); }
        set { NotURLImagePathProperty.SetValue(value); }
    }
    #endregion

    #region TimeEnable
    private readonly EZData.Property<bool> _privateTimeEnableProperty = new EZData.Property<bool>();
    public EZData.Property<bool> TimeEnableProperty
    {
        get { return _privateTimeEnableProperty; }
    }

    public bool TimeEnable
    {
        get { return TimeEnableProperty.GetValue(); }
        set { TimeEnableProperty.SetValue(value); }
    }
    #endregion

    #region BannerImage
    private readonly EZData.Property<Texture2D> _privateBannerImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> BannerImageProperty
    {
        get { return _privateBannerImageProperty; }
    }

    public Texture2D BannerImage
    {
        get { return BannerImageProperty.GetValue(); }
        set { BannerImageProperty.SetValue(value); }
    }
    #endregion

    #region MoneyValuePosition
    /// <summary>
    /// Written by InitUsualOffer: the amount sits 12 units higher when an additional-money line is
    /// shown below it.
    /// </summary>
    private readonly EZData.Property<Vector2> _privateMoneyValuePositionProperty = new EZData.Property<Vector2>();
    public EZData.Property<Vector2> MoneyValuePositionProperty
    {
        get { return _privateMoneyValuePositionProperty; }
    }

    public Vector2 MoneyValuePosition
    {
        get { return MoneyValuePositionProperty.GetValue(); }
        set { MoneyValuePositionProperty.SetValue(value); }
    }
    #endregion

    #region IconGoldPosition
    private readonly EZData.Property<Vector2> _privateIconGoldPositionProperty = new EZData.Property<Vector2>();
    public EZData.Property<Vector2> IconGoldPositionProperty
    {
        get { return _privateIconGoldPositionProperty; }
    }

    public Vector2 IconGoldPosition
    {
        get { return IconGoldPositionProperty.GetValue(); }
        set { IconGoldPositionProperty.SetValue(value); }
    }
    #endregion

    #region AdditionalGoldText
    private readonly EZData.Property<string> _privateAdditionalGoldTextProperty = new EZData.Property<string>();
    public EZData.Property<string> AdditionalGoldTextProperty
    {
        get { return _privateAdditionalGoldTextProperty; }
    }

    public string AdditionalGoldText
    {
        get { return AdditionalGoldTextProperty.GetValue(); }
        set { AdditionalGoldTextProperty.SetValue(value); }
    }
    #endregion

    #region AdditionalGoldValue
    private readonly EZData.Property<string> _privateAdditionalGoldValueProperty = new EZData.Property<string>();
    public EZData.Property<string> AdditionalGoldValueProperty
    {
        get { return _privateAdditionalGoldValueProperty; }
    }

    public string AdditionalGoldValue
    {
        get { return AdditionalGoldValueProperty.GetValue(); }
        set { AdditionalGoldValueProperty.SetValue(value); }
    }
    #endregion

    #region AdditionalGoldExists
    private readonly EZData.Property<bool> _privateAdditionalGoldExistsProperty = new EZData.Property<bool>();
    public EZData.Property<bool> AdditionalGoldExistsProperty
    {
        get { return _privateAdditionalGoldExistsProperty; }
    }

    public bool AdditionalGoldExists
    {
        get { return AdditionalGoldExistsProperty.GetValue(); }
        set { AdditionalGoldExistsProperty.SetValue(value); }
    }
    #endregion

    #region ChildsPosition
    /// <summary>
    /// Written as a side effect of reading PreferableSize, so it changes whenever the layout asks
    /// for the size.
    /// </summary>
    private readonly EZData.Property<Vector2> _privateChildsPositionProperty = new EZData.Property<Vector2>();
    public EZData.Property<Vector2> ChildsPositionProperty
    {
        get { return _privateChildsPositionProperty; }
    }

    public Vector2 ChildsPosition
    {
        get { return ChildsPositionProperty.GetValue(); }
        set { ChildsPositionProperty.SetValue(value); }
    }
    #endregion

    #region ShowWarningMessage
    /// <summary>
    /// Set to true by InitWarningMessage together with Message and TotalSum.
    /// </summary>
    private readonly EZData.Property<bool> _privateShowWarningMessageProperty = new EZData.Property<bool>();
    public EZData.Property<bool> ShowWarningMessageProperty
    {
        get { return _privateShowWarningMessageProperty; }
    }

    public bool ShowWarningMessage
    {
        get { return ShowWarningMessageProperty.GetValue(); }
        set { ShowWarningMessageProperty.SetValue(value); }
    }
    #endregion

    #region Message
    private readonly EZData.Property<string> _privateMessageProperty = new EZData.Property<string>();
    public EZData.Property<string> MessageProperty
    {
        get { return _privateMessageProperty; }
    }

    public string Message
    {
        get { return MessageProperty.GetValue(); }
        set { MessageProperty.SetValue(value); }
    }
    #endregion

    #region TotalSum
    private readonly EZData.Property<string> _privateTotalSumProperty = new EZData.Property<string>();
    public EZData.Property<string> TotalSumProperty
    {
        get { return _privateTotalSumProperty; }
    }

    public string TotalSum
    {
        get { return TotalSumProperty.GetValue(); }
        set { TotalSumProperty.SetValue(value); }
    }
    #endregion

    #region BannerImageVisible
    /// <summary>
    /// Controlled by UpdateBannerImage: false when there is no image URL or the download returns
    /// null.
    /// </summary>
    private readonly EZData.Property<bool> _privateBannerImageVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> BannerImageVisibleProperty
    {
        get { return _privateBannerImageVisibleProperty; }
    }

    public bool BannerImageVisible
    {
        get { return BannerImageVisibleProperty.GetValue(); }
        set { BannerImageVisibleProperty.SetValue(value); }
    }
    #endregion

    /// <summary>
    /// Copied from the proposal by the public constructor; the protected constructor leaves it at
    /// 0.
    /// </summary>
    public int ProposalId;

    protected readonly ProposalData _proposalData;
    /// <summary>
    /// Rank sent with the billing statistics: an index below 10 maps to 10 + index and any other
    /// index to 100 + index. For example, index 3 gives 13 and index 12 gives 112.
    /// </summary>
    private readonly int _position;
    private HintControl _hint;
    /// <summary>
    /// A non-null value stops UpdateBannerImage from starting another banner load; Clean stops the
    /// coroutine on PanelManager and clears the field.
    /// </summary>
    private IEnumerator _downloadImageCoroutine;
    /// <summary>
    /// First present whose item type is CityBoostSkin, or null. It is drawn as its own control
    /// above the grid, removed from the visible presents, and adds 102 to the height.
    /// </summary>
    private readonly PresentData _cityBoostSkinPresent;
    /// <summary>
    /// Set once a purchase has been handed to InAppBilling by this offer.
    /// </summary>
    protected bool _buyIsPressed;
    protected IBankOfferHelper _helper;
    protected static IColorsHelper colorsHelper;

    /// <summary>
    /// Maps hint target ids to the bonus items they belong to, so ItemClickHandler can find the
    /// clicked present; it is created in Initialize before any items are added.
    /// </summary>
    private Dictionary<int, BankBonusItem> _items;
    private Transform _content;
    /// <summary>
    /// Last visibility applied to _content, so that repeated requests for the same state do
    /// nothing.
    /// </summary>
    private bool _lastContentVisible;
    private bool _initialized;


    #endregion

    #region Constructors

    /// <summary>
    /// Resolves the colors helper once for all instances; the static GetPresentDescription needs it
    /// to color material names.
    /// </summary>
    static BankOffer()
    {
        colorsHelper = IoCSetup.Resolve<IColorsHelper>();
    }

    /// <summary>
    /// Besides storing the inputs, scans the presents of non-Single proposals for the first
    /// city-boost-skin item. Presents whose item id is missing from the game dictionary are
    /// skipped.
    /// </summary>
    public BankOffer(ProposalData proposalData, int index, string prefabName, HintControl hint)
        : base(prefabName)
    {
        _hint = hint;
        _proposalData = proposalData;
        _position = index < 10 ? 10 + index : 100 + index;
        ProposalId = _proposalData.ProposalId;

        if (_proposalData.Type != Braredex.Vikings.Server.API.Dictionary.ProposalType.Single)
        {
            foreach (PresentData present in _proposalData.Presents.List)
            {
                DictionaryInfo.Item itemInfo;
                if (CoreBase.Game.Dictionary.Items.TryGetValue(present.ItemId, out itemInfo))
                {
                    if (itemInfo.Type == Dictionary.ItemType.CityBoostSkin)
                    {
                        _cityBoostSkinPresent = present;
                        // Only the first matching present is kept; any later skin present stays in
                        // the normal grid unless it has the same ItemId.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The string argument is passed to the base class as the prefab name; the rank is fixed at 10
    /// and no skin lookup is done.
    /// </summary>
    protected BankOffer(ProposalData proposalData, string index, HintControl hint)
        : base(index)
    {
        _hint = hint;
        _proposalData = proposalData;
        _position = 10;
    }

    #endregion

    /// <summary>
    /// Returns without doing anything when no billing instance exists or a purchase is already
    /// processing. IsProcessing is set to true before anything else, which blocks repeated clicks.
    /// The method then reports the selection, resolves prices, records the static Last* fields and
    /// calls Buy.
    /// </summary>
    public void BuyBtnClick()
    {
        if (InAppBilling.instance != null)
        {
            if (InAppBilling.instance.IsProcessing)
            {
                return;
            }
            _buyIsPressed = true;
            InAppBilling.instance.IsProcessing = true;
            BankPanelContent.IsAnyOfferSelected = true;

            // Either list may be missing from the panel data, so each falls back to an empty list.
            List<int> visibleOffers = Data.Get<List<int>>("visibleOffers") ?? new List<int>();
            List<ProposalData> sortedOffers = Data.Get<List<ProposalData>>("sortedOffers") ?? new List<ProposalData>();

            // When the panel supplied neither list, this offer alone fills both, so the selection
            // event still reports one shown offer.
            if (visibleOffers.Count == 0 && sortedOffers.Count == 0)
            {
                sortedOffers.Add(_proposalData);
                visibleOffers.Add(_proposalData.ProposalId);
            }

            BillingStatistics.BankWindowSelectEvent(_proposalData.ProposalId.ToString(), _position, Data.Get<int>("refreshClicksCount"),
                CoreBase.Game.BankManager.InitOffersArray(visibleOffers, sortedOffers));

            string prodId = string.Empty;
            string currency = string.Empty;
            string old = "0";
            // The loop does not break, so a later product with the same id overwrites an earlier
            // match. prodId ends up holding a price string: the user price, or the USD price when
            // the user price is null. Currency falls back to "USD". old stays "0" when there is no
            // old product or no match.
            foreach (ProductData product in CoreBase.Game.User.BankProduct)
            {
                if (product.ProductId == _proposalData.ProductId)
                {
                    prodId = product.ProductUserPrice ?? product.ProductPriceUsd;
                    currency = product.ProductUserCurrency ?? "USD";
                }
                if (_proposalData.OldProductId > 0)
                {
                    if (product.ProductId == _proposalData.OldProductId.ToString())
                    {
                        old = product.ProductUserPrice ?? product.ProductPriceUsd;
                    }
                }
            }
            CoreBase.Log("before changes:" + prodId + " " + old);

            // These are assigned before Buy is called, so they already describe this offer while
            // Buy runs.
            LastOfferPrice = prodId;
            LastOfferCurrency = currency;
            LastOfferID = _proposalData.ProposalId.ToString();

            // Sends the same rank and price strings that are passed to Buy, plus the old price,
            // which is "0" when there is none.
            BillingStatistics.SendTransactionEvent_v2(_proposalData.ProposalId.ToString(), _position, prodId, currency, old);

            InAppBilling.instance.Buy(_proposalData.ProductId, _proposalData.ProposalId, prodId, currency);
            SoundManager.Instance.PlaySoundByName("purchase", string.Empty);
        }
    }

    /// <summary>
    /// Sets the fullListBtnClick flag and opens the full presents dialog with this proposal and the
    /// statistics context. The context is the refresh click count and the two offer lists, each
    /// defaulting to an empty list.
    /// </summary>
    public void FullListBtnClick()
    {
        Data.Set("fullListBtnClick", true);

        var panelData = new PanelData();
        panelData.Set("caption", Language.Bank_Dialog.Connected_Win_Name_Items);
        panelData.Set("proposal", _proposalData);
        panelData.Set("refreshClicksCount", Data.Get<int>("refreshClicksCount"));
        panelData.Set("sortedOffers", Data.Get<List<ProposalData>>("sortedOffers") ?? new List<ProposalData>());
        panelData.Set("visibleOffers", Data.Get<List<int>>("visibleOffers") ?? new List<int>());

        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<BankFullPresentsListDialog>(), panelData);
        SoundManager.Instance.PlaySoundByName("share", string.Empty);
    }

    /// <summary>
    /// Single offers add children where the base class says; the other types put them under
    /// "Content/childs" and fall back to a top-level "childs" when the nested path is not found.
    /// </summary>
    public override Transform ContentTransform
    {
        get
        {
            if (_proposalData.Type == Braredex.Vikings.Server.API.Dictionary.ProposalType.Single)
            {
                return base.ContentTransform;
            }
            return Instance.transform.Find("Content/childs") ?? Instance.transform.Find("childs");
        }
    }

    /// <summary>
    /// Width is fixed at 768. Height starts from a base value per proposal type, which is 100
    /// larger when there is additional money. Any other proposal type starts at 0. Non-Single
    /// offers also get the present grid rows, and a skin present adds 102.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            int height = 0;
            switch (_proposalData.Type)
            {
                case Dictionary.ProposalType.Single:
                    height = 229;
                    break;
                case Dictionary.ProposalType.Sale:
                    height = _proposalData.AdditionalMoney > 0 ? 866 : 766;
                    // The child block is moved down by the same 100 that the additional money adds
                    // to the height, so the presents start below the bonus gold line.
                    ChildsPosition = _proposalData.AdditionalMoney > 0 ? new Vector2(_helper.ChildPositionOffset, -792) : new Vector2(_helper.ChildPositionOffset, -692);
                    break;
                case Dictionary.ProposalType.Special:
                case Dictionary.ProposalType.Trigger:
                case Dictionary.ProposalType.EventTrigger:
                    height = _proposalData.AdditionalMoney > 0 ? 912 : 812;
                    ChildsPosition = _proposalData.AdditionalMoney > 0 ? new Vector2(_helper.ChildPositionOffset, -820) : new Vector2(_helper.ChildPositionOffset, -720);
                    break;
            }

            if (_proposalData.Type != Dictionary.ProposalType.Single)
            {
                var presents = GetVisiblePresents();
                // Each row adds 142, plus (count - 1) * 8 / 6 in integer arithmetic. For example,
                // 8 presents give 1 + 7/6 = 2 rows, which is 284, plus 56/6 = 9, for 293; a Sale
                // offer with additional money then totals 866 + 293 = 1159. With 0 presents both
                // divisions truncate toward zero, giving 142 - 1 = 141.
                height += 142 * (1 + ((presents.Count - 1) / PRESENTS_COUNT_IN_LINE)) + (presents.Count - 1) * DISTANCE_BETWEEN_BONUSES / PRESENTS_COUNT_IN_LINE;
            }

            if (_cityBoostSkinPresent != null)
            {
                height += 102;
            }

            return new Point(768, height);
        }
    }

    #region Methods

    /// <summary>
    /// _helper is resolved only after the base class has created its controls; PreferableSize and
    /// Initialize depend on it.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        _helper = IoCSetup.Resolve<IBankOfferHelper>();
    }

    /// <summary>
    /// Runs only once per instance because of the _initialized flag. It fills the fields shared by
    /// all types, branches to the setup for Single or the other types, and ends with ManualUpdate.
    /// _items must exist before the per-type setup, because InitOfferPresents adds to it.
    /// </summary>
    public virtual void Initialize()
    {
        if (_initialized)
        {
            return;
        }

        _initialized = true;
        _items = new Dictionary<int, BankBonusItem>();

        MoneyValue = Helper.FormatNumberWithSeparator(_proposalData.Money);
        PriceText = GetProposalPriceById(_proposalData.ProductId);
        BuyBtnText = Language.Common.Buy;
        AdditionalPercentageText = Language.Bank_Dialog.SpecialBonus;
        AdditionalPercentage = _helper.GetAdditionalPercentageValue(_proposalData);

        // An Undefined icon id falls back to 1, giving "icon_1"; any other id uses its numeric
        // enum value, so a value of 3 gives "icon_3".
        int iconID = _proposalData.IconId == Braredex.Vikings.Server.API.Dictionary.ProposalIconId.Undefined ? 1 : (int)_proposalData.IconId;
        CoinsQuantityIcon = "icon_" + iconID;
        OldPriceIsVisible = (_proposalData.OldProductId > 0);

        // Uses ProductPrice, the display price, of the first matching product. This differs from
        // BuyBtnClick, which uses the user or USD price.
        if (_proposalData.OldProductId > 0)
        {
            foreach (ProductData product in CoreBase.Game.User.BankProduct)
            {
                if (product.ProductId == _proposalData.OldProductId.ToString())
                {
                    OldPriceText = product.ProductPrice;
                    break;
                }
            }
        }

        if (_proposalData.Type == Dictionary.ProposalType.Single)
        {
            InitUsualOffer();
        }
        else
        {
            FullListBtnText = Language.Bank_Dialog.ShowAllItems;
            RemainingTimeText = Language.Bank_Dialog.Remained;
            AdditionalGoldExists = _proposalData.AdditionalMoney > 0;
            AdditionalGoldText = Language.Bank_Dialog.BonusGold;
            AdditionalGoldValue = _helper.GetAdditionalGoldValue(_proposalData);
            // The countdown is shown only when a finish time is set; FrameUpdate refreshes its
            // text every frame.
            TimeEnable = _proposalData.FinishTime > 0;

            // A non-Single type outside these four cases gets only the common fields above and no
            // presents.
            switch (_proposalData.Type)
            {
                case Dictionary.ProposalType.Sale:
                    InitSaleOffer();
                    break;
                case Dictionary.ProposalType.Special:
                    InitSpecialOffer();
                    break;
                case Dictionary.ProposalType.Trigger:
                    InitTriggerOffer();
                    break;
                case Dictionary.ProposalType.EventTrigger:
                    InitEventTriggerOffer();
                    break;
            }
        }

        ManualUpdate();
    }

    /// <summary>
    /// Clearing _hint makes a later ItemClickHandler call return early. The banner coroutine, when
    /// present, is stopped on PanelManager because that is where it is run.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        _hint = null;
        if (_downloadImageCoroutine != null)
        {
            PanelManager.Instance.StopCoroutine(_downloadImageCoroutine);
        }
        _downloadImageCoroutine = null;
    }

    /// <summary>
    /// Shows or hides the "Content" child. The first call finds that child and sets
    /// _lastContentVisible to the opposite of the request, so the first request is always applied.
    /// Hiding only deactivates the child. Showing also initializes once and reloads images each
    /// time.
    /// </summary>
    public void SetContentVisible(bool visible)
    {
        if (!Instance)
        {
            return;
        }

        if (!_content)
        {
            _content = Instance.transform.Find("Content");
            _lastContentVisible = !visible;
        }
        if (!_content)
        {
            return;
        }
        if (visible == _lastContentVisible)
        {
            return;
        }

        _lastContentVisible = visible;
        _content.gameObject.SetActive(visible);
        if (!visible)
        {
            return;
        }

        if (!_initialized)
        {
            Initialize();
            // Initialize already calls ManualUpdate at its end; Update runs once more here before
            // the images are loaded.
            Update();
        }
        LoadImages();
    }

    #endregion

    #region ProtectedMethods

    /// <summary>
    /// Works on a copy, so the proposal's own list is never changed. It removes every present that
    /// shares the skin's ItemId, not just one. The loop runs backward so that RemoveAt does not
    /// skip the element after a removed one.
    /// </summary>
    protected virtual List<PresentData> GetVisiblePresents()
    {
        List<PresentData> presents = new List<PresentData>(_proposalData.Presents.List);
        for (int i = presents.Count - 1; i >= 0; i--)
        {
            PresentData present = presents[i];
            if (_cityBoostSkinPresent != null && _cityBoostSkinPresent.ItemId == present.ItemId)
            {
                presents.RemoveAt(i);
            }
        }
        return presents;
    }

    /// <summary>
    /// Builds the present grid: the skin control and a 4-unit spacer first, then rows of up to six
    /// items. After every sixth item it adds post-spacing, a spacer row holding a vertical gap, and
    /// a new row with pre-spacing. For example, 7 presents give a row of 6, a spacer and a row of
    /// 1. Exactly 6 presents leave a trailing row that holds only pre-spacing.
    /// </summary>
    protected virtual void InitOfferPresents()
    {
        if (_proposalData.Presents.Count <= 0)
        {
            return;
        }

        if (_cityBoostSkinPresent != null)
        {
            AddChild(new BankSpecialItemControl(_cityBoostSkinPresent), -1);
            AddChild(new VBorderSpacingControl(4), -1);
        }

        // i counts the items placed so far and always equals j + 1 after its increment.
        int i = 0;
        DynamicControl layout = AddChild(new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl"), -1);

        _helper.AddPreSpacing(layout);

        var presents = GetVisiblePresents();

        for (int j = 0; j < presents.Count; j++)
        {
            var present = presents[j];
            BankBonusItem bankBonusItem = (BankBonusItem)layout.AddChild(IoCSetup.Resolve<BankBonusItem>(present), -1);
            _hint.RegisterTarget(bankBonusItem.Instance, bankBonusItem.Instance, Parent, ItemClickHandler);
            // The id is taken from the last entry in Targets, so this must come right after
            // RegisterTarget, which must add the new target at the end. A duplicate id would make
            // Add throw.
            _items.Add(_hint.Targets[_hint.Targets.Count - 1].Id, bankBonusItem);

            i++;
            if (i % PRESENTS_COUNT_IN_LINE == 0)
            {
                _helper.AddPostSpacing(layout);
                layout = AddChild(new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl"), -1);
                layout.AddChild(new VBorderSpacingControl(DISTANCE_BETWEEN_BONUSES), -1);
                layout = AddChild(new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl"), -1);
                _helper.AddPreSpacing(layout);
            }
            else
            {
                _helper.AddMidSpacing(layout);
            }
        }
    }

    /// <summary>
    /// Single offers show no countdown. For other types the text is rebuilt each frame from the
    /// proposal's RemainingTime seconds.
    /// </summary>
    protected override void FrameUpdate()
    {
        base.FrameUpdate();
        if (_proposalData.Type == Dictionary.ProposalType.Single)
        {
            return;
        }
        RemainingTime = Helper.SecondsToString(_proposalData.RemainingTime);
    }

    /// <summary>
    /// The total is Money plus AdditionalPercentageMoney; for example, 1000 and 200 give 1200,
    /// formatted with group separators.
    /// </summary>
    protected void InitWarningMessage()
    {
        ShowWarningMessage = true;
        Message = Language.Bank_Dialog.ThisOfferOnlyConsistsOfGold;
        TotalSum = Helper.FormatNumberWithSeparator(_proposalData.Money + _proposalData.AdditionalPercentageMoney);
    }

    /// <summary>
    /// Hook for subclasses; by default it only runs Update.
    /// </summary>
    protected virtual void ManualUpdate()
    {
        Update();
    }

    /// <summary>
    /// Wraps the description and the amount in bracketed hex color tags, each closed by [-]. For
    /// example, Wood with value 500 gives "[FFE49C]Wood[-][FEDF03] x500[-]".
    /// </summary>
    protected virtual string GetHintText(PresentData presentData)
    {
        return "[FFE49C]" + GetPresentDescription(presentData) + "[-][FEDF03] x"
               + Helper.FormatNumberWithSeparator(presentData.Value) + "[-]";
    }

    /// <summary>
    /// Static, so it is usable without an instance. It returns a localized name for each present
    /// type, and an unlisted present type returns its enum name. A Resource or Material present
    /// with an unlisted subtype leaves the switch and yields an empty string.
    /// </summary>
    public static string GetPresentDescription(PresentData present)
    {
        switch (present.Type)
        {
            case Dictionary.PresentType.Experience:
                return Language.Common.Experience;
            case Dictionary.PresentType.Gold:
                return Language.Common.Gold;
            case Dictionary.PresentType.Item:
                return (string)Language.Items.Name[present.ItemId];
            case Dictionary.PresentType.Resource:
                switch (present.Resource)
                {
                    case Dictionary.ResourceType.Wood:
                        return Language.Common.Wood;
                    case Dictionary.ResourceType.Stone:
                        return Language.Common.Stone;
                    case Dictionary.ResourceType.Metal:
                        return Language.Common.Metal;
                    case Dictionary.ResourceType.Food:
                        return Language.Common.Food;
                    case Dictionary.ResourceType.Silver:
                        return Language.Common.Silver;
                }
                break;
            case Dictionary.PresentType.Unit:
                // The key check uses the unit id as a string; when the localized name is missing,
                // the name comes from the game dictionary's unit entry.
                return Language.Units.Name.ContainsKey(((int)present.UnitId).ToString())
                        ? Language.Units.Name[(int)present.UnitId].ToString()
                        : CoreBase.Game.Dictionary.Units[present.UnitId].Name.ToString();
            case Dictionary.PresentType.Material:
                switch (present.MaterialClassType)
                {
                    case MaterialClassType.Legendary:
                        // Each material case has the same shape: the localized name, a closing
                        // [-], the color code for that class from colorsHelper, and the class name
                        // in parentheses.
                        return (string)Language.Materials.Name[present.MaterialId] + "[-] " + colorsHelper.GetLegendaryColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Epic:
                        return (string)Language.Materials.Name[present.MaterialId] + "[-] " + colorsHelper.GetEpicColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Magic:
                        return (string)Language.Materials.Name[present.MaterialId] + "[-] " + colorsHelper.GetMagicColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Unusual:
                        return (string)Language.Materials.Name[present.MaterialId] + "[-] " + colorsHelper.GetUnusualColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Usual:
                        return (string)Language.Materials.Name[present.MaterialId] + "[-] " + colorsHelper.GetUsualColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Simple:
                        return (string)Language.Materials.Name[present.MaterialId] + "[-] " + colorsHelper.GetSimpleColor() + "(" + (string)Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                }
                break;
            case Dictionary.PresentType.VipPoints:
                return Language.Bank_Dialog.VipPoints;
            case Dictionary.PresentType.LoyaltyPoints:
                return Language.Common.PointsOfLoyalty;
            case Dictionary.PresentType.ValourPoints:
                return Language.Common.PointsOfValour;
            default:
                return present.Type.ToString();
        }

        // Reached only by the Resource and Material cases when their subtype matches none of the
        // listed values.
        return string.Empty;
    }

    /// <summary>
    /// Called by the hint control when a registered item is clicked. It looks up the item by the
    /// active target's id and hands the hint its formatted text. It returns early once Clean has
    /// cleared _hint.
    /// </summary>
    private void ItemClickHandler()
    {
        if (_hint == null)
        {
            return;
        }
        BankBonusItem item = _items[_hint.ActiveTarget.Id];
        var panelData = new PanelData();
        panelData.Set("text", GetHintText(item.PresentData));
        _hint.SetData(panelData);
    }

    /// <summary>
    /// Setup for Single offers: money, free label, title and the additional-money flag come first.
    /// Only the first present is described, and its icon is either a local sprite name or a texture
    /// set through SetImage. The default case sets a description but no icon.
    /// </summary>
    private void InitUsualOffer()
    {
        AdditionalMoney = Helper.FormatNumberWithSeparator(_proposalData.AdditionalMoney);
        FreeLabel = Language.Common.FreeOfCharge;
        PresentExists = _proposalData.Presents != null && _proposalData.Presents.Count > 0;
        AdditionalMoneyExist = _proposalData.AdditionalMoney > 0;
        Title = Language.Bank_Dialog.BestOfferForWiseJarl;
        // The y offset is -42 with additional money and -54 without, moving the amount 12 units up
        // to make room for the bonus line.
        MoneyValuePosition = _proposalData.AdditionalMoney > 0 ? new Vector2(30f, -42) : new Vector2(30f, -54);
        if (!PresentExists)
        {
            return;
        }

        if (_proposalData.Presents == null)
        {
            return;
        }
        PresentData presentData = _proposalData.Presents[0];
        switch (presentData.Type)
        {
            case Dictionary.PresentType.Experience:
                PresentDescription = Language.Common.Experience;
                NotURLImage = true;
                NotURLImagePath = "icon_01_xp";
                break;
            case Dictionary.PresentType.Gold:
                PresentDescription = Language.Common.Gold;
                NotURLImage = true;
                NotURLImagePath = "resource_gold";
                break;
            case Dictionary.PresentType.Item:
                PresentDescription = (string)Language.Items.Name[presentData.ItemId];
                SetImage(PresentIconProperty, CoreBase.Game.Dictionary.Items[presentData.ItemId].IconURL, false);
                break;
            case Dictionary.PresentType.Resource:
                NotURLImage = true;
                switch (presentData.Resource)
                {
                    case Dictionary.ResourceType.Wood:
                        PresentDescription = Language.Common.Wood;
                        NotURLImagePath = "icon_18_wood_production";
                        break;
                    case Dictionary.ResourceType.Stone:
                        PresentDescription = Language.Common.Stone;
                        NotURLImagePath = "icon_19_stone_production";
                        break;
                    case Dictionary.ResourceType.Metal:
                        PresentDescription = Language.Common.Metal;
                        NotURLImagePath = "icon_20_metal_production";
                        break;
                    case Dictionary.ResourceType.Food:
                        PresentDescription = Language.Common.Food;
                        NotURLImagePath = "icon_17_food_production";
                        break;
                    case Dictionary.ResourceType.Silver:
                        PresentDescription = Language.Common.Silver;
                        NotURLImagePath = "icon_21_silver_production";
                        break;
                }
                break;
            case Dictionary.PresentType.Unit:
                PresentDescription = Language.Units.Name[(int)presentData.UnitId].ToString();
                SetImage(PresentIconProperty, DataHelper.GetUnitIcon(CoreBase.Game.Dictionary.Units[presentData.UnitId]), false);
                break;
            case Dictionary.PresentType.Material:
                PresentDescription = Language.Materials.Name[presentData.MaterialId].ToString();
                SetImage(PresentIconProperty, CoreBase.Game.Dictionary.Materials[presentData.MaterialId].Icon, false);
                break;
            case Dictionary.PresentType.VipPoints:
                PresentDescription = Language.Bank_Dialog.VipPoints;
                NotURLImage = true;
                NotURLImagePath = "icon_75_vip_points";
                break;

            default:
                PresentDescription = presentData.Type.ToString();
                break;
        }
    }

    /// <summary>
    /// Sale setup: it sets the sale label and the old price title and text, runs the subclass title
    /// hook, then builds the present grid. The old-price lookup repeats the one in Initialize with
    /// the same result.
    /// </summary>
    private void InitSaleOffer()
    {
        SaleOut = Language.Bank_Dialog.SpecialOffer;
        OldPriceIsVisible = _proposalData.OldProductId > 0;
        OldPriceTitle = Language.Bank_Dialog.OldPrice;
        SetTitleForPackageOffer();

        if (_proposalData.OldProductId > 0)
        {
            foreach (ProductData product in CoreBase.Game.User.BankProduct)
            {
                if (product.ProductId == _proposalData.OldProductId.ToString())
                {
                    OldPriceText = product.ProductPrice;
                    break;
                }
            }
        }
        InitOfferPresents();
    }

    /// <summary>
    /// Does nothing by default, so Sale offers keep an empty title unless a subclass sets one.
    /// </summary>
    protected virtual void SetTitleForPackageOffer()
    {
        return;
    }

    /// <summary>
    /// The title is looked up by the current language code in lowercase; without a match it falls
    /// back to the product id string.
    /// </summary>
    private void InitSpecialOffer()
    {
        Title = _proposalData.Titles.ContainsKey(LanguageInitializer.currentLang.ToLower())
            ? _proposalData.Titles[LanguageInitializer.currentLang.ToLower()]
            : _proposalData.ProductId.ToString();
        InitOfferPresents();
    }

    /// <summary>
    /// Uses the same title rule as InitSpecialOffer, then builds the present grid.
    /// </summary>
    private void InitTriggerOffer()
    {
        Title = _proposalData.Titles.ContainsKey(LanguageInitializer.currentLang.ToLower())
            ? _proposalData.Titles[LanguageInitializer.currentLang.ToLower()]
            : _proposalData.ProductId.ToString();
        InitOfferPresents();
    }

    /// <summary>
    /// Uses the same title rule as InitSpecialOffer, then builds the present grid.
    /// </summary>
    private void InitEventTriggerOffer()
    {
        Title = _proposalData.Titles.ContainsKey(LanguageInitializer.currentLang.ToLower())
            ? _proposalData.Titles[LanguageInitializer.currentLang.ToLower()]
            : _proposalData.ProductId.ToString();
        InitOfferPresents();
    }

    /// <summary>
    /// Does nothing while a load is tracked or once a banner texture exists, so repeated shows do
    /// not reload it. Without a URL it hides the banner. Otherwise it shows the banner at once and
    /// hides it again if the loader's callback receives null.
    /// </summary>
    private void UpdateBannerImage()
    {
        if (_downloadImageCoroutine != null || BannerImage != null)
        {
            return;
        }

        if (_proposalData == null || string.IsNullOrEmpty(_proposalData.ImgUrl))
        {
            BannerImageVisible = false;
            return;
        }

        BannerImageVisible = true;
        Helper.LoadWebTexture(_proposalData.ImgUrl, BannerImageProperty, d =>
        {
            BannerImageVisible = d != null;
        }, this);
    }

    /// <summary>
    /// Returns the display price of the first product with this id, or the string "0" when the user
    /// has no such product.
    /// </summary>
    private string GetProposalPriceById(string id)
    {
        foreach (ProductData product in CoreBase.Game.User.BankProduct)
        {
            if (product.ProductId == id)
            {
                return product.ProductPrice;
            }
        }
        return "0";
    }

    /// <summary>
    /// Refreshes the banner, then tells every BankBonusItem found two levels down to update its
    /// image. The items sit inside row layouts, which are direct children of this control, so the
    /// search looks at the children of each child.
    /// </summary>
    protected void LoadImages()
    {
        UpdateBannerImage();
        for (int i = 0; i < ChildCount; i += 1)
        {
            DynamicControl child = GetChild(i);
            for (int j = 0; j < child.ChildCount; j += 1)
            {
                var control = child.GetChild(j) as BankBonusItem;
                if (control == null)
                {
                    continue;
                }
                control.UpdateImage();
            }
        }
    }

    #endregion
}
