/*
 * Fills the attacker's side of a report about a hero attacking a monster and exposes each value to
 * the prefab through bindable properties. CreateControls reads the attacking user from the
 * report's monster data. When that user is present, it fills the user's avatar, name, power and
 * position, then the hero section. The hero section holds captions, the hero's name and level,
 * colour-tagged experience and energy texts, experience and energy progress values, and the counts
 * of simple and critical hits. The text setters are virtual so that a subclass can change how
 * experience, energy and the maximum-level label are formatted.
 */
using EZData;

using System;
using System.Collections.Generic;

using Data;

public class ReportHeroMonsterAttack : ReportMailBattlePartyBlock
{
    #region LevelProperty

    /// <summary>
    /// Each region pairs a private Property, which the prefab binds to, with a plain property that
    /// only reads or writes it.
    /// </summary>
    private readonly Property<int> _privateLevelProperty = new Property<int>();

    public Property<int> LevelProperty
    {
        get
        {
            return this._privateLevelProperty;
        }
    }

    public int Level
    {
        get
        {
            return LevelProperty.GetValue();
        }

        set
        {
            LevelProperty.SetValue(value);
        }
    }

    #endregion LevelProperty

    #region XpLabelProperty

    /// <summary>
    /// Caption shown beside the experience value; InitHero sets it from the localized experience
    /// text.
    /// </summary>
    private readonly Property<string> _privateXpLabelProperty = new Property<string>();

    public Property<string> XpLabelProperty
    {
        get
        {
            return this._privateXpLabelProperty;
        }
    }

    public string XpLabel
    {
        get
        {
            return XpLabelProperty.GetValue();
        }

        set
        {
            XpLabelProperty.SetValue(value);
        }
    }

    #endregion XpLabelProperty

    #region XpProperty

    /// <summary>
    /// Colour-tagged experience text built by SetHeroXpText, or the maximum label from
    /// SetHeroMaxLevelText.
    /// </summary>
    private readonly Property<string> _privateXpProperty = new Property<string>();

    public Property<string> XpProperty
    {
        get
        {
            return this._privateXpProperty;
        }
    }

    public string Xp
    {
        get
        {
            return XpProperty.GetValue();
        }

        set
        {
            XpProperty.SetValue(value);
        }
    }

    #endregion XpProperty

    #region EnergyLabelProperty

    /// <summary>
    /// Caption shown beside the energy value.
    /// </summary>
    private readonly Property<string> _privateEnergyLabelProperty = new Property<string>();

    public Property<string> EnergyLabelProperty
    {
        get
        {
            return this._privateEnergyLabelProperty;
        }
    }

    public string EnergyLabel
    {
        get
        {
            return EnergyLabelProperty.GetValue();
        }

        set
        {
            EnergyLabelProperty.SetValue(value);
        }
    }

    #endregion EnergyLabelProperty

    #region EnergyProperty

    /// <summary>
    /// Colour-tagged energy text built by SetHeroEnergyText.
    /// </summary>
    private readonly Property<string> _privateEnergyProperty = new Property<string>();

    public Property<string> EnergyProperty
    {
        get
        {
            return this._privateEnergyProperty;
        }
    }

    public string Energy
    {
        get
        {
            return EnergyProperty.GetValue();
        }

        set
        {
            EnergyProperty.SetValue(value);
        }
    }

    #endregion EnergyProperty

    #region ReinforceCountProperty

    private readonly Property<int> _privateReinforceCountProperty = new Property<int>();

    public Property<int> ReinforceCountProperty
    {
        get
        {
            return this._privateReinforceCountProperty;
        }
    }

    public int ReinforceCount
    {
        get
        {
            return ReinforceCountProperty.GetValue();
        }

        set
        {
            ReinforceCountProperty.SetValue(value);
        }
    }

    #endregion ReinforceCountProperty

    #region HeroCaptionTextProperty

    /// <summary>
    /// Section caption for the hero; it is assigned even when the report has no hero.
    /// </summary>
    private readonly Property<string> _privateHeroCaptionTextProperty = new Property<string>();

    public Property<string> HeroCaptionTextProperty
    {
        get
        {
            return this._privateHeroCaptionTextProperty;
        }
    }

    public string HeroCaptionText
    {
        get
        {
            return HeroCaptionTextProperty.GetValue();
        }

        set
        {
            HeroCaptionTextProperty.SetValue(value);
        }
    }

    #endregion HeroCaptionTextProperty

    #region HeroNameProperty

    private readonly Property<string> _privateHeroNameProperty = new Property<string>();

    public Property<string> HeroNameProperty
    {
        get
        {
            return this._privateHeroNameProperty;
        }
    }

    public string HeroName
    {
        get
        {
            return HeroNameProperty.GetValue();
        }

        set
        {
            HeroNameProperty.SetValue(value);
        }
    }

    #endregion HeroNameProperty

    #region HeroLevelProperty

    private readonly Property<int> _privateHeroLevelProperty = new Property<int>();

    public Property<int> HeroLevelProperty
    {
        get
        {
            return this._privateHeroLevelProperty;
        }
    }

    public int HeroLevel
    {
        get
        {
            return HeroLevelProperty.GetValue();
        }

        set
        {
            HeroLevelProperty.SetValue(value);
        }
    }

    #endregion HeroLevelProperty

    #region XpScrollValueFirstProperty

    /// <summary>
    /// Experience progress without the reward: current XP divided by the next level's XP, or 1 at
    /// the maximum level.
    /// </summary>
    private readonly Property<float> _privateXpScrollValueFirstProperty = new Property<float>();

    public Property<float> XpScrollValueFirstProperty
    {
        get
        {
            return this._privateXpScrollValueFirstProperty;
        }
    }

    public float XpScrollValueFirst
    {
        get
        {
            return XpScrollValueFirstProperty.GetValue();
        }

        set
        {
            XpScrollValueFirstProperty.SetValue(value);
        }
    }

    #endregion XpScrollValueFirstProperty

    #region XpScrollValueSecondProperty

    /// <summary>
    /// Experience progress including the reward, computed like the first value but with the
    /// received XP added.
    /// </summary>
    private readonly Property<float> _privateXpScrollValueSecondProperty = new Property<float>();

    public Property<float> XpScrollValueSecondProperty
    {
        get
        {
            return this._privateXpScrollValueSecondProperty;
        }
    }

    public float XpScrollValueSecond
    {
        get
        {
            return XpScrollValueSecondProperty.GetValue();
        }

        set
        {
            XpScrollValueSecondProperty.SetValue(value);
        }
    }

    #endregion XpScrollValueSecondProperty

    #region EnergyScrollValueFirstProperty

    /// <summary>
    /// The lower energy value: hero spell power minus the spell power counted by hits, divided by
    /// the maximum spell power.
    /// </summary>
    private readonly Property<float> _privateEnergyScrollValueFirstProperty = new Property<float>();

    public Property<float> EnergyScrollValueFirstProperty
    {
        get
        {
            return this._privateEnergyScrollValueFirstProperty;
        }
    }

    public float EnergyScrollValueFirst
    {
        get
        {
            return EnergyScrollValueFirstProperty.GetValue();
        }

        set
        {
            EnergyScrollValueFirstProperty.SetValue(value);
        }
    }

    #endregion EnergyScrollValueFirstProperty

    #region EnergyScrollValueSecondProperty

    /// <summary>
    /// The higher energy value: hero spell power divided by the maximum spell power.
    /// </summary>
    private readonly Property<float> _privateEnergyScrollValueSecondProperty = new Property<float>();

    public Property<float> EnergyScrollValueSecondProperty
    {
        get
        {
            return this._privateEnergyScrollValueSecondProperty;
        }
    }

    public float EnergyScrollValueSecond
    {
        get
        {
            return EnergyScrollValueSecondProperty.GetValue();
        }

        set
        {
            EnergyScrollValueSecondProperty.SetValue(value);
        }
    }

    #endregion EnergyScrollValueSecondProperty

    #region HeroHitsCaptionProperty

    /// <summary>
    /// Heading above the two hit counts.
    /// </summary>
    private readonly Property<string> _privateHeroHitsCaptionProperty = new Property<string>();

    public Property<string> HeroHitsCaptionProperty
    {
        get
        {
            return this._privateHeroHitsCaptionProperty;
        }
    }

    public string HeroHitsCaption
    {
        get
        {
            return HeroHitsCaptionProperty.GetValue();
        }

        set
        {
            HeroHitsCaptionProperty.SetValue(value);
        }
    }

    #endregion HeroHitsCaptionProperty

    #region SimpleAttacksProperty

    /// <summary>
    /// Caption for the count of simple hits; the number itself goes in SimpleAttacksValue.
    /// </summary>
    private readonly Property<string> _privateSimpleAttacksProperty = new Property<string>();

    public Property<string> SimpleAttacksProperty
    {
        get
        {
            return this._privateSimpleAttacksProperty;
        }
    }

    public string SimpleAttacks
    {
        get
        {
            return SimpleAttacksProperty.GetValue();
        }

        set
        {
            SimpleAttacksProperty.SetValue(value);
        }
    }

    #endregion SimpleAttacksProperty

    #region SimpleAttacksValueProperty

    private readonly Property<string> _privateSimpleAttacksValueProperty = new Property<string>();

    public Property<string> SimpleAttacksValueProperty
    {
        get
        {
            return this._privateSimpleAttacksValueProperty;
        }
    }

    public string SimpleAttacksValue
    {
        get
        {
            return SimpleAttacksValueProperty.GetValue();
        }

        set
        {
            SimpleAttacksValueProperty.SetValue(value);
        }
    }

    #endregion SimpleAttacksValueProperty

    #region CriticalAttacksProperty

    /// <summary>
    /// Caption for the count of critical hits; the number itself goes in CriticalAttacksValue.
    /// </summary>
    private readonly Property<string> _privateCriticalAttacksProperty = new Property<string>();

    public Property<string> CriticalAttacksProperty
    {
        get
        {
            return this._privateCriticalAttacksProperty;
        }
    }

    public string CriticalAttacks
    {
        get
        {
            return CriticalAttacksProperty.GetValue();
        }

        set
        {
            CriticalAttacksProperty.SetValue(value);
        }
    }

    #endregion CriticalAttacksProperty

    #region CriticalAttacksValueProperty

    private readonly Property<string> _privateCriticalAttacksValueProperty = new Property<string>();

    public Property<string> CriticalAttacksValueProperty
    {
        get
        {
            return this._privateCriticalAttacksValueProperty;
        }
    }

    public string CriticalAttacksValue
    {
        get
        {
            return CriticalAttacksValueProperty.GetValue();
        }

        set
        {
            CriticalAttacksValueProperty.SetValue(value);
        }
    }

    #endregion CriticalAttacksValueProperty

    #region FantomVisibleProperty

    /// <summary>
    /// True when the hero's FantomId is greater than zero; InitHero also uses it as the first test
    /// for ShowPict.
    /// </summary>
    private readonly Property<bool> _privateFantomVisibleProperty = new Property<bool>();

    public Property<bool> FantomVisibleProperty
    {
        get
        {
            return this._privateFantomVisibleProperty;
        }
    }

    public bool FantomVisible
    {
        get
        {
            return FantomVisibleProperty.GetValue();
        }

        set
        {
            FantomVisibleProperty.SetValue(value);
        }
    }

    #endregion FantomVisibleProperty

    /// <summary>
    /// attacker and prefabName are passed to the base class; the prefab name defaults to the class
    /// name.
    /// </summary>
    public ReportHeroMonsterAttack(bool attacker, string prefabName = "ReportHeroMonsterAttack") : base(attacker, prefabName)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Without an attacking user the block keeps its base state: no avatar, name, power or hero
        // data are filled.
        _user = Monster.Attacker.User;

        if (_user == null)
        {
            return;
        }

        InitUser();
        InitHero();
    }

    protected virtual void SetHeroXpText()
    {
        // With a positive reward, the text is the current XP in the [FFBD30] colour followed by
        // "(+reward)" in the [00D947] colour; otherwise it is only the current XP. Each [-] closes
        // the colour tag before it.
        Xp = _hero.ReceiveXp > 0
            ? "[FFBD30]" + Helper.FormatNumberWithSeparator(_hero.Xp, 0, ",", false) + "[-]" + "[00D947]" + " (" + "+" + Helper.FormatNumberWithSeparator(_hero.ReceiveXp, 0, ",", false) + ")" + "[-]"
            : "[FFBD30]" + Helper.FormatNumberWithSeparator(_hero.Xp, 0, ",", false) + "[-]";
    }

    protected virtual void SetHeroEnergyText()
    {
        // Same pattern for energy: hero spell power, then "(-spent)" in the [FE0025] colour only
        // when the hits spell power is positive.
        Energy = Monster.HitsSpellPower > 0
            ? "[FFBD30]" + Helper.FormatNumberWithSeparator(Monster.HeroSpellPower, 0, ",", false) + "[-]" + "[FE0025]" + " (" + "-" + Helper.FormatNumberWithSeparator(Monster.HitsSpellPower, 0, ",", false) + ")" + "[-]"
            : "[FFBD30]" + Helper.FormatNumberWithSeparator(Monster.HeroSpellPower, 0, ",", false) + "[-]";
    }

    protected virtual void SetHeroMaxLevelText()
    {
        // Replaces the experience text when the hero has no next level.
        Xp = "[FFBD30]" + Language.Common.Maximum + "[-]";
    }

    private void InitUser()
    {
        AddAvatar();
        ActionText = Language.ReportsMoreDetailed_Dialogs.Attacked;
        Nickname = DataHelper.GetUserName(_user);
        Power = Helper.FormatNumberWithSeparator(_user.PowerTotal, 0, ",", false);
        // Empty unless the attacker received power, in which case it reads "(-N)" with N formatted
        // like Power.
        PowerDelta = Monster.Attacker.ReceivePower > 0 ? "(-" + Helper.FormatNumberWithSeparator(Monster.Attacker.ReceivePower, 0, ",", false) + ")" : string.Empty;
        PowerLabel = Language.Stronghold_Dialog.Power;
        Position = _user.Location.Point;
    }

    private void InitHero()
    {
        // Captions are set before the hero check, so the labels are filled even when the report
        // has no hero.
        HeroCaptionText = Language.ReportsMoreDetailed_Dialogs.Hero;
        HeroHitsCaption = Language.InvadersReport_Dialog.InvadersHit;
        SimpleAttacks = Language.InvadersReport_Dialog.CommonHit;
        CriticalAttacks = Language.InvadersReport_Dialog.CriticalHit;
        _hero = Monster.Attacker.Hero;

        if (_hero == null)
        {
            return;
        }

        AddHeroAvatar();
        FantomVisible = _hero.FantomId > 0;

        if (Monster != null)
        {
            // ShowPict is set when the fantom flag is on or any attacker bonus has id 134, and
            // only when the attacking user is the current player; it is never cleared here.
            var isFantomUsed = FantomVisible;

            if (!isFantomUsed)
            {
                List<BonusData> bonuses = Monster.Attacker.Bonuses.List;

                for (int i = 0; i < bonuses.Count; i++)
                {
                    if ((int) bonuses[i].Id != 134)
                    {
                        continue;
                    }

                    isFantomUsed = true;
                    break;
                }
            }

            if (isFantomUsed && _user.Id == CoreBase.Game.User.Id)
            {
                ShowPict = true;
            }
        }

        HeroName = _hero.Name;
        HeroLevel = _hero.Level;
        XpLabel = Language.InvadersReport_Dialog.Expirience;
        SetHeroXpText();
        EnergyLabel = Language.InvadersReport_Dialog.Energy;
        SetHeroEnergyText();

        Dictionary<int, DictionaryInfo.HeroLevel> levels = CoreBase.Game.Dictionary.HeroLevels;
        // Denominator for the experience values: the XP of the entry keyed by level + 1, falling
        // back to the entry keyed by the dictionary's count when that key is missing.
        var level = levels.ContainsKey(_hero.Level + 1) ? levels[_hero.Level + 1].Xp : levels[levels.Count].Xp;

        // Example with 20 level entries: a level 19 hero uses entry 20 and gets normal values,
        // while a level 20 hero gives 21 > 20 and gets the maximum label with both values at 1.
        if (_hero.Level + 1 > levels.Count)
        {
            SetHeroMaxLevelText();
            XpScrollValueFirst = 1f;
            XpScrollValueSecond = 1f;
        }
        else
        {
            // Both values share one denominator so the second exceeds the first by the received
            // XP; for example, at level 4 the XP of entry 5 divides both the current XP and the
            // current plus received XP.
            XpScrollValueFirst = _hero.Xp / level;
            XpScrollValueSecond = (_hero.Xp + _hero.ReceiveXp) / level;
        }

        // The first value leaves out the spell power counted by hits, so the gap between the two
        // energy values shows that amount.
        EnergyScrollValueFirst = (Monster.HeroSpellPower - Monster.HitsSpellPower) / Monster.MaxHeroSpellPower;
        EnergyScrollValueSecond = Monster.HeroSpellPower / Monster.MaxHeroSpellPower;
        // Simple hits are total hits minus critical hits; for example, 12 total with 3 critical
        // gives "9" and "3".
        SimpleAttacksValue = (Monster.TotalHits - Monster.CriticalHits).ToString();
        CriticalAttacksValue = Monster.CriticalHits.ToString();
    }
}
