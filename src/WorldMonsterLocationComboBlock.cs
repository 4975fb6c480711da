/*
 * Shows the hero's serial-attack state for one monster location. CreateControls fills the
 * captions, then shows an explanatory empty text and stops if the location is in another kingdom.
 * It also stops if the location is not the monster in the hero's HeroMonsterLastAttack record
 * (same kingdom, X, Y, monster id and timer id). For the matching monster, CheckTimeCombo reads
 * the last attack time and the delay, picks the series bonus for the attack count and starts the
 * countdown. FrameUpdate then advances the countdown every frame through UpdateTime, and the
 * cached fields are shared by these methods.
 */
using System.Linq;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using EZData;

public class WorldMonsterLocationComboBlock : DialogControl
{
    /// <summary>
    /// CheckTimeCombo fills _heroLastAttack and _timeBetweenAttack. UpdateTime reuses them each
    /// frame with a fresh server time.
    /// </summary>
    private int _heroLastAttack;
    private float _timeBetweenAttack;
    private double _timeNow;
    private double _timeToEndCombo;
    /// <summary>
    /// Latches the first time the countdown goes negative, so the end handling runs once and later
    /// frames return early.
    /// </summary>
    private bool _timeEnd = false;
    // генерируем event и свойство
    private readonly Property<string> _privateCaptionProperty = new Property<string>();
    private readonly Property<string> _privateBonusCaptionProperty = new Property<string>();
    private readonly Property<string> _privateComboEndCaptionProperty = new Property<string>();
    private readonly Property<string> _privateBonusValueProperty = new Property<string>();
    private readonly Property<string> _privateComboEndValueProperty = new Property<string>();
    private readonly Property<bool> _privateEmptyTextVisibleProperty = new Property<bool>();
    private readonly Property<string> _privateEmptyTextProperty = new Property<string>();

    public WorldMonsterLocationComboBlock() : base("World/Monsters/MonsterLocationComboBlock")
    {
    }

    public Property<string> CaptionProperty
    {
        get { return _privateCaptionProperty; }
    }

    public string Caption
    {
        get { return CaptionProperty.GetValue(); }
        set { CaptionProperty.SetValue(value); }
    }

    public Property<string> BonusCaptionProperty
    {
        get { return _privateBonusCaptionProperty; }
    }

    public string BonusCaption
    {
        get { return BonusCaptionProperty.GetValue(); }
        set { BonusCaptionProperty.SetValue(value); }
    }

    public Property<string> ComboEndCaptionProperty
    {
        get { return _privateComboEndCaptionProperty; }
    }

    public string ComboEndCaption
    {
        get { return ComboEndCaptionProperty.GetValue(); }
        set { ComboEndCaptionProperty.SetValue(value); }
    }

    public Property<string> BonusValueProperty
    {
        get { return _privateBonusValueProperty; }
    }

    public string BonusValue
    {
        get { return BonusValueProperty.GetValue(); }
        set { BonusValueProperty.SetValue(value); }
    }

    public Property<string> ComboEndValueProperty
    {
        get { return _privateComboEndValueProperty; }
    }

    public string ComboEndValue
    {
        get { return ComboEndValueProperty.GetValue(); }
        set { ComboEndValueProperty.SetValue(value); }
    }

    public Property<bool> EmptyTextVisibleProperty
    {
        get { return _privateEmptyTextVisibleProperty; }
    }

    public bool EmptyTextVisible
    {
        get { return EmptyTextVisibleProperty.GetValue(); }
        set { EmptyTextVisibleProperty.SetValue(value); }
    }

    public Property<string> EmptyTextProperty
    {
        get { return _privateEmptyTextProperty; }
    }

    public string EmptyText
    {
        get { return EmptyTextProperty.GetValue(); }
        set { EmptyTextProperty.SetValue(value); }
    }
    // end of event and properties gen

    public void DetailBtnClick()
    {
        PanelManager.OpenMiningInfoDialog();
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        var locationData = Data.WorldLocation;

        Caption = Language.InvadersReport_Dialog.SerialAttack;
        BonusCaption = Language.InvadersReport_Dialog.BonusForNextAttack;
        ComboEndCaption = Language.InvadersReport_Dialog.LeftTime;
        // The default empty text quotes the attack delay from the common dictionary. It is
        // replaced below when the location is in another kingdom.
        EmptyText = string.Format(Language.InvadersReport_Dialog.SerialAttackIncreaseStats, Helper.SecondsToStringWithout0MinSec(CoreBase.Game.Dictionary.Commons[CommonConstants.WORLD_MONSTER_ATTACK_ATTACK_DELAY_TIME].Value," "));

        if (!locationData.IsMyKingdom)
        {
            Caption = Language.InvadersReport_Dialog.CannotAttackInvaders;
            EmptyText = Language.InvadersReport_Dialog.HeroCannotAttackInvaderInAnotherKingdom;
            EmptyTextVisible = true;
            return;
        }

        // The combo applies only when every field of the hero's last monster attack matches this
        // location. Any mismatch shows the empty text and skips the countdown.
        if(locationData.Data.KingdomId == CoreBase.Game.User.CurrentCity.Hero.HeroMonsterLastAttack.KingdomId &&
                locationData.Data.Point.X == CoreBase.Game.User.CurrentCity.Hero.HeroMonsterLastAttack.X &&
                locationData.Data.Point.Y == CoreBase.Game.User.CurrentCity.Hero.HeroMonsterLastAttack.Y &&
                locationData.Data.MonsterId == CoreBase.Game.User.CurrentCity.Hero.HeroMonsterLastAttack.MonsterId &&
                locationData.Data.MonsterTimeId == CoreBase.Game.User.CurrentCity.Hero.HeroMonsterLastAttack.TimerId
            )
        {
            EmptyTextVisible = false;
        }
        else
        {
            EmptyTextVisible = true;

            return;
        }

        CheckTimeCombo();
    }

    private void CheckTimeCombo()
    {
        _heroLastAttack = CoreBase.Game.User.CurrentCity.Hero.HeroMonsterLastAttack.LastAttack;
        _timeBetweenAttack = (float)CoreBase.Game.Dictionary.Commons[CommonConstants.WORLD_MONSTER_ATTACK_ATTACK_DELAY_TIME].Value;
        _timeNow = System.Math.Round(CoreBase.Game.ServerTime);
        // Gives the seconds left in the series. For example, last attack 1000, delay 300 and
        // rounded server time 1200 give 100. Below zero the series is over.
        _timeToEndCombo = _heroLastAttack + _timeBetweenAttack - _timeNow;

        if (_timeToEndCombo < 0)
        {
            EmptyTextVisible = true;
        }
        else
        {
            var attacks = CoreBase.Game.User.CurrentCity.Hero.HeroMonsterLastAttack.AttackQuantity;
            float bonus = 0f;

            // An attack count without its own entry takes the value of the dictionary's last
            // enumerated entry.
            if (CoreBase.Game.Dictionary.AttackSeriesBonuses.ContainsKey(attacks))
            {
                bonus = CoreBase.Game.Dictionary.AttackSeriesBonuses[attacks];
            }
            else
            {
                bonus = CoreBase.Game.Dictionary.AttackSeriesBonuses.Last().Value;
            }

            // The bonus is shown as "+" followed by Helper.FormatPercent of its value.
            BonusValue = string.Format("+{0}", Helper.FormatPercent((bonus).ToString()));

            UpdateTime();
        }
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();

        UpdateTime();
    }

    private void UpdateTime()
    {
        _timeNow = System.Math.Round(CoreBase.Game.ServerTime);
        _timeToEndCombo = _heroLastAttack + _timeBetweenAttack - _timeNow;

        var color = "[FFE49C]";

        // On the first negative frame the flag is set before CheckTimeCombo, so that call runs
        // once; with time still negative it only shows the empty text. Execution then falls
        // through and writes the value once more, and every later frame returns at the else-if.
        if (_timeToEndCombo < 0 && !_timeEnd)
        {
            _timeEnd = true;

            CheckTimeCombo();
        }
        else if (_timeEnd)
        {
            return;
        }

        // If the march to this location takes longer than the time left, the value gets the
        // warning tag. For example, a 150 s march against 100 s left is flagged.
        if (GetMarchTime() > _timeToEndCombo)
        {
            color = "[8D0802]";
        }
        

        ComboEndValue = string.Format(color + "{0}[-]", Helper.SecondsToString((float)_timeToEndCombo, " "));
    }

    private int GetMarchTime()
    {
        // March time from the dialog's city to the location for a WORLD_MONSTER march, compared
        // directly with the remaining seconds.
        return
            DataHelper.CalculateMarchTime(Data.CityId, Data.WorldLocationPoint, 2.85, MarchType.WORLD_MONSTER);
    }
}
