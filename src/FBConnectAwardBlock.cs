/*
 * Shows the Facebook-connect reward. CreateControls fills the bound texts once, including the
 * reward amount from the common constants dictionary, and Close dismisses the dialog.
 */
using static Language;
using Helper = Client.Utils.Helper;
using Braredex.Vikings.Server.API.Dictionary;
using EZData;
using Data;
using UnityEngine;

internal class FBConnectAwardBlock : DynamicControl
{
    #region Constants

    protected bool _waitingForUse;

    #endregion

    #region Constructors and Destructors

    public FBConnectAwardBlock()
        : base("FBConnect/FBConnectAwardDialog")
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Price holds display text, not a number: the reward amount already formatted with a leading
    /// plus sign.
    /// </summary>
    public EZData.Property<string> PriceProperty
    {
        get { return this._privatePriceProperty; }
    }

    private readonly EZData.Property<string> _privatePriceProperty = new EZData.Property<string>();
    public string Price
    {
        get
        {
            return this.PriceProperty.GetValue();
        }

        set
        {
            this.PriceProperty.SetValue(value);
        }
    }

    public EZData.Property<string> CloseButtonTextProperty
    {
        get { return this._privateCloseButtonTextProperty; }
    }

    private readonly EZData.Property<string> _privateCloseButtonTextProperty = new EZData.Property<string>();
    public string CloseButtonText
    {
        get
        {
            return this.CloseButtonTextProperty.GetValue();
        }

        set
        {
            this.CloseButtonTextProperty.SetValue(value);
        }
    }

    public EZData.Property<string> YourAwardProperty
    {
        get { return this._privateYourAwardProperty; }
    }

    private readonly EZData.Property<string> _privateYourAwardProperty = new EZData.Property<string>();
    public string YourAward
    {
        get
        {
            return this.YourAwardProperty.GetValue();
        }

        set
        {
            this.YourAwardProperty.SetValue(value);
        }
    }

    public EZData.Property<string> YourAwardDescriptionProperty
    {
        get { return this._privateYourAwardDescriptionProperty; }
    }

    private readonly EZData.Property<string> _privateYourAwardDescriptionProperty = new EZData.Property<string>();
    public string YourAwardDescription
    {
        get
        {
            return this.YourAwardDescriptionProperty.GetValue();
        }

        set
        {
            this.YourAwardDescriptionProperty.SetValue(value);
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Only pops the dialog through PanelManager.Back; this block itself sends nothing to the
    /// server.
    /// </summary>
    public void Close()
    {
        PanelManager.Back();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Reads the amount stored under FB_CONNECT_MONEY_REWARD and prefixes it with "+"; a value
        // of 1500 becomes "+" followed by 1500 as grouped by Helper.FormatNumberWithSeparator.
        this.Price = "+"+Helper.FormatNumberWithSeparator(CoreBase.Game.Dictionary.Commons[CommonConstants.FB_CONNECT_MONEY_REWARD].Value);
        this.CloseButtonText = Language.Common.Take;

        this.YourAwardDescription = Language.FB_Connect_Dialog.SuccessfulActivateFBConnect;
        this.YourAward = Language.FB_Connect_Dialog.PlayerRewardText;    
    }

    #endregion
}
