/*
 * Shows, for one armor, the share each material class contributes to a possible bonus, plus one
 * CraftPercentageBonusItem row per entry in the armor's MaterialBoosts. UpdatePercentage turns
 * material counts into six weighted percentages, and ShowPercentegeValue scales them by a progress
 * percent into formatted labels. StartUpdate, UpdateValues and UpdateCoroutine can animate that
 * percent from 0 to 100 over _updateDuration in _updateInterval steps, and StopUpdate resets all
 * timing state. When not all materials are enabled, every label reads zero.
 */
using Braredex.Vikings.Server.API.Dictionary;
using System;
using System.Collections;
using System.Collections.Generic;
using CharacterType = Braredex.Vikings.Server.API.Dictionary.CharacterType;

public class CraftPercentageBlock : DynamicControl
{
    #region Variables

    private readonly DictionaryInfo.Armor _armor;
    /// <summary>
    /// Captured at construction; it matches the number of rows CreateControls builds from the same
    /// MaterialBoosts.
    /// </summary>
    private readonly int _bonusesCount;

    private float _currentUdateTime;
    private float _updateDuration;
    private float _updateInterval;

    /// <summary>
    /// Replaced by reference on every UpdatePercentage call.
    /// </summary>
    public Dictionary<MaterialClassType, int> EnabledMaterials;

    private List<CraftPercentageBonusItem> _bonusList;

    private double _usualPecent;
    private double _unusualPecent;
    private double _simplePecent;
    private double _magicPecent;
    private double _legendaryPecent;
    private double _epicPecent;

    /// <summary>
    /// Gates both UpdateValues and the coroutine's time advance; set by StartUpdate and cleared by
    /// StopUpdate.
    /// </summary>
    private bool _updateStarted;
    private bool _allMaterialsEnabled;

    #endregion

    #region Constructors

    public CraftPercentageBlock(DictionaryInfo.Armor armor, Dictionary<MaterialClassType, int> enabledMaterials, bool allMaterialEnabled)
        : base("BuildingsPanel/Blacksmith/Craft/CraftPercentageBlock")
    {
        _armor = armor;
        _bonusesCount = _armor.MaterialBoosts.Count;
        UpdatePercentage(enabledMaterials, allMaterialEnabled);
    }

    #endregion

    #region Properties

    private readonly EZData.Property<string> _privateSimplePercentProperty = new EZData.Property<string>();
    public EZData.Property<string> SimplePercentProperty
    {
        get { return _privateSimplePercentProperty; }
    }
    public string SimplePercent
    {
        get { return SimplePercentProperty.GetValue(); }
        set { SimplePercentProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateUsualPercenProperty = new EZData.Property<string>();
    public EZData.Property<string> UsualPercenProperty
    {
        get { return _privateUsualPercenProperty; }
    }
    public string UsualPercen
    {
        get { return UsualPercenProperty.GetValue(); }
        set { UsualPercenProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateUnusualPercentProperty = new EZData.Property<string>();
    public EZData.Property<string> UnusualPercentProperty
    {
        get { return _privateUnusualPercentProperty; }
    }
    public string UnusualPercent
    {
        get { return UnusualPercentProperty.GetValue(); }
        set { UnusualPercentProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateMagicProperty = new EZData.Property<string>();
    public EZData.Property<string> MagicProperty
    {
        get { return _privateMagicProperty; }
    }
    public string Magic
    {
        get { return MagicProperty.GetValue(); }
        set { MagicProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateLegendaryPercentProperty = new EZData.Property<string>();
    public EZData.Property<string> LegendaryPercentProperty
    {
        get { return _privateLegendaryPercentProperty; }
    }
    public string LegendaryPercent
    {
        get { return LegendaryPercentProperty.GetValue(); }
        set { LegendaryPercentProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateEpicPercentProperty = new EZData.Property<string>();
    public EZData.Property<string> EpicPercentProperty
    {
        get { return _privateEpicPercentProperty; }
    }
    public string EpicPercent
    {
        get { return EpicPercentProperty.GetValue(); }
        set { EpicPercentProperty.SetValue(value); }
    }

    /// <summary>
    /// Passes the row count to the size controller before the base computes the size.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            _preferableSizeController.SetParameter("bonusCount", _bonusesCount);
            return base.PreferableSize;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// With an empty dictionary, all shares are zeroed and every label ends up 0. When not all
    /// materials are enabled, the stored shares keep their old values, but the display still shows
    /// zeros because ShowPercentegeValue checks the flag.
    /// </summary>
    public void UpdatePercentage(Dictionary<MaterialClassType, int> enabledMaterials, bool allMaterialEnabled)
    {
        EnabledMaterials = enabledMaterials;
        _allMaterialsEnabled = allMaterialEnabled;

        if (EnabledMaterials.Count == 0)
        {
            _simplePecent = 0;
            _usualPecent = 0;
            _unusualPecent = 0;
            _magicPecent = 0;
            _legendaryPecent = 0;
            _epicPecent = 0;
            ShowPercentegeValue(100);
            return;
        }

        if (_allMaterialsEnabled)
        {
            double valueSimple = 0;
            double valueUsual = 0;
            double valueUnusual = 0;
            double valueMagic = 0;
            double valueEpic = 0;
            double valueLegendary = 0;

            if (EnabledMaterials.ContainsKey(MaterialClassType.Simple))
                valueSimple = EnabledMaterials[MaterialClassType.Simple];
            if (EnabledMaterials.ContainsKey(MaterialClassType.Usual))
                valueUsual = EnabledMaterials[MaterialClassType.Usual];
            if (EnabledMaterials.ContainsKey(MaterialClassType.Unusual))
                valueUnusual = EnabledMaterials[MaterialClassType.Unusual];
            if (EnabledMaterials.ContainsKey(MaterialClassType.Magic))
                valueMagic = EnabledMaterials[MaterialClassType.Magic];
            if (EnabledMaterials.ContainsKey(MaterialClassType.Epic))
                valueEpic = EnabledMaterials[MaterialClassType.Epic];
            if (EnabledMaterials.ContainsKey(MaterialClassType.Legendary))
                valueLegendary = EnabledMaterials[MaterialClassType.Legendary];

            // Weights halve per class: Simple 32, Usual 16, Unusual 8, Magic 4, Epic 2, Legendary
            // 1. For 1 Simple and 2 Magic, the total is 32 + 8 = 40, so Simple gets round(100 * 32
            // / 40) = 80 and Magic gets 20. Each share is rounded on its own.
            var maximumPossibleBonus = valueSimple * 32 + valueUsual * 16 + valueUnusual * 8 + valueMagic * 4 + valueEpic * 2 + valueLegendary * 1;
            _simplePecent = Math.Round(100 * ((valueSimple * 32) / maximumPossibleBonus));
            _usualPecent = Math.Round(100 * ((valueUsual * 16) / maximumPossibleBonus));
            _unusualPecent = Math.Round(100 * ((valueUnusual * 8) / maximumPossibleBonus));
            _magicPecent = Math.Round(100 * ((valueMagic * 4) / maximumPossibleBonus));
            _epicPecent = Math.Round(100 * ((valueEpic * 2) / maximumPossibleBonus));
            _legendaryPecent = Math.Round(100 * ((valueLegendary / maximumPossibleBonus)));
        }

        ShowPercentegeValue(100);
    }
    #endregion

    #region Base methods

    /// <summary>
    /// Order of children: a 134-unit spacer, one bonus row per MaterialBoosts entry (each with
    /// count 1), then the bottom-line hook, which is empty by default.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        _bonusList = new List<CraftPercentageBonusItem>();
        AddChildOffset();
        foreach (KeyValuePair<CharacterType, List<MaterialBoost>> bonus in _armor.MaterialBoosts)
        {
            AddBonus(bonus.Value, 1);
        }
        AddBottomLine();
    }

    protected virtual void AddBottomLine()
    {

    }

    protected virtual void AddChildOffset()
    {
        AddChild(new VBorderSpacingControl(134));
    }

    private void AddBonus(List<MaterialBoost> materialBoost, int count)
    {
        var bonusItem = new CraftPercentageBonusItem(materialBoost, count);
        _bonusList.Add(bonusItem);
        AddChild(bonusItem);
    }

    /// <summary>
    /// The bound of duration plus one interval allows a final step at full duration. With duration
    /// 2 and interval 0.5, the steps draw 0, 25, 50, 75 and 100 percent, then time reaches 2.5 and
    /// the loop ends. Time advances only while _updateStarted is set.
    /// </summary>
    private IEnumerator UpdateCoroutine()
    {
        while (_currentUdateTime < _updateDuration + _updateInterval)
        {
            if (_updateStarted)
            {
                UpdateValues();
                _currentUdateTime += _updateInterval;
            }

            CheckUpdateTime();

            yield return new UnityEngine.WaitForSeconds(_updateInterval);
        }
    }

    private void CheckUpdateTime()
    {
        if (_currentUdateTime >= _updateDuration)
        {
            PanelManager.Instance.StopCoroutine(UpdateCoroutine());
        }
    }

    /// <summary>
    /// Resets time and draws the first frame at 0 percent, or at 100 if the duration is zero.
    /// </summary>
    public void StartUpdate()
    {
        _currentUdateTime = 0;
        _updateStarted = true;
        UpdateValues();
    }

    public void StopUpdate()
    {
        _updateDuration = 0;
        _updateInterval = 0;
        _currentUdateTime = 0;
        _updateStarted = false;
    }

    /// <summary>
    /// The block's own labels are refreshed inside the per-row loop, so with no bonus rows nothing
    /// is redrawn. The int cast treats any duration under one second as zero, which shows 100 at
    /// once. Otherwise the percent is floor(elapsed / duration * 100), capped at 100; for example,
    /// 1.5 of 2 seconds gives 75.
    /// </summary>
    private void UpdateValues()
    {
        if (!_updateStarted)
            return;
        for (var i = 0; i < _bonusList.Count; i++)
        {
            var item = _bonusList[i];
            if ((int)_updateDuration == 0)
            {
                ShowPercentegeValue(100);
                item.ShowPercentegeValue(100);
                CheckUpdateTime();
            }
            else
            {
                var percent = Math.Floor(_currentUdateTime / _updateDuration * 100);
                if (percent > 100)
                    percent = 100;
                ShowPercentegeValue(percent);
                item.ShowPercentegeValue(percent);
            }
        }
    }

    /// <summary>
    /// Each label shows its share times percent / 100: a share of 80 at percent 50 shows 40. The
    /// value goes through ToString, so fractions such as 26.4 keep their decimals.
    /// </summary>
    private void ShowPercentegeValue(double percent)
    {
        if (!_allMaterialsEnabled)
        {
            SimplePercent = Helper.FormatPercent("0");
            UnusualPercent = Helper.FormatPercent("0");
            UsualPercen = Helper.FormatPercent("0");
            Magic = Helper.FormatPercent("0");
            LegendaryPercent = Helper.FormatPercent("0");
            EpicPercent = Helper.FormatPercent("0");
        }
        else
        {
            SimplePercent = Helper.FormatPercent((_simplePecent / 100 * percent).ToString());
            UnusualPercent = Helper.FormatPercent((_unusualPecent / 100 * percent).ToString());
            UsualPercen = Helper.FormatPercent((_usualPecent / 100 * percent).ToString());
            Magic = Helper.FormatPercent((_magicPecent / 100 * percent).ToString());
            LegendaryPercent = Helper.FormatPercent((_legendaryPecent / 100 * percent).ToString());
            EpicPercent = Helper.FormatPercent((_epicPecent / 100 * percent).ToString());
        }
    }
    #endregion
}
