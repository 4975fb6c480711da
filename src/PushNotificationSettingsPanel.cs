/*
 * Builds the push-notification settings panel once its controls are created. It takes a helper
 * from IoCSetup, sets the caption, and lays out a hint, a spacer and a list of setting rows inside
 * a scroll on the helper's background block, with one row per PushSettingsType.
 */
using System.Collections.Generic;
using Assets.Scripts.NGUIScripts.Dynamic.Controls.Settings.NotificationSettingsPanel;

public class PushNotificationSettingsPanel : CaptionPanel
{
    #region Fields

    private IPushNotificationSettingsPanelHelper _helper;
    #endregion

    #region Constructors

    public PushNotificationSettingsPanel()
    {
    }

    #endregion

    #region Overriden members

    protected override void CreateControls()
    {
        base.CreateControls();
        _helper = IoCSetup.Resolve<IPushNotificationSettingsPanelHelper>();
        PanelCaption = Language.Settings_Dialog.Connected_Win_Name_PushNotifications;
        DynamicControl block = _helper.AddBackground(this);
        Scroll scroll = block.AddChild<Scroll>();
        scroll.AddChild<PushNotificationSettingsHintControl>();
        scroll.AddChild(new VBorderSpacingControl(7));
        PushNotificationSettingsListControl container = scroll.AddChild<PushNotificationSettingsListControl>();
        List<PushSettingsType> items = new List<PushSettingsType> { PushSettingsType.CityEvents, PushSettingsType.Boosts };

        // Separators go only between rows, so with the two types listed the container gets row,
        // separator, row.
        for (int i = 0; i < items.Count; i++)
        {
            if (i > 0) _helper.AddSeparator(container);
            container.AddChild(new PushNotificationSettingsItem(items[i]));
        }
        block.AddChild(new VBorderSpacingControl(16));
        Update();
    }

    #endregion
}
