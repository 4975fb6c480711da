/*
 * Lays out a research's detail panel as a flexible scroll holding description, improve, progress,
 * requirement and bonus blocks. Subclasses add borders before and after the scroll.
 */
using Braredex.Vikings.Server.API.Dictionary;

public abstract class ResearchItemContent : DynamicControl
{
    protected ResearchItemContent(ResearchType researchType) : base("EmptyControl")
    {
        ResearchType = researchType;
    }

    public ResearchType ResearchType { get; private set; }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;

        PreScrollBorder();

        var scroll = AddChild<Scroll>();

        PostScrollBorder();

        Data.ResearchType = ResearchType;

        scroll.AddChild(IoCSetup.Resolve<ResearchDescriptionBlock>(new object[] { true }), -1);
        scroll.AddChild(new VBorderSpacingControl(3), -1);
        // Of the next three blocks, progress shows while the research is queued, requirements show
        // while they are unmet, and improve shows otherwise.
        scroll.AddChild(new ResearchImproveBlock(), -1);
        scroll.AddChild(new ResearchProgressBlock(), -1);
        scroll.AddChild(new ResearchRequirementBlock(), -1);
        scroll.AddChild(new VBorderSpacingControl(3), -1);
        scroll.AddChild(IoCSetup.Resolve<ResearchBonusBlock>(), -1);
    }

    protected abstract void PreScrollBorder();

    protected abstract void PostScrollBorder();
}
