/*
 * Gives the push notification settings panel a background with a 16-unit top spacer, returned as
 * the container, and adds no separators.
 */
namespace Veltelix
{
    public class PushNotificationSettingsPanelHelper : IPushNotificationSettingsPanelHelper
    {
		public DynamicControl AddBackground(DynamicControl layout)
		{
			var back = layout.AddChild<BackgroundControl>();
			back.AddChild(new VBorderSpacingControl(16));
			return back;
		}

        public void AddSeparator(DynamicControl layout)
        {
        }
    }
}
