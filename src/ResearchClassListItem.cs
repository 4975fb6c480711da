/*
 * Shows one research class as a list entry. The entry has the class's localized name and
 * description, a class image, the levels learned out of the total, whether anything in the class
 * can be researched now, and a child row for each of its queued researches. CreateControls fills
 * the fixed parts, runs UpdateView and UpdateViewType, and subscribes to research and building
 * events; Clean removes those subscriptions. Research and building changes recompute only the
 * can-be-researched flag. Queue changes rebuild the queue rows, which set ViewType and, through
 * PreferableSize, the item's height.
 */
using System;
using System.Collections.Generic;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using Research = DictionaryInfo.Research;
using ResearchType = Braredex.Vikings.Server.API.Dictionary.ResearchType;

public class ResearchClassListItem : DynamicControl
{
    // Constructors -----------------------------------------------------------

    public ResearchClassListItem(ResearchClass researchClass)
        : base("Research/ClassListItem")
    {
        // The class is fixed at construction; CreateControls uses it to index the localized name
        // and description tables and to pick the image.
        Class = researchClass;
    }

    // Events -----------------------------------------------------------------

    public event ParameterHandler<ResearchClass> Clicked;


    // Variables --------------------------------------------------------------

    private readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    public Property<string> DescriptionProperty { get { return _privateDescriptionProperty; } }
    public string Description { get { return DescriptionProperty.GetValue(); } set { DescriptionProperty.SetValue(value); } }

    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    public Property<Texture2D> ImageProperty { get { return _privateImageProperty; } }
    public Texture2D Image { get { return ImageProperty.GetValue(); } set { ImageProperty.SetValue(value); } }

    private readonly Property<string> _privateLearnedProperty = new Property<string>();
    public Property<string> LearnedProperty { get { return _privateLearnedProperty; } }
    public string Learned { get { return LearnedProperty.GetValue(); } set { LearnedProperty.SetValue(value); } }

    private readonly Property<string> _privateLearnedNofNProperty = new Property<string>();
    public Property<string> LearnedNofNProperty { get { return _privateLearnedNofNProperty; } }
    public string LearnedNofN { get { return LearnedNofNProperty.GetValue(); } set { LearnedNofNProperty.SetValue(value); } }

    private readonly Property<bool> _privateCanBeResearchedProperty = new Property<bool>();
    public Property<bool> CanBeResearchedProperty { get { return _privateCanBeResearchedProperty; } }
    public bool CanBeResearched { get { return CanBeResearchedProperty.GetValue(); } set { CanBeResearchedProperty.SetValue(value); } }

    private readonly Property<int> _privateViewTypeProperty = new Property<int>();
    public Property<int> ViewTypeProperty { get { return _privateViewTypeProperty; } }
    public int ViewType { get { return ViewTypeProperty.GetValue(); } set { ViewTypeProperty.SetValue(value); } }

    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    public Property<bool> ClickEffectEnableProperty { get { return _privateClickEffectEnableProperty; } }
    public bool ClickEffectEnable { get { return ClickEffectEnableProperty.GetValue(); } set { ClickEffectEnableProperty.SetValue(value); } }

    private readonly Property<GameObject> _privateTutorialRectGameObjectProperty = new Property<GameObject>();
    public Property<GameObject> TutorialRectGameObjectProperty { get { return _privateTutorialRectGameObjectProperty; } }
    public GameObject TutorialRectGameObject { get { return TutorialRectGameObjectProperty.GetValue(); } set { TutorialRectGameObjectProperty.SetValue(value); } }

    public ResearchClass Class { get; private set; }


    // Public: ----------------------------------------------------------------

    public void Click()
    {
        // Raises Clicked with this item's class; ResearchClassListContent passes it on to its own
        // listeners.
        if (Clicked != null) Clicked.Invoke(Class);
    }

    /// <summary>
    /// PressStart and PressEnd switch the bound click effect on and off for the length of a press.
    /// </summary>
    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    public override Transform ContentTransform
    {
        // Child controls such as the queue rows go under the prefab's "childs" transform.
        get { return Instance.transform.Find("childs"); }
    }

    public override Point PreferableSize
    {
        get
        {
            // The current number of queue rows goes to the size controller, so the preferred size
            // makes room for the rows that UpdateViewType added.
            _preferableSizeController.SetParameter("questCount", _queuesCount);
            return base.PreferableSize;
        }
    }

    public override void Clean()
    {
        base.Clean();

        Clicked = null;

        // Each removal matches a subscription made in CreateControls.
        CoreBase.Game.BuildingManager.Changed -= BuildingChangedHandler;
        CoreBase.Game.ResearchManager.QueueChanged -= QueueChangedHandler;
        CoreBase.Game.ResearchManager.Changed -= ResearchesUpdatedHandler;
    }


    // Protected: -------------------------------------------------------------

    protected override void CreateControls()
    {
        base.CreateControls();

        // The class enum's integer value indexes the localized tables, so their order has to
        // follow the enum.
        Name = (string)Language.Researches_Dialog.ResearchClassName[(int)Class];
        Description = (string)Language.Researches_Dialog.ResearchClassDescription[(int)Class];

        // Maps the class to an image name under Research/; a class not listed here leaves the path
        // empty.
        string path = string.Empty;
        if (Class == ResearchClass.ResearchEco) path = "ecomomic";
        else if (Class == ResearchClass.ResearchTrain) path = "training";
        else if (Class == ResearchClass.ResearchMil) path = "military";
        else if (Class == ResearchClass.ResearchSci) path = "exploration";
        else if (Class == ResearchClass.ResearchMonster) path = "monster";

        SetImageFromResource(ImageProperty, "Research/" + path);

        ClickEffectEnable = false;

        // The list has to exist before UpdateViewType runs, because that method cleans and clears
        // it.
        _queuesList = new List<ResearchQueueItem>();
        UpdateView();
        UpdateViewType();

        CoreBase.Game.ResearchManager.Changed += ResearchesUpdatedHandler;
        CoreBase.Game.ResearchManager.QueueChanged += QueueChangedHandler;
        CoreBase.Game.BuildingManager.Changed += BuildingChangedHandler;
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();

        // Adds up the max levels and the user's levels over every research in the class. For
        // example, max levels 5 and 3 with user levels 2 and 3 give learned 5 and summ 8, which go
        // to the NOfN format.
        var learned = 0;
        var summ = 0;
        var researches = DataHelper.GetResearchByClass(Class);
        // With no research list for the class, it logs an error and leaves Learned and LearnedNofN
        // as they were.
        if (researches == null)
        {
            CoreBase.LogError("Error: Not found research class!");
            return;
        }

        foreach (var research in researches)
        {
            summ += research.MaxLevel;
            learned += DataHelper.GetUserResearchLevel(research.Type);
        }

        Learned = Language.Researches_Dialog.Learned + " ";
        LearnedNofN = string.Format(Language.Researches_Dialog.NOfN, string.Empty + learned + string.Empty, summ);
    }


    // Private: ---------------------------------------------------------------

    private int _queuesCount;
    /// <summary>
    /// Holds the queue rows added as children, so UpdateViewType can clean them before rebuilding.
    /// </summary>
    private List<ResearchQueueItem> _queuesList;

    /// <summary>
    /// Sets CanBeResearched true as soon as one research in the class has a next level with no
    /// upgrade requirements reported. A research the user lacks is checked at level 1, an owned one
    /// at its level plus one, and maxed ones are skipped. For example, an owned research at level 2
    /// of 3 is checked for level 3.
    /// </summary>
    private void UpdateView()
    {
        CanBeResearched = false;
        var researchTypes = DataHelper.GetResearchByClass(Class);
        var userResearches = DataHelper.GetUserResearchByClass(Class);
        for (int i = 0; i < researchTypes.Count; i++)
        {
            int researchId = -1;
            // Looks up the research by type among the user's researches of this class; -1 means
            // the user has none of it.
            for (int j = 0; j < userResearches.Count; j++)
            {
                if (userResearches[j] == researchTypes[i].Type)
                {
                    researchId = j;
                    break;
                }
            }

            DictionaryInfo.Condition problems = null;
            if (researchId == -1)
            {
                problems = DataHelper.GetUpgradeProblems(researchTypes[i].Type, 1);
            }
            else
            {
                var level = DataHelper.GetUserResearchLevel(userResearches[researchId]);
                var research = CoreBase.Game.Dictionary.Research[userResearches[researchId]];
                // A maxed research cannot advance, so it never sets the flag.
                if (level >= research.MaxLevel) continue;
                problems = DataHelper.GetUpgradeProblems(researchTypes[i].Type, level + 1);
            }

            // A null condition, or one with an empty requirement list, counts as researchable.
            if (problems == null || problems.Requirements.Count == 0)
            {
                CanBeResearched = true;
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the queue rows from scratch: it cleans the old rows, then adds one
    /// ResearchQueueItem for each research of the class found in the research queue.
    /// </summary>
    private void UpdateViewType()
    {
        for (int i = 0; i < _queuesList.Count; i++) _queuesList[i].Clean();
        _queuesList.Clear();
        _queuesCount = 0;

        var researchTypes = DataHelper.GetResearchByClass(Class);
        foreach (var research in researchTypes)
        {
            var researchdata = ResearchManager.FindResearchQueueByType(research.Type);
            // Rows are added only once the prefab instance exists; until then the count stays at
            // zero.
            if (researchdata != null && Instance != null)
            {
                var researchQueueItem = (ResearchQueueItem)AddChild(new ResearchQueueItem(researchdata));
                _queuesList.Add(researchQueueItem);
                _queuesCount++;
            }
        }
        
        // ViewType is 0 when the class has no queued research and 1 otherwise; CanBeResearched is
        // recomputed only in the first case.
        ViewType = _queuesCount == 0 ? 0 : 1;
        if (_queuesCount == 0)
        {
            UpdateView();
        }
        
        Update();
    }

    /// <summary>
    /// Research and building changes can alter levels and requirements, so they recompute
    /// CanBeResearched; queue changes instead rebuild the rows.
    /// </summary>
    private void ResearchesUpdatedHandler(UpdateTypes v1, List<ResearchType> v2)
    {
        UpdateView();
    }

    private void QueueChangedHandler(UpdateTypes v1, List<string> v2)
    {
        UpdateViewType();
    }

    private void BuildingChangedHandler(UpdateTypes v1, int v2, List<string> v3)
    {
        UpdateView();
    }
}
