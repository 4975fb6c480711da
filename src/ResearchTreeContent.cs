/*
 * Shows the research tree of one research class. CreateControls loads the class's tree prefab into
 * a ResearchTreeItem and relays its clicks through this control's Clicked event. This control's
 * visibility is mirrored onto the item's game object.
 */
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public abstract class ResearchTreeContent : DynamicControl
{
    protected ResearchTreeContent(ResearchClass researchClass, string prefab) : base(prefab)
    {
        ResearchClass = researchClass;
    }

    public event ParameterHandler<ResearchType> Clicked;

    public ResearchClass ResearchClass { get; private set; }

    private ResearchTreeItem _researchContent;

    /// <summary>
    /// Unsubscribes before base.Clean; the item is null when the class was unknown.
    /// </summary>
    public override void Clean()
    {
        if (_researchContent != null)
        {
            _researchContent.Clicked -= ClickedHandler;
        }

        base.Clean();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;

        // Runs before the tree item is added, so subclass spacing comes first among the children.
        TopSpacing();

        switch (ResearchClass)
        {
            case ResearchClass.Economy:
                _researchContent = new ResearchTreeItem("Research/ResearchEconomy");
                break;
            case ResearchClass.Forces:
                _researchContent = new ResearchTreeItem("Research/ResearchForces");
                break;
            case ResearchClass.Spy:
                _researchContent = new ResearchTreeItem("Research/ResearchSpy");
                break;
            case ResearchClass.Learning:
                _researchContent = new ResearchTreeItem("Research/ResearchLearning");
                break;
            case ResearchClass.Hero:
                _researchContent = new ResearchTreeItem("Research/ResearchHero");
                break;
            default:
                // An unknown class only logs, so no tree item is created and the later null checks
                // skip it.
                CoreBase.LogError("UNKNOWN RESEARCH CLASS: " + ResearchClass);
                break;
        }

        if (_researchContent != null)
        {
            _researchContent.Clicked += ClickedHandler;
            AddChild(_researchContent);
        }
    }

    private void ClickedHandler(ResearchType researchType)
    {
        // With no listener, the click is dropped.
        if (Clicked != null) Clicked(researchType);
    }

    protected override void VisibleChanged()
    {
        base.VisibleChanged();

        // Skipped until the item exists and has a game object.
        if (_researchContent == null || _researchContent.Instance == null) return;

        _researchContent.Instance.SetActive(Visible);
    }

    protected abstract void TopSpacing();
}
