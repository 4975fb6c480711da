/*
 * Shows three attack conditions, each with a check state: clan membership, knowledge upgrade and
 * hero in town. The caller passes the three results to the constructor, which only stores them.
 * CreateControls later fills the caption and labels and copies the stored results into the check
 * flags. The detail button opens the mining info dialog.
 */
using EZData;

public class WorldMonsterLocationConditionsNotExecuteBlock : DialogControl
{
    /// <summary>
    /// Condition results supplied by the caller. They are read only in CreateControls.
    /// </summary>
    private bool _isClan;
    private bool _heroInTown;
    private bool _isResearch;
    // генерируем event и свойство
    private readonly Property<string> _privateCaptionProperty = new Property<string>();
    private readonly Property<string> _privateClanTextProperty = new Property<string>();
    private readonly Property<string> _privateResearchTextProperty = new Property<string>();
    private readonly Property<string> _privateHeroTextProperty = new Property<string>();
    /// <summary>
    /// Check flags for the three condition rows. Each is true when the caller reported that
    /// condition as met.
    /// </summary>
    private readonly Property<bool> _privateClanCheckEnabledProperty = new Property<bool>();
    private readonly Property<bool> _privateResearchCheckEnabledProperty = new Property<bool>();
    private readonly Property<bool> _privateHeroCheckEnabledProperty = new Property<bool>();

    /// <summary>
    /// Stores the flags only. The base constructor receives the view path, and nothing is displayed
    /// until CreateControls runs.
    /// </summary>
    public WorldMonsterLocationConditionsNotExecuteBlock(bool isClan, bool heroInTown, bool isResearch) : base("World/Monsters/WorldMonsterLocationConditionsNotExecuteBlock")
    {
        _isClan = isClan;
        _heroInTown = heroInTown;
        _isResearch = isResearch;
    }

    public Property<string> CaptionProperty
    {
        get { return _privateCaptionProperty; }
    }

    public string Caption
    {
        get { return CaptionProperty.GetValue(); }
        set { CaptionProperty.SetValue(value); }
    }

    public Property<string> ClanTextProperty
    {
        get { return _privateClanTextProperty; }
    }

    public string ClanText
    {
        get { return ClanTextProperty.GetValue(); }
        set { ClanTextProperty.SetValue(value); }
    }

    public Property<string> ResearchTextProperty
    {
        get { return _privateResearchTextProperty; }
    }

    public string ResearchText
    {
        get { return ResearchTextProperty.GetValue(); }
        set { ResearchTextProperty.SetValue(value); }
    }

    public Property<string> HeroTextProperty
    {
        get { return _privateHeroTextProperty; }
    }

    public string HeroText
    {
        get { return HeroTextProperty.GetValue(); }
        set { HeroTextProperty.SetValue(value); }
    }

    public Property<bool> ClanCheckEnabledProperty
    {
        get { return _privateClanCheckEnabledProperty; }
    }

    public bool ClanCheckEnabled
    {
        get { return ClanCheckEnabledProperty.GetValue(); }
        set { ClanCheckEnabledProperty.SetValue(value); }
    }

    public Property<bool> ResearchCheckEnabledProperty
    {
        get { return _privateResearchCheckEnabledProperty; }
    }

    public bool ResearchCheckEnabled
    {
        get { return ResearchCheckEnabledProperty.GetValue(); }
        set { ResearchCheckEnabledProperty.SetValue(value); }
    }

    public Property<bool> HeroCheckEnabledProperty
    {
        get { return _privateHeroCheckEnabledProperty; }
    }

    public bool HeroCheckEnabled
    {
        get { return HeroCheckEnabledProperty.GetValue(); }
        set { HeroCheckEnabledProperty.SetValue(value); }
    }
    // end of event and properties gen

    public void DetailBtnClick()
    {
        // Opens the same mining info dialog that the combo block's detail button opens.
        PanelManager.OpenMiningInfoDialog();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.InvadersReport_Dialog.AttackConditions;
        ClanText = Language.InvadersReport_Dialog.JarlConsistInClan;
        ResearchText = Language.InvadersReport_Dialog.KnowledgeUpgraded;
        HeroText = Language.InvadersReport_Dialog.HeroInTown;

        // Each check flag mirrors the constructor argument for the same condition. The labels
        // above are set regardless of state.
        ClanCheckEnabled = _isClan;
        HeroCheckEnabled = _heroInTown;
        ResearchCheckEnabled = _isResearch;
    }
}
