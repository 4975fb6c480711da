/*
 * Fills the monster section of a monster-fight report: name in the current language, level, icon,
 * a health label and two health bars. It also fills the coordinate text for the monster and a "not
 * enough skill" message when the fight did no damage. CreateControls subscribes to kingdom
 * location updates and Clean unsubscribes again. MonsterInfoBtnClick requests the location data,
 * and the reply opens the world location dialog for the monster or an alert if it is gone. The
 * _isInfoClicked flag blocks repeat requests until that round trip finishes.
 */
using System;
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class ReportMonsterInfoBlock : ReportMailBattlePartyBlock
{
    /// <summary>
    /// Measured height of the Message widget, read only while PreferableSize builds the zero-damage
    /// layout.
    /// </summary>
    int _messageHeight;
    /// <summary>
    /// True while a location request is in flight or its dialog is opening. It is cleared on the
    /// alert path, once the world location dialog is active, or when CreateControls runs again.
    /// </summary>
    bool _isInfoClicked = false;
    
    readonly Property<String> _privateMonsterNameProperty = new Property<String>();
    public Property<String> MonsterNameProperty
    {
        get { return _privateMonsterNameProperty; }
    }

    public String MonsterName
    {
        get { return MonsterNameProperty.GetValue(); }
        set { MonsterNameProperty.SetValue(value); }
    }

    readonly Property<Int32> _privateMonsterLevelProperty = new Property<Int32>();
    public Property<Int32> MonsterLevelProperty
    {
        get { return _privateMonsterLevelProperty; }
    }

    public Int32 MonsterLevel
    {
        get { return MonsterLevelProperty.GetValue(); }
        set { MonsterLevelProperty.SetValue(value); }
    }

    readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();
    public Property<Texture2D> IconProperty
    {
        get { return _privateIconProperty; }
    }

    public Texture2D Icon
    {
        get { return IconProperty.GetValue(); }
        set { IconProperty.SetValue(value); }
    }
    
    readonly Property<String> _privateLifeLabelProperty = new Property<String>();
    public Property<String> LifeLabelProperty
    {
        get { return _privateLifeLabelProperty; }
    }

    public String LifeLabel
    {
        get { return LifeLabelProperty.GetValue(); }
        set { LifeLabelProperty.SetValue(value); }
    }

    readonly Property<String> _privateLifeValueProperty = new Property<String>();
    public Property<String> LifeValueProperty
    {
        get { return _privateLifeValueProperty; }
    }

    public String LifeValue
    {
        get { return LifeValueProperty.GetValue(); }
        set { LifeValueProperty.SetValue(value); }
    }

    readonly Property<float> _privateScrollValueFirstProperty = new Property<float>();
    public Property<float> ScrollValueFirstProperty
    {
        get { return _privateScrollValueFirstProperty; }
    }
    
    public float ScrollValueFirst
    {
        get { return ScrollValueFirstProperty.GetValue(); }
        set { ScrollValueFirstProperty.SetValue(value); }
    }

    readonly Property<float> _privateScrollValueSecondProperty = new Property<float>();
    public Property<float> ScrollValueSecondProperty
    {
        get { return _privateScrollValueSecondProperty; }
    }
    
    public float ScrollValueSecond
    {
        get { return ScrollValueSecondProperty.GetValue(); }
        set { ScrollValueSecondProperty.SetValue(value); }
    }
    
    readonly Property<Boolean> _privateShowMessageProperty = new Property<Boolean>();
    public Property<Boolean> ShowMessageProperty
    {
        get { return _privateShowMessageProperty; }
    }

    public Boolean ShowMessage
    {
        get { return ShowMessageProperty.GetValue(); }
        set { ShowMessageProperty.SetValue(value); }
    }


    readonly Property<String> _privateGotoMonsterTextProperty = new Property<String>();
    public Property<String> GotoMonsterTextProperty
    {
        get { return _privateGotoMonsterTextProperty; }
    }

    public String GotoMonsterText
    {
        get { return GotoMonsterTextProperty.GetValue(); }
        set { GotoMonsterTextProperty.SetValue(value); }
    }

    readonly Property<String> _privateInfoBtnTextProperty = new Property<String>();
    public Property<String> InfoBtnTextProperty
    {
        get { return _privateInfoBtnTextProperty; }
    }

    public String InfoBtnText
    {
        get { return InfoBtnTextProperty.GetValue(); }
        set { InfoBtnTextProperty.SetValue(value); }
    }

    readonly Property<Vector2> _privateInfoBlockPositionProperty = new Property<Vector2>();
    public Property<Vector2> InfoBlockPositionProperty
    {
        get { return _privateInfoBlockPositionProperty; }
    }

    public Vector2 InfoBlockPosition
    {
        get { return InfoBlockPositionProperty.GetValue(); }
        set { InfoBlockPositionProperty.SetValue(value); }
    }
    
    public ReportMonsterInfoBlock(bool attacker, string prefabName = "ReportMonsterInfoBlock")
        : base(attacker, prefabName)
    {
    }
    
    /// <summary>
    /// Passes the monster's dictionary data and health to MonsterDetailsPanel through a PanelData
    /// keyed by string.
    /// </summary>
    public void DetailBtnClick()
    {
        PanelData data = new PanelData();
        data.Set("names", Monster.DictionaryInfo.Names);
        data.Set("descriptions", Monster.DictionaryInfo.Descriptions);
        data.Set("level", Monster.DictionaryInfo.Level);
        data.Set("iconUrl", Monster.DictionaryInfo.PreviewUrl);
        data.Set("MonsterHealth", Monster.MonsterHealth);
        data.Set("MaxHealth", Monster.DictionaryInfo.MaxHealth);

        PanelManager.Instance.OpenPanel(typeof(MonsterDetailsPanel), data, -1f);
    }

    public void GotoMonsterClick()
    {
    }

    public void MonsterInfoBtnClick()
    {
        // Ignores clicks while an earlier request has not yet finished.
        if(_isInfoClicked)
            return;

        // Locks the waiting overlay visible until MonsterLocationDataRecieved unlocks it.
        Ngui.gui.Waiting.IsVisibleLocked = true;
        Ngui.gui.Waiting.Visible = true;
        // The reply does not come back here; it arrives through KingdomLocationsUpdateEvent, which
        // CreateControls subscribed to MonsterLocationDataRecieved.
        CoreBase.Game.KingdomManager.GetMonsterLocationData(Mail.User.Location.Point.X, Mail.User.Location.Point.Y);
        _isInfoClicked = true;

    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Must be paired with the removal in Clean, or the handler keeps running for this block
        // after it is cleaned.
        CoreBase.Server.Kingdom.KingdomLocationsUpdateEvent += MonsterLocationDataRecieved;
        
        ActionText = Language.ReportsMoreDetailed_Dialogs.Defended;
        // Falls back to an empty name when the dictionary has no entry for the current language.
        MonsterName = Monster.DictionaryInfo.Names.ContainsKey(LanguageInitializer.currentLang)
            ? Monster.DictionaryInfo.Names[LanguageInitializer.currentLang]
            : string.Empty;

        MonsterLevel = Monster.DictionaryInfo.Level;

        SetImage(IconProperty, Monster.DictionaryInfo.PreviewUrl, false);
        
        _isInfoClicked = false;

        // Health left after the fight, floored at 0. healthBefore holds the health before the fight,
        // so the second bar shows the pre-fight level.
        double health = Monster.MonsterHealth - Monster.Damage;
        double healthBefore = Monster.MonsterHealth;

        if (health < 0) health = 0;

        // Damage is capped by the pre-fight health, taken as a share of MaxHealth and rounded up,
        // then capped at 100. Example: MaxHealth 1000, health 800 and damage 5 gives 0.5, which
        // rounds up to 1. Damage 0 gives 0.
        double damageProcent = Monster.Damage > Monster.MonsterHealth ? Math.Ceiling(Monster.MonsterHealth / Monster.DictionaryInfo.MaxHealth * 100) : Math.Ceiling(Monster.Damage / Monster.DictionaryInfo.MaxHealth * 100);
        if (damageProcent > 100) damageProcent = 100;

        // Zero damage shows the "not enough skills" message and moves the info block to y 40
        // instead of 60; PreferableSize uses the same test to make room for the message.
        if (damageProcent == 0)
        {
            ShowMessage = true;
            Message = Language.InvadersReport_Dialog.HeroNotEnoughSkillsToHitInvaders;
            InfoBlockPosition = new Vector2(0, 40);
        }
        else
        {
            InfoBlockPosition = new Vector2(0, 60);
        }
 
        LifeLabel = Language.InvadersReport_Dialog.Life;
        // The minus sign is added only when some damage was dealt.
        string prefix = damageProcent > 0 ? "-" : string.Empty;
        // Example: MaxHealth 1000, health before 800 and damage 300 gives {0} = 50 and {1} = 30.
        // When health reaches 0, {0} is forced to 0.
        LifeValue = health > 0
            ? string.Format(GetHpFormat(prefix), Math.Round(health/ Monster.DictionaryInfo.MaxHealth * 100, 2),
                Math.Round(Monster.Damage/ Monster.DictionaryInfo.MaxHealth * 100, 2))
            : string.Format(GetHpFormat(prefix), 0, Math.Round(Monster.Damage/ Monster.DictionaryInfo.MaxHealth * 100, 2));

        // With the same example, the first bar is 0.5 (health left) and the second is 0.8 (health
        // before the fight).
        ScrollValueFirst = (float)(health / Monster.DictionaryInfo.MaxHealth);
        ScrollValueSecond = (float) (healthBefore / Monster.DictionaryInfo.MaxHealth);
        
        InfoBtnText = Language.Common.Info;
        
        // Victory mails point at the user's location. Fail mails use it only when it is a monster
        // lair, and otherwise use the defender's location. Other mail types leave the text unset.
        if (Mail.Type == MailType.MonsterVictory)
            GotoMonsterText = Helper.CoordToUIString(Mail.User.Location.Point, true);
        else if (Mail.Type == MailType.MonsterFail)
            GotoMonsterText = Mail.User != null && Mail.User.Location.IsMonsterLair ?
                Helper.CoordToUIString(Mail.User.Location.Point, true) :
                Helper.CoordToUIString(Mail.MonsterFail.Defender.User.Location.Point, true);
    }

    /// <summary>
    /// Virtual format with two placeholders: {0} for health left, shown in orange, and {1} for the
    /// signed damage share, shown in red.
    /// </summary>
    protected virtual string GetHpFormat(string prefix)
    {
        return "[FFBD30]" + Helper.FormatPercent("{0}") + "[-][FE0025] (" + prefix + Helper.FormatPercent("{1}") + ")[-]";
    }

    /// <summary>
    /// Handles a kingdom locations update only while an info request is pending. It releases the
    /// waiting overlay, then looks for a Monster location at the mail user's X and Y.
    /// </summary>
    void MonsterLocationDataRecieved(KingdomsLocationData data)
    {
        if (!_isInfoClicked)
            return;

        Ngui.gui.Waiting.IsVisibleLocked = false;
        Ngui.gui.Waiting.Visible = false;

        for (var i = 0; i < data.Locations.Count; i++)
        {
            var location = data.Locations[i];
            if (location.Type != LocationType.Monster)
                continue;

            // The match compares only X and Y; the kingdom (Z) is checked only on the alert path
            // below.
            if(Mail.User.Location.Point.X == location.Point.X && Mail.User.Location.Point.Y == location.Point.Y)
            {
                PanelManager.ShowWorldLocationDialog(new WorldLocationData(location.Point, location, 0f), location.Point);
                // The flag stays set until PanelOpenedHandler sees the dialog open, so the button
                // stays blocked while the dialog loads.
                PanelManager.Instance.PanelOpened += PanelOpenedHandler;
                return;

            }
        }
            
        // When no monster is found, the alert says the invader was already killed if the point's Z
        // equals the current city's kingdom, and otherwise says the invader is in another kingdom.
        PanelManager.OpenAlertDialog(Language.Message.Attention, CoreBase.Game.User.CurrentCity.KingdomId == Mail.User.Location.Point.Z ? Language.Message.InvaderHasAlreadyBeenKilled : Language.Message.InvaderInAnotherKingdomActionImpossible, PanelManager.Back, Language.Common.Close);
        _isInfoClicked = false;

        
    }

    /// <summary>
    /// Unsubscribes first so it runs for one panel-open only. If the active panel is not a
    /// WorldLocationDialog, the flag stays set.
    /// </summary>
    void PanelOpenedHandler(DynamicControl panel)
    {
        PanelManager.Instance.PanelOpened -= PanelOpenedHandler;
        if(PanelManager.Instance.ActivePanel is WorldLocationDialog)
            _isInfoClicked = false;
    }

    public void OnPressStart()
    {
        ClickEffectEnable = true;
    }

    public void OnPressEnd()
    {
        ClickEffectEnable = false;
    }

    /// <summary>
    /// Without an attacking hero the base size applies. Otherwise the damage share is recomputed
    /// the same way as in CreateControls to pick the layout.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            if (Monster.Attacker.Hero == null)
                return base.PreferableSize;
                
            var procent = Monster.Damage > Monster.MonsterHealth ? Math.Ceiling(Monster.MonsterHealth / Monster.DictionaryInfo.MaxHealth * 100) : Math.Ceiling(Monster.Damage  / Monster.DictionaryInfo.MaxHealth * 100);
            if (procent > 100) procent = 100;
            
            // Zero damage: measures the rendered Message widget and passes its height plus 120 as
            // "messageHeight" to the size controller before taking the base size.
            if (procent == 0)
            {
                Transform messageTransform = Instance.transform.Find("Message");
                Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(messageTransform);
                _messageHeight = (int)bound.size.y;
                
                _preferableSizeController.SetParameter("messageHeight", _messageHeight + 120);
                return base.PreferableSize;
            }
            
            // When the hero received XP the block is 632 high instead of 612; the width is 368 in
            // both cases.
            if (Monster.Attacker.Hero.ReceiveXp > 0)
            {
                return new Point(368, 632, 0);
            }

            return new Point(368, 612, 0);
        }
    }

    /// <summary>
    /// Removes the handler added in CreateControls before the base cleanup.
    /// </summary>
    public override void Clean()
    {
        CoreBase.Server.Kingdom.KingdomLocationsUpdateEvent -= MonsterLocationDataRecieved;
        base.Clean();
    }
}
