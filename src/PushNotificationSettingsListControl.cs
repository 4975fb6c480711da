/*
 * A titled container for notification settings rows. It sets its localized title when controls are
 * created and redirects ContentTransform to the child object named "childs" in its instance.
 */
using Assets.Scripts.NGUIScripts;
using EZData;
using UnityEngine;

public class PushNotificationSettingsListControl : DynamicControl
{
    public PushNotificationSettingsListControl() : base("Settings/PushNotificationSettingsListControl")
    {
    }




    private Property<string> _privateTitleProperty = new Property<string>();
    public Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }
    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

    public override Transform ContentTransform
    {
        get
        {
            // Unity's Transform.Find returns null when the instance has no child with this name.
            return Instance.transform.Find("childs");
        }
    }

    #region Overrides of DynamicControl

    protected override void CreateControls()
    {
        base.CreateControls();

        Title = Language.Settings_Dialog.Notifications;
    }

    #endregion
}
