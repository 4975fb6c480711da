/*
 * A caption-plus-text block that subclasses reuse by passing a prefab name. A null or empty name
 * falls back to "InfoCaptionBlock". A dignity mail lists every boost of the mail's dignity, one
 * per line, as a coloured signed percentage inside the boost's localized description. A support
 * message shows its title and its text. Any other subtype shows the placeholder markers.
 */
using System.Collections.Generic;
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class InfoCaptionSystemMailControl : InfoSystemMailControl
{
    private readonly Property<string> _privateCaptionProperty = new Property<string>();

    public Property<string> CaptionProperty
    {
        get
        {
            return _privateCaptionProperty;
        }
    }

    public string Caption
    {
        get
        {
            return _privateCaptionProperty.GetValue();
        }
        set
        {
            _privateCaptionProperty.SetValue(value);
        }
    }

    public InfoCaptionSystemMailControl(string prefabname) : base(string.IsNullOrEmpty(prefabname) ? "InfoCaptionBlock" : prefabname)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        switch (base.System.SubType)
        {
            case SystemMailType.DIGNITY_GAINED_WITHOUT_BOOSTS:
                Caption = Language.MailMoreDetailed_Dialogs.ReputeProperties;
                {
                    int linesWritten = 0;
                    // Boosts are read from the dictionary entry for the mail's DignityId. The
                    // counter linesWritten puts a newline only between entries, never before the first one.
                    foreach (KeyValuePair<BoostType, VipLevelBoostData> boost in CoreBase.Game.Dictionary.Dignities[base.Mail.System.DignityId].Boosts)
                    {
                        if (linesWritten != 0)
                        {
                            Info += "\n";
                        }
                        Info += FormatBoostValue(boost.Value);
                        linesWritten++;
                    }
                    break;
                }
            case SystemMailType.SUPPORT_MESSAGE:
                Caption = base.System.Title;
                Info = "[dca563]" + base.System.MessageText + "[-]";
                break;
            default:
                // Placeholder text for subtypes this class does not handle. Subclasses such as
                // InfoDetalSystemMailControl overwrite it.
                Caption = "@Caption@";
                Info = "@Info@";
                break;
        }
    }

    private string FormatBoostValue(VipLevelBoostData boost)
    {
        // Boost types in this list get a red minus sign, and every other type gets a green plus.
        // The value is formatted as a percent either way.
        List<BoostType> negativeTypes = new List<BoostType>
        {
            BoostType.DECREASE_RESOURCE_CONSUMPTION,
            BoostType.DECREASE_FOOD_CONSUMPTION,
            BoostType.ADD_STEALTH_WHEN_INSIDE,
            BoostType.DECREASE_DEFENCE_OF_ATTACKER,
            BoostType.DECREASE_MIGHT_ON_DEFENCE,
            BoostType.BLOOD_LOSS_ON_ATTACK,
            BoostType.BLOOD_LOSS_ON_SIEGE,
            BoostType.RESOURCE_CONSUMPTION
        };
        string sign = (negativeTypes.Contains(boost.BoostType) ? "[8D0802]-" : "[4d730f]+");
        // Example: a boost type outside the list with a value of 10 gives "[4d730f]+", then the
        // FormatPercent result, then "[-]". That string fills {0} of the localized description,
        // which is wrapped in [dca563]...[-].
        return string.Format("[dca563]" + (string)Language.Boosts.BoostsDescription[(int)boost.BoostType] + "[-]", string.Format("{0}{1}[-]", sign, Helper.FormatPercent(boost.BoostValue.ToString())));
    }
}
