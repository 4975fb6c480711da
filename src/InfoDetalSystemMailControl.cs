/*
 * A detailed, variable-height block for substitution-leave mails. For that subtype, the caption
 * comes from the mail title, the info from the localized message for the subtype, and the
 * description from the "m" field of the JSON message body. The height is the measured description
 * height plus a fixed 220.
 */
using EZData;
using Braredex.Vikings.Server.API;
using SimpleJson;
using UnityEngine;

public class InfoDetalSystemMailControl : InfoCaptionSystemMailControl
{
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();

    public override Transform ContentTransform
    {
        get
        {
            return base.Instance.transform.Find("Description");
        }
    }

    public Property<string> DescriptionProperty
    {
        get
        {
            return _privateDescriptionProperty;
        }
    }

    public string Description
    {
        get
        {
            return _privateDescriptionProperty.GetValue();
        }
        set
        {
            _privateDescriptionProperty.SetValue(value);
        }
    }

    public override Point PreferableSize
    {
        get
        {
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform);
            // The width is kept from the base size. Example: a description 130 units tall gives a
            // height of 350.
            return new Point(base.PreferableSize.X, Mathf.RoundToInt(bounds.size.y + 220f));
        }
    }

    public InfoDetalSystemMailControl() : base("InfoDetailsBlock")
    {
        // Marks the height as flexible, so PreferableSize's measured height is used.
        base.IsFlexibleHeight = true;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        if (base.System.SubType == SystemMailType.MAIL_ALLIANCE_SUBSTITUTION_LEAVE)
        {
            base.Caption = base.System.Title;
            base.Info = " [dca563]" + Language.Types_Of_System_Messages.Message[(int)base.System.SubType].Value + "[-] ";
            // The message body is parsed as JSON, and only its "m" field is shown.
            Description = (string)JSON.Parse(base.System.Message)["m"];
            base.Update();
        }
    }
}
