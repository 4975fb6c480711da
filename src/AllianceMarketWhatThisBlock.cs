/*
 * Explanation block for the alliance store with a title, body text and close button. The integer
 * substate chooses between two texts: 1 gives the item catalogue title and its explanation, and
 * any other value gives the store title and its explanation. CreateControls writes the bound
 * properties once, and Cancel closes the view by going back.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

using EZData;

class AllianceMarketWhatThisBlock : DynamicControl
{
    /// <summary>
    /// Supplied by the owning panel from its "substate" data and read only in CreateControls.
    /// </summary>
    readonly int _substate;
	
	public AllianceMarketWhatThisBlock (int substate) : base ("AlliancePanel/AllianceMarket/AllianceMarketWhatThis")
	{
        _substate = substate;
	}

	#region Public Properties

    private readonly Property<string> _privateMainTextProperty = new Property<string>();
    public Property<string> MainTextProperty
    {
        get
        {
            return _privateMainTextProperty;
        }
    }
    public string MainText
    {
        get
        {
            return MainTextProperty.GetValue();
        }
        set
        {
            MainTextProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateTitleLabelProperty = new Property<string>();
    public Property<string> TitleLabelProperty
    {
        get
        {
            return _privateTitleLabelProperty;
        }
    }
    public string TitleLabel
    {
        get
        {
            return TitleLabelProperty.GetValue();
        }
        set
        {
            TitleLabelProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateCloseButtonTextProperty = new Property<string>();
    public Property<string> CloseButtonTextProperty
    {
        get
        {
            return _privateCloseButtonTextProperty;
        }
    }
    public string CloseButtonText
    {
        get
        {
            return CloseButtonTextProperty.GetValue();
        }
        set
        {
            CloseButtonTextProperty.SetValue(value);
        }
    }
    #endregion

    #region Public template-commands Methods

    public void Cancel()
    {
        // Plays the window close sound, then returns to the previous panel through
        // PanelManager.Back.
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }
    #endregion

    #region Protected Methods

    protected override void CreateControls()
    {
        base.CreateControls();
        // The check is for exactly 1; values such as 0 or 2 fall to the store branch.
        if (_substate == 1)
        {
            TitleLabel = Language.ClanStore_Dialog.ItemCatalogue;
            // Each body joins two localized paragraphs with two newlines, leaving one blank line
            // between them.
            MainText = Language.ClanStore_Dialog.InThisSectionThe4thAnd5thRankPlayersClanChiefAndEldersCanProcureItemsUsingLoyaltyPointsAfterWhichOtherClanMembersCanPurchaseTheseItemsInTheClanStoreForProwessPoints + "\n\n" + Language.ClanStore_Dialog.YouCanGetProwessPointsByCompletingClanTasksAndByHelpingYourFellowClansmen;
        }
        else
        {
            TitleLabel = Language.ClanStore_Dialog.Store;
            MainText = Language.ClanStore_Dialog.InTheClanStoreAnyMemberOfTheClanCanUseTheirProwessPointsToPurchaseItemsProcuredForThemFromTheItemCatalogueByTheClanChiefOrElders + "\n\n" + Language.ClanStore_Dialog.YouCanAddToLoyaltyPointsByCompletingClanTasksAndByHelpingYourFellowClansmen;
        }
        // Set in both branches, so the button text does not depend on substate.
        CloseButtonText = Language.Common.Close;
    }
    #endregion
}
