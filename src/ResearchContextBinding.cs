/*
 * Drives one research node in a scrolled research view. It shows the research's icon, name,
 * progress and queue timer, and hides the node and its arrows while they are outside the scroll
 * view. Start measures their vertical extents in the scroll content's space. Each Update tests
 * those points against the view, and the first time the node shows it runs Init, which loads the
 * dictionary entry, creates the block from a shared skin if none exists, refreshes the view and
 * subscribes to building and research events. Subclasses decide how learned state, skin, arrows,
 * labels, level and availability look; OnDestroy unsubscribes and releases the icon.
 */
using System.Collections.Generic;
using Data;
using DictionaryInfo;
using EZData;
using UnityEngine;
using Braredex.Vikings.Server.API.Dictionary;
using Research = DictionaryInfo.Research;
using ResearchType = Braredex.Vikings.Server.API.Dictionary.ResearchType;

public abstract class ResearchContextBinding : NguiCommandBinding
{
    private float _lastScrollParameter = float.MinValue;

    private const string ResearchBlockSkinPath = "GUI/Dynamics/Controls/Research/ResearchSkin";
    protected abstract string ResearchBlockName { get; }

    public int ResearchId;
    public ResearchType ResearchType;
    public UITexture Icon;
    public UILabel Title;
    public UILabel LevelCaption;
    public AnimatedProgressBar Progress;
    public GameObject TimerContainer;
    public UILabel TimerValue;
    public GameObject ClickEffect;

    public int ResearchLevel { get { return DataHelper.GetUserResearchLevel(ResearchType); } }
    public Research DictionaryResearch { get; private set; }
    public ResearchData RQData { get; private set; }
    public Transform ResearchBlock { get; private set; }
    public Transform ArrowBlock { get; private set; }


    private string _lastIconPath;
    private GameObject _waitObject;
    private static GameObject _resourceWaitAnimation;
    /// <summary>
    /// Set on the first Init, so later visible frames do not initialize again.
    /// </summary>
    private bool _inited;
    private UIScrollView _scrollView;
    protected int _researchBlockTop;
    protected int _researchBlockBottom;
    private int _arrowBlockTop;
    private int _arrowBlockBottom;
    private int _arrowBlockMiddle;


    // Overrides --------------------------------------------------------------

    public override void Start()
    {
        base.Start();

        // An Empty type skips measuring and so leaves no scroll view, which means Update never
        // initializes the node.
        if (ResearchType == ResearchType.Empty) return;
        InitScrollableParameters();
    }

    private void InitScrollableParameters()
    {
        ResearchBlock = transform.FindChild(ResearchBlockName);
        ArrowBlock = transform.FindChild("Arrows");
        InitScrollableParametersInternal();

        // Expects the node to sit under a holder whose parent carries the UIScrollView; the
        // holder's y offset moves the measured points into that content's space.
        var holderTransform = transform.parent;
        var researchesWrapContentTransform = holderTransform.parent;
        var holderY = holderTransform.localPosition.y;
        _scrollView = researchesWrapContentTransform.GetComponent<UIScrollView>();
        var boxCollider = GetComponent<BoxCollider>();
        var researchBlockHeight = (int)boxCollider.size.y;
        // For example, local y 100, collider height 80 and holder y -200 give top 100 + 40 - 200 =
        // -60 and bottom -140.
        _researchBlockTop = (int)(transform.localPosition.y + researchBlockHeight / 2.0f + holderY);
        _researchBlockBottom = _researchBlockTop - researchBlockHeight;

        if (ArrowBlock == null) return;

        // The arrows are switched on just long enough to measure their widget bounds, then hidden
        // until Update decides whether they show.
        ArrowBlock.gameObject.SetActive(true);
        var arrowBlockBounds = NGUIMath.CalculateRelativeWidgetBounds(ArrowBlock);

        _arrowBlockTop = _arrowBlockBottom = (int)(ArrowBlock.transform.localPosition.y + transform.localPosition.y);
        _arrowBlockTop += (int)(arrowBlockBounds.max.y + holderY);
        _arrowBlockBottom += (int)(arrowBlockBounds.min.y + holderY);
        // The middle point is tested as well, so arrows taller than the view still show when only
        // their middle is on screen.
        _arrowBlockMiddle = (_arrowBlockTop + _arrowBlockBottom) / 2;

        ArrowBlock.gameObject.SetActive(false);
    }

    protected abstract void InitScrollableParametersInternal();

    protected virtual void InitInternal()
    {
        if (!ResearchBlock)
        {
            // The skin prefab is loaded once and kept in a static field that all bindings share.
            if (!_researchBlockSkin) _researchBlockSkin = Resources.Load<GameObject>(ResearchBlockSkinPath);
            ResearchBlock = Object.Instantiate(_researchBlockSkin).transform;
            ResearchBlock.name = ResearchBlockName;
            ResearchBlock.parent = transform;
            ResearchBlock.localPosition = Vector3.zero;
            ResearchBlock.localRotation = Quaternion.identity;
            ResearchBlock.localScale = Vector3.one;
            var rcc = ResearchBlock.GetComponent<ResearchContentContainer>();
            // The new block's widget references replace this binding's fields, so later updates
            // write into the instantiated skin.
            UpdateProperties(rcc);
        }
        else
        {
            ResearchBlock.gameObject.SetActive(true);
        }

        if (ClickEffect != null) ClickEffect.SetActive(false);

        UpdateView();

        // Every subscription here is removed in OnDestroy; building queue and destroy changes use
        // the same handler as building changes.
        CoreBase.Game.BuildingManager.Changed += BuildingChangedHandler;
        CoreBase.Game.BuildingManager.QueueChanged += BuildingChangedHandler;
        CoreBase.Game.BuildingManager.DestroyChanged += BuildingChangedHandler;
        CoreBase.Game.ResearchManager.Changed += ResearchChanged;
        CoreBase.Game.ResearchManager.QueueChanged += ResearchQueueChanged;
    }

    private void Init()
    {
        // Without a game instance nothing is marked, so a later visible frame tries again.
        if (CoreBase.Game == null) return;
        _inited = true;

        DictionaryResearch = CoreBase.Game.Dictionary.Research[ResearchType];
        InitInternal();
    }

    protected override void OnDestroy()
    {
        CoreBase.Game.BuildingManager.Changed -= BuildingChangedHandler;
        CoreBase.Game.BuildingManager.QueueChanged -= BuildingChangedHandler;
        CoreBase.Game.BuildingManager.DestroyChanged -= BuildingChangedHandler;
        CoreBase.Game.ResearchManager.Changed -= ResearchChanged;
        CoreBase.Game.ResearchManager.QueueChanged -= ResearchQueueChanged;

        ImageWaitAnimationHelper.StopAnimation(_waitAnimation);
        _waitAnimation = null;
        Bundles.Textures.UnloadAsset(_lastIconPath);
        _lastIconPath = null;

        base.OnDestroy();
    }

    private void OnClick()
    {
        // The command is invoked with this node's research type.
        if (_command == null) return;
        _command.DynamicInvoke(ResearchType);
    }

    private void OnPress(bool pressed)
    {
        if (!ClickEffect) return;
        if (pressed) ClickEffect.SetActive(true);
        else ClickEffect.SetActive(false);
    }


    private void UpdateView()
    {
        var userHasResearch = ResearchLevel > 0;
        var research = CoreBase.Game.Dictionary.Research[ResearchType];
        // Picks the level whose requirements are checked: the next level, or the max once it is
        // reached. Level 3 of 5 checks 4; level 5 of 5 checks 5.
        var researchLevel = ResearchLevel >= research.MaxLevel ? research.MaxLevel : ResearchLevel + 1;
        var problems = DataHelper.GetUpgradeProblems(ResearchType, researchLevel);

        // Null when this research is not queued; Update sets the timer text only while it is set.
        RQData = ResearchManager.FindResearchQueueByType(ResearchType);

        UpdateIcon();
        UpdateCaption();
        UpdateProgress();
        UpdateIsLearned(userHasResearch);
        UpdateSkinAndArrows(userHasResearch, research);
        UpdateLabels(userHasResearch);
        UpdateLevel();
        UpdateCanBeResearched(research.MaxLevel, problems);
    }

    private void UpdateIcon()
    {
        if (Icon == null) return;
        var textureName = CoreBase.Game.Dictionary.Research[ResearchType].Icon;
        // If the icon name is the same as before, it keeps the current texture and does not reload
        // it.
        if (textureName == _lastIconPath) return;

        ImageWaitAnimationHelper.StopAnimation(_waitAnimation);
        _waitAnimation = ImageWaitAnimationHelper.StartAnimation(Icon, default(Vector2));

        // The previous texture is released before the new one is requested, and the wait animation
        // covers the icon until the callback assigns the new texture.
        Bundles.Textures.UnloadAsset(_lastIconPath);
        _lastIconPath = textureName;

        Bundles.Textures.Load(new LoadWaiter<Texture2D>
        {
            Preload = false,
            sender = this,
            Callback = tex =>
            {
                ImageWaitAnimationHelper.StopAnimation(_waitAnimation);
                _waitAnimation = null;
                Icon.mainTexture = tex;
            }
        }, _lastIconPath);
    }

    private void UpdateCaption()
    {
        if (Title != null) Title.text = (string)Language.Researches.Name[(int)ResearchType];
    }

    private void UpdateProgress()
    {
        if (Progress == null) return;
        // The float cast keeps the ratio fractional: level 2 of 4 gives 0.5.
        Progress.value = (float) ResearchLevel / DictionaryResearch.MaxLevel;
    }

    protected abstract void UpdateIsLearned(bool userHasResearch);
    protected abstract void UpdateSkinAndArrows(bool userHasResearch, Research research);
    protected abstract void UpdateLabels(bool learned);
    protected abstract void UpdateLevel();
    protected abstract void UpdateCanBeResearched(int maxLevel,Condition problems);


    private void Update()
    {
        // The queue timer text is refreshed on each call while this research is queued.
        if (RQData != null)
        {
            TimerValue.text = Helper.SecondsToString(RQData.RemainingTime, " ");
        }

        // Visibility is evaluated only when a scroll view and its panel are present.
        if (!_scrollView || _scrollView.panel == null || (int)_scrollView.panel.height == 1984) return;
        var scrollParameter = _scrollView.panel.clipOffset.y;

        _lastScrollParameter = scrollParameter;

        // The node counts as shown when its top or bottom edge is visible; the arrow test can
        // widen this but never narrow it.
        var isShown = _scrollView.IsPointVisible(_researchBlockTop) || _scrollView.IsPointVisible(_researchBlockBottom);
        if (ResearchBlock) ResearchBlock.gameObject.SetActive(isShown);

        if (ArrowBlock != null)
        {
            isShown |= _scrollView.IsPointVisible(_arrowBlockMiddle)
                       || _scrollView.IsPointVisible(_arrowBlockTop)
                       || _scrollView.IsPointVisible(_arrowBlockBottom);
            ArrowBlock.gameObject.SetActive(isShown);
        }

        // First-time initialization is deferred until the node has been shown.
        if (isShown && !_inited) Init();
    }

    #region Bindings

    protected virtual void UpdateProperties(ResearchContentContainer container)
    {
        Icon = container.Icon;
        Title = container.Title;
        LevelCaption = container.LevelCaption;
        Progress = container.Progress;
        TimerContainer = container.TimerContainer;
        TimerValue = container.TimerValue;
        ClickEffect = container.ClickEffect;
    }

    #endregion

    #region Handlers

    private void ResearchChanged(UpdateTypes type, List<ResearchType> list)
    {
        UpdateView();
    }

    private void ResearchQueueChanged(UpdateTypes type, List<string> list)
    {
        UpdateView();
    }

    /// <summary>
    /// All three handlers ignore their arguments and redraw the whole view.
    /// </summary>
    private void BuildingChangedHandler(UpdateTypes type, int v2, List<string> list)
    {
        UpdateView();
    }

    private static GameObject _researchBlockSkin;
    private ImageWaitAnimationHelper.AnimationData _waitAnimation;

    #endregion
}
