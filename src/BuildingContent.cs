/*
 * Builds the dialog body for one building. Unless the data carries an "isBuilding" flag, it picks
 * a set of tabs by building type, each tab backed by its own content control, and other types get
 * a single info control. The selected tab index is kept in Data under "tabIndex", so Reset,
 * TabChanged, Back and SetTab all agree on which tab is current. Reset restores that index and
 * hooks TabChanged, which rewrites it and updates the caption. When no tab control was created,
 * the tab-related methods return early.
 */
using DictionaryInfo;

public class BuildingContent : VerticalDynamicContent
{
    /// <summary>
    /// Building whose type selects the tabs; it may be null, which GetBuildingType and Back check.
    /// </summary>
    private readonly Building _building;
    /// <summary>
    /// Tab control created by FillContent for the tabbed building types. It stays null in the
    /// default case and when "isBuilding" is set, which makes Reset, Back, SetTab and CreateTab do
    /// nothing.
    /// </summary>
    private TabControl _tab;

    public BuildingContent(Building building)
        : base("EmptyControl")
    {
        _layoutType = LayoutType.Vertical;
        _building = building;
    }

    /// <summary>
    /// Parent panel seen as a CaptionPanel; it is null when the parent is another kind of panel,
    /// and then TabChanged leaves the caption alone.
    /// </summary>
    private CaptionPanel CaptionPanel
    {
        get { return ParentPanel as CaptionPanel; }
    }

    /// <summary>
    /// Returns Undefined when no building was supplied, instead of dereferencing null.
    /// </summary>
    public BuildingType GetBuildingType()
    {
        if (_building == null)
        {
            return BuildingType.Undefined;
        }
        return _building.Type;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // With the "isBuilding" flag set, only the common info control is shown and no tab control
        // exists.
        if (Data.Contain("isBuilding"))
        {
            AddChild(new CommonBuildingContent());
        }
        else
        {
            FillContent();
        }
    }

    private void FillContent()
    {
        // Each tabbed case adds the tab control before creating tabs, since CreateTab returns null
        // while _tab is unset. The order of CreateTab calls fixes the tab indexes, and in every
        // case below index 0 is the info tab.
        switch (_building.Type)
        {
            case BuildingType.MilitaryBlock:
                _tab = new TabControl();
                AddChild(_tab);
                var militaryBlockAssaultListContent = IoCSetup.Resolve<MilitaryBlockAssaultListContent>();

                CreateTab(new CommonBuildingContent(), Language.Barracks_Dialog.Tab_Info, TabButtonIcons.Info);
                // The assault list is passed twice, as the tab body and as the progress source,
                // which makes this a progress tab.
                CreateTab(
                    militaryBlockAssaultListContent,
                    militaryBlockAssaultListContent, 
                    Language.WarBloc_Dialog.Tab_Onslaughts,
                    TabButtonIcons.Assault);
                break;
            case BuildingType.Barracks:
                _tab = new TabControl();
                AddChild(_tab);
                // In barracks the training tab is third (index 2), which Reset selects when
                // "unitsTrainingSuccess" is present.
                var trainTab = IoCSetup.Resolve<BarrackTrainContent>();

                CreateTab(new CommonBuildingContent(), Language.Barracks_Dialog.Tab_Info, TabButtonIcons.Info);
                CreateTab(IoCSetup.Resolve<BarrackUnitListContent>(), Language.Barracks_Dialog.Tab_Forces, TabButtonIcons.Army);
                CreateTab(trainTab, trainTab, Language.Barracks_Dialog.Tab_Training, TabButtonIcons.Training);
                break;
            case BuildingType.Watchtower:
                _tab = new TabControl();
                AddChild(_tab);

                CreateTab(new SentinelInfo(), Language.WatchTower_Dialog.Tab_Info, TabButtonIcons.Info);
                CreateTab(IoCSetup.Resolve<SentinelContent>(), Language.WatchTower_Dialog.Tab_Navigator, TabButtonIcons.Sentinel);
                // Watchtower marks the parent panel as not to be cleaned, while Forge and Jewelry
                // below mark the caption panel.
                ParentPanel.DontCleanPanel = true;
                break;
            case BuildingType.Academy:
                _tab = new TabControl();
                AddChild(_tab);

                // The research content receives the tab control itself, as do the embassy and
                // castle statistics contents below.
                var researchTab = new ResearchContent(_tab);
                CreateTab(new CommonBuildingContent(), Language.Researches_Dialog.Tab_Info, TabButtonIcons.Info);
                CreateTab(researchTab, researchTab, Language.Researches_Dialog.Tab_Research, TabButtonIcons.Research);
                break;
            case BuildingType.Forge:
                _tab = new TabControl();
                AddChild(_tab);
                CaptionPanel.DontCleanPanel = true;

                var craftTab = IoCSetup.Resolve<CraftContent>();
                CreateTab(new CommonBuildingContent(), Language.Forge_Dialog.Tab_Info, TabButtonIcons.Info);
                CreateTab(IoCSetup.Resolve<CombinationContent>(), Language.Forge_Dialog.Tab_Materials,
                          TabButtonIcons.Combine);
                CreateTab(craftTab, craftTab, Language.Forge_Dialog.Tab_Items, TabButtonIcons.Craft);
                CreateTab(IoCSetup.Resolve<StorehouseContent>(), Language.Forge_Dialog.Tab_Storage, TabButtonIcons.Storage);
                break;
            case BuildingType.Jewelry:
                _tab = new TabControl();
                AddChild(_tab);
                CaptionPanel.DontCleanPanel = true;

                var combinationContent = IoCSetup.Resolve<JewelryCombintionContent>();
                CreateTab(new CommonBuildingContent(), Language.Forge_Dialog.Tab_Info, TabButtonIcons.Info);
                CreateTab(combinationContent, combinationContent, Language.Jewellery_Dialog.TabName_Combine,
                          TabButtonIcons.Combine);
                CreateTab(IoCSetup.Resolve<JewelryInlayContent>(), Language.Jewellery_Dialog.TabName_Inlay,
                          TabButtonIcons.Incrustation);
                CreateTab(IoCSetup.Resolve<JewelrySafeContent>(), Language.Jewellery_Dialog.TabName_Cache,
                          TabButtonIcons.Safe);
                break;
            case BuildingType.Hospital:
                _tab = new TabControl();
                AddChild(_tab);

                CreateTab(new CommonBuildingContent(), Language.Lazaret_Dialog.Tab_Info, TabButtonIcons.Info);
                var hospitalContent = IoCSetup.Resolve<HospitalContent>();
                // The progress button is stored on the content first, and UpdatePlusIcon and
                // CheckRecoveryProgress run only afterwards, so the content already holds its
                // button when they run.
                hospitalContent.TabButton = CreateTab(hospitalContent, hospitalContent, Language.Lazaret_Dialog.Tab_Recovery,
                                                      TabButtonIcons.Infirmary);
                hospitalContent.UpdatePlusIcon();
                hospitalContent.CheckRecoveryProgress();

                var hospitalResurrectionContent = IoCSetup.Resolve<HospitalContentResurrection>();
                // Resurrection uses the plain overload, so its TabButton is an ordinary tab button
                // rather than a progress one.
                hospitalResurrectionContent.TabButton = CreateTab(hospitalResurrectionContent,
                                                                  Language.Lazaret_Dialog.Tab_Resurrection,
                                                                  TabButtonIcons.Resurrection);
                hospitalResurrectionContent.UpdatePlusIcon();
                break;
            case BuildingType.Market:
                _tab = new TabControl();
                AddChild(_tab);
                CreateTab(new CommonBuildingContent(), Language.Market_Dialog.Tab_Info, TabButtonIcons.Info);
                CreateTab(IoCSetup.Resolve<MarketContent>(), Language.Market_Dialog.Tab_ResoursesHelp,
                          TabButtonIcons.HelpResources);
                break;
            case BuildingType.CommandCenter:
                _tab = new TabControl();
                AddChild(_tab);

                CreateTab(new CommonBuildingContent(), Language.CommandCenter_Dialog.Tab_Info, TabButtonIcons.Info);
                CreateTab(IoCSetup.Resolve<CommandCenterUnitsContent>(), Language.CommandCenter_Dialog.Tab_ForcesInCity,
                          TabButtonIcons.ArmyInTown);
                var marchesContent = IoCSetup.Resolve<CommandCenterMarchesContent>();
                // Marches and garrisons get progress tabs and refresh their counters right after
                // receiving their buttons.
                marchesContent.TabButton = CreateTab(marchesContent, marchesContent, Language.CommandCenter_Dialog.Tab_Marches, TabButtonIcons.Marches);
                marchesContent.UpdateCounter();
                var garrisonContent = IoCSetup.Resolve<CommandCenterGarrisonContent>();
                garrisonContent.TabButton = CreateTab(garrisonContent, garrisonContent, Language.CommandCenter_Dialog.Tab_Garrisons,
                                                      TabButtonIcons.Garrison);
                garrisonContent.UpdateCounter();
                break;
            case BuildingType.Embassy:
                _tab = new TabControl();
                AddChild(_tab);

                CreateTab(new CommonBuildingContent(), Language.Embassy_Dialog.Tab_Info, TabButtonIcons.Info);
                CreateTab(IoCSetup.Resolve<EmbassyContent>(_tab), Language.Embassy_Dialog.Tab_Reinforcements, TabButtonIcons.Reinforcements);
                CreateTab(IoCSetup.Resolve<EmbassyAssaultContent>(_tab), Language.Embassy_Dialog.Tab_ReadyForOnslaught, TabButtonIcons.Assault);
                break;
			case BuildingType.PalaceWarrior:
                _tab = new TabControl();
                AddChild(_tab);

                CreateTab(new CommonBuildingContent(), Language.PalaceWarrior_Dialog.Tab_Info, TabButtonIcons.Info);
                CreateTab(IoCSetup.Resolve<HeroContent>(), Language.PalaceWarrior_Dialog.Tab_Hero, TabButtonIcons.Hero);
				CreateTab(new HeroSetContent(), Language.SetHero.SetsHero_Tab, TabButtonIcons.Safe);
                break;
			case BuildingType.Castle:
				_tab = new TabControl();
                AddChild(_tab);

                CreateTab(new CommonBuildingContent(), Language.Stronghold_Dialog.Tab_Info, TabButtonIcons.Info);
                CreateTab(IoCSetup.Resolve<ProfileContent>(), Language.Stronghold_Dialog.Tab_Profile, TabButtonIcons.Profile);
				CreateTab(IoCSetup.Resolve<CastleStatisticsContent>(_tab), Language.Stronghold_Dialog.Tab_Statistics, TabButtonIcons.StatisticsСity);
                break;
            default:
                // Other building types get no tabs, leaving _tab null.
                AddChild(new CommonBuildingContent());
                break;
                
        }
    }

    protected override void Reset()
    {
        if (_tab != null)
        {
            if (Data != null)
            {
                // After a successful training, the barracks training tab (index 2) is forced;
                // otherwise the stored index is reapplied. The flag is then removed so it takes
                // effect once, and the index actually selected is written back.
                if (Data.Contain("unitsTrainingSuccess"))
                {
                    _tab.SetSelectedIndex(2, true);
                }
                else
                {
                    _tab.SetSelectedIndex(Data.Get<int>("tabIndex"), true);
                }
                Data.Remove("unitsTrainingSuccess");
                Data.Set("tabIndex", _tab.SelectedIndex);
            }
            // Hooked only when a tab control exists; the handler keeps "tabIndex" in step with
            // later selections.
            _tab.Changed += TabChanged;
        }
        base.Reset();
    }

    private void TabChanged()
    {
        Data.Set("tabIndex", _tab.SelectedIndex);
        var captionControl = CaptionPanel;
        if (captionControl == null)
            return;

        // The research tab sets its own caption. Every other tab shows the generic "building:
        // name" caption, with the name looked up by building id.
        var researchContent = _tab.GetTab(Data.Get<int>("tabIndex")) as ResearchContent;
        if (researchContent != null)
        {
            researchContent.UpdateCaption();
        }
        else
        {
            captionControl.Caption = Language.BuildingInfo.Building + ": " + (string)Language.Buildings.Name[_building.Id];
        }
    }

    /// <summary>
    /// Adds a plain tab labelled tabName and returns its button, or null when there is no tab
    /// control.
    /// </summary>
    private TabButton CreateTab(DynamicControl tabContent, string tabName, string spriteIcon)
    {
        if (_tab == null)
            return null;

        var tab = _tab.AddTab(tabContent, spriteIcon);
        tab.Text = tabName;

        return tab;
    }

    /// <summary>
    /// Adds a tab whose button is driven by progressContent; the callers here pass the same object
    /// as tabContent and progressContent.
    /// </summary>
    private ProgressTabButton CreateTab(DynamicControl tabContent, ITabProgressContent progressContent, string tabName, string spriteIcon)
    {
        if (_tab == null)
            return null;

        var tab = _tab.AddProgressTab(tabContent, progressContent, spriteIcon);
        tab.Text = tabName;

        return tab;
    }

    /// <summary>
    /// Returns true only when the current tab's content is a BuildingContentControl whose own Back
    /// reports it handled the action. It returns false when there are no tabs, no building or no
    /// Data.
    /// </summary>
    public bool Back()
    {
        if (_tab == null || _building == null)
            return false;
		
		if(Data == null)
			return false;

        var tabIndex = Data.Get<int>("tabIndex");
        var content = _tab.GetTab(tabIndex) as BuildingContentControl;
        return content != null && content.Back();
    }

    public DynamicControl GetTabByIndex(int index)
    {
        return _tab.GetTab(index);
    }

    /// <summary>
    /// Switches to tabIndex and stores the index the tab control ends on. It does nothing when
    /// tabIndex is already the stored index or when no tab exists at the stored index.
    /// </summary>
    public void SetTab(int tabIndex)
    {
        if (_tab == null)
            return;

        if(tabIndex == Data.Get<int>("tabIndex"))
            return;

        if(_tab.GetTab(Data.Get<int>("tabIndex")) == null)
            return;

        _tab.SetSelectedIndex(tabIndex);
        Data.Set("tabIndex",_tab.SelectedIndex);
        _tab.Changed += TabChanged;
    }
}
