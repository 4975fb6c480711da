/*
 * The heading row of a system mail, showing its date, time and an icon for its type.
 * CreateControls formats Mail.Date and maps System.SubType to a sprite name in one switch. Any
 * subtype not listed falls back to the generic mail icon.
 */
using EZData;
using Braredex.Vikings.Server.API;

public class DayTimeSystemMailControl : SystemCommonBlock
{
    private readonly Property<string> _privateDateTextProperty = new Property<string>();

    private readonly Property<string> _privateTimeTextProperty = new Property<string>();

    private readonly Property<string> _privateIconProperty = new Property<string>();

    public Property<string> DateTextProperty
    {
        get
        {
            return _privateDateTextProperty;
        }
    }

    public string DateText
    {
        get
        {
            return _privateDateTextProperty.GetValue();
        }
        set
        {
            _privateDateTextProperty.SetValue(value);
        }
    }

    public Property<string> TimeTextProperty
    {
        get
        {
            return _privateTimeTextProperty;
        }
    }

    public string TimeText
    {
        get
        {
            return _privateTimeTextProperty.GetValue();
        }
        set
        {
            _privateTimeTextProperty.SetValue(value);
        }
    }

    public Property<string> IconProperty
    {
        get
        {
            return _privateIconProperty;
        }
    }

    public string Icon
    {
        get
        {
            return _privateIconProperty.GetValue();
        }
        set
        {
            _privateIconProperty.SetValue(value);
        }
    }

    public DayTimeSystemMailControl() : base("DayTimeBlock")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // The argument is reused three times: two-digit day, two-digit month and four-digit year.
        // The slashes sit outside the format specifiers, so they stay literal, and the order is
        // fixed whatever the culture.
        DateText = string.Format("{0:dd}/{0:MM}/{0:yyyy}", base.Mail.Date);
        // Uses the 24-hour clock, with hours and minutes and no seconds. The time is shown as
        // stored in Mail.Date, with no conversion here.
        TimeText = string.Format("{0:HH}:{0:mm}", base.Mail.Date);
        // Several subtypes share a sprite. Leave, accepted application, kick and both
        // creation-decline cases all use the same icon.
        switch (base.System.SubType)
        {
            case SystemMailType.ALLIANCE_NAME_CHANGING:
                Icon = "icon_44_rasformirovat_alliance";
                break;
            case SystemMailType.SUPPORT_MESSAGE:
                Icon = "icon_85_message_support";
                break;
            case SystemMailType.MAIL_ALLIANCE_LEAVE:
                Icon = "icon_36_getout_klan";
                break;
            case SystemMailType.MAIL_ALLIANCE_INVITE:
                Icon = "icon_42_priziv_v_alliance";
                break;
            case SystemMailType.MAIL_APPLICATION_ACCEPTED:
                Icon = "icon_36_getout_klan";
                break;
            case SystemMailType.MAIL_APPLICATION_DECLINE:
                Icon = "icon_43_peredacha_liderstva";
                break;
            case SystemMailType.MAIL_ALLIANCE_SUBSTITUTION_LEAVE:
                Icon = "icon_35_sms_all";
                break;
            case SystemMailType.MAIL_ALLIANCE_KICK:
                Icon = "icon_36_getout_klan";
                break;
            // These two subtypes fall through to one shared branch.
            case SystemMailType.MAIL_ALLIANCE_CREATION_APPLICATION_DECLINE:
            case SystemMailType.MAIL_ALLIANCE_CREATION_APPLICATION_DECLINE_NEWBIE:
                Icon = "icon_36_getout_klan";
                break;
            case SystemMailType.MAIL_ALLIANCE_APPLICATION:
                Icon = "icon_37_zajavki_na_vstuplenie";
                break;
            case SystemMailType.MAIL_APPLICATION_DECLINE_BY_SELF:
                Icon = "icon_43_peredacha_liderstva";
                break;
            case SystemMailType.MAIL_ALLIANCE_NEW_LEADER:
                Icon = "icon_32_stena_klana";
                break;
            case SystemMailType.MAIL_ALLIANCE_REJECT_INVITE:
                Icon = "icon_37_zajavki_na_vstuplenie";
                break;
            // Any subtype not listed above, including ones added later to SystemMailType, gets the
            // generic mail icon.
            default:
                Icon = "icon_64_mail";
                break;
        }
    }
}
