/*
 * Flexible container for the message-to-all form that fills the available width and height, adds a
 * top spacer through an overridable hook, then adds the resolved form control.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

public class AllianceMessageToAllPanelContent : DynamicControl
{
    public AllianceMessageToAllPanelContent() : base("EmptyControlWithBackground")
    {
    }
    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleWidth = IsFlexibleHeight = true;
        AddTopSpacing();
        AddChild(IoCSetup.Resolve<AllianceMessageToAllControl>());
    }

    protected virtual void AddTopSpacing()
    {
        AddChild(new VBorderSpacingControl(14));
    }
}
