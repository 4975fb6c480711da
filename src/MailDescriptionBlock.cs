/*
 * Shows a mail block with a title, a reason and a description. Its preferred size grows with the
 * rendered height of the Reason and Description widgets. CreateControls clears the title and seeds
 * the description with a localized message about troops returning to the city.
 */
using EZData;
using UnityEngine;

public class MailDescriptionBlock : DynamicControl
{
    /// <summary>
    /// The sum of the last measured Reason and Description heights, passed to the size controller.
    /// </summary>
    private int _messageHeight;
    private readonly Property<string> _privateTitleProperty = new Property<string>();
    public Property<string> TitleProperty
    {
        get
        {
            return _privateTitleProperty;
        }
    }
    public string Title
    {
        get
        {
            return TitleProperty.GetValue();
        }
        set
        {
            TitleProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateReasonProperty = new Property<string>();
    public Property<string> ReasonProperty
    {
        get
        {
            return _privateReasonProperty;
        }
    }
    public string Reason
    {
        get
        {
            return ReasonProperty.GetValue();
        }
        set
        {
            ReasonProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateDescriptionTextProperty = new Property<string>();
    public Property<string> DescriptionTextProperty
    {
        get
        {
            return _privateDescriptionTextProperty;
        }
    }
    public string DescriptionText
    {
        get
        {
            return DescriptionTextProperty.GetValue();
        }
        set
        {
            DescriptionTextProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Measures on every read. The prefab must have children named "Reason" and "Description" under
    /// the instance transform. Each height is cut to an int before summing, so 40.7 and 60.2 give
    /// 100. The size controller gets "messageHeight" before the base size is computed.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            var transform = Instance.transform.Find("Reason");
            var bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
            _messageHeight = (int)bounds.size.y;
            transform = Instance.transform.Find("Description");
            bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
            _messageHeight += (int)bounds.size.y;
            _preferableSizeController.SetParameter("messageHeight", _messageHeight);
            return base.PreferableSize;
        }
    }

    public MailDescriptionBlock()
        : base("Mail/Common/MailDescriptionBlock")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Title = string.Empty;
        DescriptionText = Language.ReportsMoreDetailed_Dialogs.YourTroopCouldntReachTargetAndReturnedToCity;
    }
}
