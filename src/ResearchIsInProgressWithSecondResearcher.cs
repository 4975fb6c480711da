/*
 * A 566 by 615 dialog frame that adds one research-in-progress content, resolved through IoCSetup,
 * when its controls are created.
 */
using Assets.Scripts.NGUIScripts;

public class ResearchIsInProgressWithSecondResearcher : FixedSizeDynamicContent
{
    public ResearchIsInProgressWithSecondResearcher()
        : base("EnemyPlayerPanel/Modal/DialogBack", new Point(566, 615))
    {
    }

    #region Overrides of DynamicControl

    protected override void CreateControls()
    {
        base.CreateControls();

        AddChild(IoCSetup.Resolve<ResearchIsInProgressWithSecondResearcherContent>());
    }

    #endregion
}
