/*
 * One hero set slot card. It decides whether the slot is owned, blocked behind an earlier slot, or
 * waiting for enough memory points, and sets the bound title, description and button states to
 * match. The create button opens the naming dialog for this set id, and the unblock button opens
 * the add-points panel. CreateControls fills the data once and subscribes to hero level and hero
 * change events, which re-run UpdateData. Clean removes those subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using EZData;

public class HeroCreateUnblockSetBlock : DynamicControl
{
    #region constants

    /// <summary>
    /// Static description of the slot this card shows, including its SetId and required points.
    /// </summary>
    private readonly DictionaryInfo.HeroSet _heroSet;

    #endregion

    #region properties

    private readonly Property<string> _privateTitleProperty = new Property<string>();
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    private readonly Property<bool> _privateCanCreateSaveProperty = new Property<bool>();
    private readonly Property<bool> _privateUnblockIsActiveProperty = new Property<bool>();

    public Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    public Property<bool> CanCreateSaveProperty
    {
        get { return _privateCanCreateSaveProperty; }
    }

    public bool CanCreateSave
    {
        get { return CanCreateSaveProperty.GetValue(); }
        set { CanCreateSaveProperty.SetValue(value); }
    }

    public Property<bool> UnblockIsActiveProperty
    {
        get { return _privateUnblockIsActiveProperty; }
    }

    public bool UnblockIsActive
    {
        get { return UnblockIsActiveProperty.GetValue(); }
        set { UnblockIsActiveProperty.SetValue(value); }
    }


    #endregion

    #region ctor

    public HeroCreateUnblockSetBlock(DictionaryInfo.HeroSet heroSet) : base("Hero/HeroSets/HeroCreateUnblockSetBlock")
    {
        _heroSet = heroSet;
    }

    #endregion

    #region events handlers

    public void CreateSetBtnClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
        PanelData data = new PanelData();
        // Only "setId" is set here. The dialog and its content also read "edit" from the same data
        // to choose between create and rename.
        data.Set("setId", _heroSet.SetId);
        PanelManager.Instance.OpenPanel(typeof(CreateChangeHeroSetDialog), data, -1f);
    }

    public void UnblockBtnClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
        PanelManager.ShowHeroSetsAddPointsPanel(_heroSet.SetId);
    }

    #endregion

    #region controls

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.HeroManager.HeroLevelChanged -= HeroUpdateHandler;
        CoreBase.Game.HeroManager.HeroChanged -= HeroUpdateHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        UpdateData();
        CoreBase.Game.HeroManager.HeroLevelChanged += HeroUpdateHandler;
        CoreBase.Game.HeroManager.HeroChanged += HeroUpdateHandler;
    }

    #endregion

    #region private methods

    private void UpdateData()
    {
        HeroData heroData = CoreBase.Game.User.CurrentCity.Hero;
        // Takes the last owned set in the collection's enumeration order as the highest purchased
        // one. With no owned sets, it uses one less than the first dictionary set id, which
        // requires at least one dictionary set.
        List<KeyValuePair<int, HeroSetData>> heroSets = heroData.Sets.ToList();
        List<KeyValuePair<int, DictionaryInfo.HeroSet>> dictionarySets = CoreBase.Game.Dictionary.HeroSets.ToList();
        int lastPurchasedSet = heroSets.Count > 0 ? heroSets[heroSets.Count - 1].Value.SetId : dictionarySets[0].Value.SetId - 1;
        foreach (var setInfo in heroData.Sets)
        {
            // The slot counts as owned when any of the hero's sets has this SetId.
            if (setInfo.Value.SetId == _heroSet.SetId)
            {
                CanCreateSave = true;
                break;
            }
        }
        if (CanCreateSave)
        {
            Title = Language.SetHero.AvailableSlot;
            Description = Language.SetHero.ToSaveCurrentSetHeroSlotPress;
            UnblockIsActive = true;
        }
        else if (_heroSet.SetId != dictionarySets[0].Value.SetId && _heroSet.SetId > lastPurchasedSet + 1)
        {
            Title = Language.SetHero.InaccessibleSlot;
            Description = Language.SetHero.YouNeedOpenPreviousSlot;
            UnblockIsActive = false;
        }
        else
        {
            Title = Language.SetHero.InaccessibleSlot;
            // Shows how many points are still missing, e.g. 500 required with 350 collected shows
            // 150. A surplus is clamped to 0 instead of going negative.
            float freePoints = _heroSet.RequeredPoints - heroData.SetsPoints;
            if (freePoints < 0)
                freePoints = 0;
            Description = string.Format(Language.SetHero.InsufficientMemoryPoints, Client.Utils.Helper.FormatNumberWithSeparator(freePoints, 0, ",", false));
            UnblockIsActive = true;
        }
    }

    private void HeroUpdateHandler(int v)
    {
        UpdateData();
    }

    #endregion
}
