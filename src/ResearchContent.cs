/*
 * Research screen content with three levels: a list of research classes, a tree for one class, and
 * the page of a single research. Back steps up one level at a time. The fields _listClass,
 * _treeResearch, _researchContent and _researchClass together record the current level. Child
 * controls are resolved through IoCSetup, and moving deeper hides them rather than cleaning them.
 * Separately, the content tracks whether the user's research queue is non-empty and raises
 * ProgressStarted or ProgressFinished for the hosting tab. The constructor subscribes to
 * ResearchManager events, and Clean removes those subscriptions.
 */
using Data;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.NGUIScripts;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using Research = DictionaryInfo.Research;
using Building = DictionaryInfo.Building;

public class ResearchContent : BuildingContentControl
                             , ITabProgressContent
{
    /// <summary>
    /// May be null; SetTabsVisibility checks for that before each use.
    /// </summary>
    private readonly TabControl _tabControl;

    private ResearchClassListContent _listClass;
    private ResearchClass _researchClass;
    private ResearchTreeContent _treeResearch;
    private ResearchItemContent _researchContent;

    public ResearchContent(TabControl tabControl)
        : base("EmptyControlWithBackground")
    {
        _tabControl = tabControl;
        // Sets the starting progress state from the queue, since the manager events only report
        // later changes.
        if (IsResearchInProgress())
        {
            StartProgress();
        }

        CoreBase.Game.ResearchManager.Changed += ResearchManagerOnChanged;
        CoreBase.Game.ResearchManager.QueueChanged += ResearchManagerOnQueueChanged;
    }

    /// <summary>
    /// Recomputes the state from the queue count and ignores the event arguments, so a queue change
    /// that leaves entries keeps progress active.
    /// </summary>
    private void ResearchManagerOnQueueChanged(UpdateTypes arg1, List<string> arg2)
    {
        if (IsResearchInProgress())
        {
            StartProgress();
        }
        else
        {
            StopProgress();
        }
    }

    /// <summary>
    /// Unsubscribing here keeps the manager from calling handlers on this control after it is
    /// cleaned.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.ResearchManager.Changed -= ResearchManagerOnChanged;
        CoreBase.Game.ResearchManager.QueueChanged -= ResearchManagerOnQueueChanged;
    }

    #region Implementation of ITabProgressContent

    public event EmptyHandler ProgressStarted;
    public event EmptyHandler ProgressFinished;

    /// <summary>
    /// Written only by StartProgress and StopProgress.
    /// </summary>
    public bool IsProgressActive { private set; get; }

    #endregion

    #region Overrides of ParentControl

    /// <summary>
    /// Returns true when it stepped up a level itself, and false when the caller should handle
    /// back. From a research page it cleans the page and shows the tree. From a tree it cleans the
    /// tree, clears the class and shows the list again. At the class list it shows the tabs and
    /// declines.
    /// </summary>
    public override bool Back()
    {
        if (Data.IsClose)
        {
            return false;
        }

        // At the class list there is no inner level left, so the tabs come back and the caller
        // handles back.
        if (_researchContent == null && _researchClass == ResearchClass.Nothing)
        {
            SetTabsVisibility(true);
            return false;
        }

        // If a previous panel exists and is neither MainMenuPanel nor CompetitionsListPanel, back
        // is left to the caller instead of stepping inside this content.
        DynamicPanel panel = PanelManager.Instance.GetPrevPanel();

        if (panel != null && !(panel is MainMenuPanel) && !(panel is CompetitionsListPanel))
        {
            return false;
        }

        // Raised before the level changes, while the old child controls still exist.
        if (BackClicked != null)
        {
            BackClicked();
        }

        if (_researchContent != null)
        {
            _researchContent.Clean();

            _researchContent = null;

            // When a research was opened directly from CreateControls, the class was selected
            // weakly and no tree exists. In that case the tree is built here from _researchClass.
            // For example, returning from a restored research page builds and shows its class
            // tree.
            if (_treeResearch != null)
            {
                _treeResearch.Visible = true;
            }
            else if (_researchClass != ResearchClass.Nothing)
            {
                CreateResearchTree();
                ShowResearchTree();
            }
            else
            {
                // Reached only when there is neither a tree nor a class; the page has already been
                // cleaned.
                return false;
            }
        }
        else if (_treeResearch != null)
        {
            _treeResearch.Clean();

            _treeResearch = null;
            // Clearing the class is required because SelectClass ignores calls while a class is
            // set.
            _researchClass = ResearchClass.Nothing;

            SetTabsVisibility(true);

            // The list is created only when it did not exist yet, as after a direct open into a
            // research.
            if (_listClass != null)
            {
                _listClass.Visible = true;
            }
            else
            {
                CreateResearchList();
            }
        }

        UpdateCaption();

        return true;
    }

    #endregion

    #region Events

    public event ParameterHandler<ResearchTreeContent> ClassSelected;
    public event ParameterHandler<ResearchItemContent> ResearchSelected;
    public event EmptyHandler BackClicked;

    #endregion

    /// <summary>
    /// Ignored while a class is already selected. With weak set, it only records the class and
    /// hides the list, without building a tree. Otherwise it builds the tree hidden and reveals it
    /// either immediately or two frames later.
    /// </summary>
    public void SelectClass(ResearchClass researchClass, bool showNow = false, bool weak = false)
    {
        if (_researchClass != ResearchClass.Nothing)
        {
            return;
        }

        _researchClass = researchClass;

        if (weak)
        {
            if (_listClass != null)
            {
                _listClass.Visible = false;
            }
        }
        else
        {
            CreateResearchTree();

            System.Action action = () =>
                                   {
                                       // Rechecked when the action runs, because Back or cleanup
                                       // may happen during the two-frame wait.
                                       if (_researchClass == ResearchClass.Nothing)
                                       {
                                           return;
                                       }

                                       if (IsPanelCleaning || ParentPanel == null)
                                       {
                                           return;
                                       }

                                       // The panel's updates are locked while the list and tree
                                       // swap visibility and unlocked afterwards.
                                       ParentPanel.LockUpdate(true);

                                       ShowResearchTree();

                                       ParentPanel.LockUpdate(false);

                                       if (ClassSelected != null)
                                       {
                                           ClassSelected(_treeResearch);
                                       }
                                   };

            if (showNow)
            {
                action();
            }
            else
            {
                Helper.WaitFrame(2, action);
            }
        }
    }

    /// <summary>
    /// Hides the tabs, adds the research page and hides the tree. It stores the type in
    /// Data.ResearchType, which is the value CreateControls reads to open straight to a research.
    /// </summary>
    public void SelectResearch(ResearchType researchType)
    {
        SetTabsVisibility(false);

        _researchContent = IoCSetup.Resolve<ResearchItemContent>(researchType);

        AddChild(_researchContent);

        if (_treeResearch != null)
        {
            _treeResearch.Visible = false;
        }

        UpdateCaption();

        Data.ResearchType = researchType;

        // ResearchSelected gets whatever _researchContent holds when the delayed call runs, two
        // frames later.
        Helper.WaitFrame(2, () =>
                            {
                                if (ResearchSelected != null)
                                {
                                    ResearchSelected(_researchContent);
                                }
                            });
    }

    private bool IsResearchInProgress()
    {
        // Progress means at least one entry in the user's research queue.
        return CoreBase.Game.User.ResearchQueue.Count > 0;
    }

    private void ClassClickedHandler(ResearchClass researchClass)
    {
        SoundManager.Instance.PlaySoundByName("click_base");

        SelectClass(researchClass);
    }

    private void ResearchClickedHandler(ResearchType researchType)
    {
        SelectResearch(researchType);
    }

    private void StartProgress()
    {
        IsProgressActive = true;

        if (ProgressStarted != null)
        {
            ProgressStarted();
        }
    }

    private void StopProgress()
    {
        IsProgressActive = false;

        if (ProgressFinished != null)
        {
            ProgressFinished();
        }
    }

    private void SetTabsVisibility(bool value)
    {
        if (_tabControl == null)
        {
            return;
        }

        _tabControl.SetTabsVisibility(value);
    }

    private CaptionPanel CaptionPanel
    {
        get { return ParentPanel as CaptionPanel; }
    }

    public void UpdateCaption()
    {
        CaptionPanel captionPanel = CaptionPanel;

        if (captionPanel == null)
        {
            return;
        }

        if (_researchContent != null)
        {
            // The caption is looked up in the name arrays by the enum value cast to int.
            captionPanel.Caption = Language.Researches.Name[(int)_researchContent.ResearchType];
        }
        else if (_treeResearch != null)
        {
            captionPanel.Caption = Language.Researches_Dialog.ResearchClassName[(int)_treeResearch.ResearchClass];
        }
        else
        {
            // A "buildingData" entry's Building replaces the "building" entry. With neither
            // present, the generic research window name is used.
            var buildingData = Data.Get<global::Data.BuildingData>("buildingData");
            var building = Data.Get<Building>("building");

            if (buildingData != null)
            {
                building = buildingData.Building;
            }

            captionPanel.Caption = building != null
                                   ? Language.BuildingInfo.Building + ": " + Language.Buildings.Name[building.Id]
                                   : Language.Researches_Dialog.Window_Name;
        }
    }

    private void CreateResearchList()
    {
        _listClass = IoCSetup.Resolve<ResearchClassListContent>();
        _listClass.Clicked += ClassClickedHandler;

        AddChild(_listClass);

        // Update runs after the list is attached so the new child is included.
        Update();
    }

    private void CreateResearchTree()
    {
        _treeResearch = IoCSetup.Resolve<ResearchTreeContent>(_researchClass);
        _treeResearch.Clicked += ResearchClickedHandler;
        // The tree starts hidden; ShowResearchTree or Back makes it visible.
        _treeResearch.Visible = false;

        AddChild(_treeResearch);
    }

    private void ShowResearchTree()
    {
        SetTabsVisibility(false);

        if (_listClass != null)
        {
            _listClass.Visible = false;
        }

        if (_treeResearch != null)
        {
            _treeResearch.Visible = true;
        }

        UpdateCaption();
    }

    /// <summary>
    /// If Data names a research that DataHelper can find, it weakly selects that research's class
    /// and opens the research page directly. Otherwise it shows the class list.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();

        ResearchType researchType = Data.ResearchType;
        Research research = researchType != ResearchType.Nothing ? DataHelper.GetResearch(Data.ResearchType) : null;

        if (research == null)
        {
            CreateResearchList();
        }
        else
        {
            SelectClass(research.Class, true, true);
            SelectResearch(research.Type);
        }
    }

    /// <summary>
    /// Unlike the queue handler, this trusts the update type: Add starts progress and any other
    /// type stops it, even if the queue still has entries.
    /// </summary>
    private void ResearchManagerOnChanged(UpdateTypes type, List<ResearchType> v2)
    {
        if (type == UpdateTypes.Add)
        {
            StartProgress();
        }
        else
        {
            StopProgress();
        }
    }
}
