/*
 * Builds the VIP window: a captioned panel whose background holds the IoC-resolved
 * VipAccoutContent between a 14-unit spacer above and an 11-unit spacer below, both added through
 * virtual hooks that subclasses can override.
 */
using UnityEngine;

public class VipAccountPanel : CaptionPanel
{
	private VipAccoutContent _vipAccoutContent;

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.Vip_Dialog.Win_Name;

        DynamicControl panel = AddChild(new BackgroundControl());

        AddBeforeScrollSpacing(panel);

        _vipAccoutContent = IoCSetup.Resolve<VipAccoutContent>();
        panel.AddChild(_vipAccoutContent);

        AddAfterScrollSpacing(panel);
    }

    protected virtual void AddBeforeScrollSpacing(DynamicControl bg)
    {
        var spacer = new SpacingControl(0, 14);
        bg.AddChild(spacer);
    }

    protected virtual void AddAfterScrollSpacing(DynamicControl bg)
    {
        var spacing = new SpacingControl(0, 11);
        bg.AddChild(spacing);
    }
}
