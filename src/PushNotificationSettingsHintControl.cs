/*
 * Shows a fixed settings hint text and sizes itself to that text. Each read of PreferableSize
 * measures the child widget named "Text" and passes its height to the size controller as
 * "messageHeight". It then returns the base size computation.
 */
using Assets.Scripts.NGUIScripts;
using EZData;
using UnityEngine;
public class PushNotificationSettingsHintControl : DynamicControl
{
    private int _messageHeight;
    public PushNotificationSettingsHintControl() : base("Settings/PushNotificationSettingsHintControl")
    {
    }




    private Property<string> _privateTextProperty = new Property<string>();
    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }
    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    public override Point PreferableSize
    {
        get
        {
            // Measured on every read, so the height follows the current text; Instance must
            // already exist when the size is asked for.
            Transform messageTransform = Instance.transform.Find("Text");
            Bounds messageBounds = NGUIMath.CalculateRelativeWidgetBounds(messageTransform);

            // The height is truncated to an int, so 47.8 units becomes 47.
            _messageHeight = (int)messageBounds.size.y;
            _preferableSizeController.SetParameter("messageHeight", _messageHeight);

            return base.PreferableSize;
        }
    }

    #region Overrides of DynamicControl

    protected override void CreateControls()
    {
        base.CreateControls();

        Text = Language.Settings_Dialog.InThisSectionYouCanAdjustYourMostConvenientSetOfNotificationsDividedIntoGroups;
    }

    #endregion
}
