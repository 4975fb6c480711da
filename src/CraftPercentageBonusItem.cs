/*
 * Builds one bonus row that shows, for each of six material quality classes, a percentage taken
 * from a list of material boosts. CreateControls walks the boosts. It stores each boost's value in
 * the field for its class and sets the row name from the boost type. ShowPercentegeValue then
 * scales the stored values by the stored count and a caller-supplied percent, and writes formatted
 * strings into the bindable NData properties. CreateControls must run before ShowPercentegeValue,
 * or every class shows zero.
 */
using System;
using System.Collections.Generic;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CraftPercentageBonusItem : DynamicControl
{
    /// <summary>
    /// Boost entries, read only in CreateControls; the caller's list object is kept, not copied.
    /// </summary>
    private readonly List<MaterialBoost> _material;
    /// <summary>
    /// Per-class base values filled from the boosts in CreateControls; a class with no boost keeps
    /// the default 0.
    /// </summary>
    private Double _usualPecent;
    private Double _unusualPecent;
    private Double _simplePecent;
    private Double _magicPecent;
    private Double _legendaryPecent;
    private Double _epicPecent;
    /// <summary>
    /// Multiplier applied to every class value in ShowPercentegeValue; it is set only by the
    /// constructor.
    /// </summary>
    private int _count;
    /// <summary>
    /// Backing stores for the bound texts; each public string property below reads and writes
    /// through its Property, so bindings see the change.
    /// </summary>
    private readonly Property<string> _privateSimplePercentProperty = new Property<string>();
    private readonly Property<string> _privateUsualPercenProperty = new Property<string>();
    private readonly Property<string> _privateUnusualPercentProperty = new Property<string>();
    private readonly Property<string> _privateMagicPercentProperty = new Property<string>();
    private readonly Property<string> _privateLegendaryPercentProperty = new Property<string>();
    private readonly Property<string> _privateEpicPercentProperty = new Property<string>();
    private readonly Property<string> _privateNameProperty = new Property<string>();

    public CraftPercentageBonusItem(List<MaterialBoost> materialBoost, int count)
        : base("BuildingsPanel/Blacksmith/Craft/CraftPercentageBonusItem")
    {
        _material = materialBoost;
        _count = count;
    }

    public Property<string> SimplePercentProperty
    {
        get
        {
            return _privateSimplePercentProperty;
        }
    }

    public string SimplePercent
    {
        get
        {
            return SimplePercentProperty.GetValue();
        }
        set
        {
            SimplePercentProperty.SetValue(value);
        }
    }

    public Property<string> UsualPercenProperty
    {
        get
        {
            return _privateUsualPercenProperty;
        }
    }

    public string UsualPercen
    {
        get
        {
            return UsualPercenProperty.GetValue();
        }
        set
        {
            UsualPercenProperty.SetValue(value);
        }
    }

    public Property<string> UnusualPercentProperty
    {
        get
        {
            return _privateUnusualPercentProperty;
        }
    }

    public string UnusualPercent
    {
        get
        {
            return UnusualPercentProperty.GetValue();
        }
        set
        {
            UnusualPercentProperty.SetValue(value);
        }
    }

    public Property<string> MagicPercentProperty
    {
        get
        {
            return _privateMagicPercentProperty;
        }
    }

    public string MagicPercent
    {
        get
        {
            return MagicPercentProperty.GetValue();
        }
        set
        {
            MagicPercentProperty.SetValue(value);
        }
    }

    public Property<string> LegendaryPercentProperty
    {
        get
        {
            return _privateLegendaryPercentProperty;
        }
    }

    public string LegendaryPercent
    {
        get
        {
            return LegendaryPercentProperty.GetValue();
        }
        set
        {
            LegendaryPercentProperty.SetValue(value);
        }
    }

    public Property<string> EpicPercentProperty
    {
        get
        {
            return _privateEpicPercentProperty;
        }
    }

    public string EpicPercent
    {
        get
        {
            return EpicPercentProperty.GetValue();
        }
        set
        {
            EpicPercentProperty.SetValue(value);
        }
    }

    public Property<string> NameProperty
    {
        get
        {
            return _privateNameProperty;
        }
    }

    public string Name
    {
        get
        {
            return NameProperty.GetValue();
        }
        set
        {
            NameProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Each class text is value × count / 100 × percent, rounded to two places with Math.Round's
    /// default to-even rule and turned to text with the current culture before
    /// Helper.FormatPercent. Example: value 5, count 3 and percent 10 give 5×3/100×10 = 1.5, so
    /// "1.5" is passed on. Calling it again with a new percent overwrites all six texts.
    /// </summary>
    public void ShowPercentegeValue(double percent)
    {
        SimplePercent = Helper.FormatPercent(Math.Round(_simplePecent*_count/100.0*percent, 2).ToString());
        UnusualPercent = Helper.FormatPercent(Math.Round(_unusualPecent*_count/100.0*percent, 2).ToString());
        UsualPercen = Helper.FormatPercent(Math.Round(_usualPecent*_count/100.0*percent, 2).ToString());
        MagicPercent = Helper.FormatPercent(Math.Round(_magicPecent*_count/100.0*percent, 2).ToString());
        LegendaryPercent = Helper.FormatPercent(Math.Round(_legendaryPecent*_count/100.0*percent, 2).ToString());
        EpicPercent = Helper.FormatPercent(Math.Round(_epicPecent*_count/100.0*percent, 2).ToString());
    }

    /// <summary>
    /// Sets only the class fields and Name, so no percentage text appears until ShowPercentegeValue
    /// is called.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();

        foreach (var boost in _material)
        {
            // Name is set for every boost, so after the loop it holds the localized entry for the
            // last boost's Type; an empty list leaves it unset.
            Name = Language.Forge_Dialog.BonusesOfMaterialsForCraft[(int) boost.Type];

            // If two boosts share a class, the later value is kept; a class outside the six cases
            // is ignored.
            switch (boost.ClassType)
            {
                case MaterialClassType.Simple:
                    _simplePecent = boost.Value;
                    break;
                case MaterialClassType.Usual:
                    _usualPecent = boost.Value;
                    break;
                case MaterialClassType.Unusual:
                    _unusualPecent = boost.Value;
                    break;
                case MaterialClassType.Magic:
                    _magicPecent = boost.Value;
                    break;
                case MaterialClassType.Legendary:
                    _legendaryPecent = boost.Value;
                    break;
                case MaterialClassType.Epic:
                    _epicPecent = boost.Value;
                    break;
                default:
                    break;
            }
        }
    }
}
