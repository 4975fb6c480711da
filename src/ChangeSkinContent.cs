/*
 * Changing the hero's look (PanelData CityId): the looks of the hero's people for the chosen sex,
 * one at a time with its model; Apply sends the chosen look (act.hrs), spending a change-look
 * ticket when the player has one, else gold (the ticket's price; too little gold opens the
 * not-enough-gold dialog and sends nothing).
 */
using System.Collections.Generic;
using System.Linq;
using Braredex.Vikings.Server.API;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using DictionaryInfo;
using EZData;
using UnityEngine;

/// <summary>
/// Keeps the looks of the current skin's fraction; the sex button switches the list, next and
/// previous step through it, and apply sends the shown look.
/// </summary>
public class ChangeSkinContent : DynamicControl
{
    private readonly Property<Texture2D> _privateHeroModelProperty = new Property<Texture2D>();
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    private readonly Property<string> _privatePlayerHasProperty = new Property<string>();
    private readonly Property<string> _privateApplyTextProperty = new Property<string>();

    /// <summary>
    /// _sexes holds the distinct sexes among _peopleSkins and _sexIndex points into it; _skins
    /// holds the looks of the selected sex sorted by Id and _skinIndex points into that.
    /// </summary>
    private readonly List<HeroSexType> _sexes = new List<HeroSexType>();
    private List<HeroSkin> _peopleSkins = new List<HeroSkin>();
    private List<HeroSkin> _skins = new List<HeroSkin>();
    private int _sexIndex;
    private int _skinIndex;

    public ChangeSkinContent() : base("Hero/ChangeSkinContent")
    {
    }

    public Property<Texture2D> HeroModelProperty
    {
        get { return _privateHeroModelProperty; }
    }

    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    public Property<string> PlayerHasProperty
    {
        get { return _privatePlayerHasProperty; }
    }

    public string PlayerHas
    {
        get { return PlayerHasProperty.GetValue(); }
        set { PlayerHasProperty.SetValue(value); }
    }

    public Property<string> ApplyTextProperty
    {
        get { return _privateApplyTextProperty; }
    }

    public string ApplyText
    {
        get { return ApplyTextProperty.GetValue(); }
        set { ApplyTextProperty.SetValue(value); }
    }

    private HeroData Hero
    {
        get { return CoreBase.Game.User.GetCity(Data.CityId).Hero; }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Description = Language.PalaceWarrior_ChangeHeroAppearance_Screen.WithHelpOfItemChangingAppearanceYouAtAnyTimeCanChangeLookOfYourHero;
        ApplyText = Language.Common.ChangeLook;
        var ticket = DataHelper.GetUserItem(ItemType.HeroChangeSkinTicket);
        // Shows 0 when the player holds no ticket.
        PlayerHas = Language.PalaceWarrior_ChangeHeroAppearance_Screen.PlayerHas + " " + (ticket != null ? ticket.Count : 0);

        var hero = Hero;
        HeroSkin current;
        // When the hero's SkinId is missing from the dictionary, current stays null and the skins
        // of every fraction are offered.
        CoreBase.Game.Dictionary.HeroSkins.TryGetValue(hero.SkinId, out current);
        _peopleSkins = CoreBase.Game.Dictionary.HeroSkins.Values
                                      .Where(s => current == null || s.FractionId == current.FractionId).ToList();

        _sexes.Clear();
        _sexes.AddRange(_peopleSkins.Select(s => s.Sex).Distinct());
        // The hero's own sex is selected when listed; otherwise IndexOf gives -1 and Max turns it
        // into 0, the first sex.
        _sexIndex = System.Math.Max(0, _sexes.IndexOf(hero.Sex));
        SelectSex();
        // Must come after SelectSex, which rebuilds _skins; when current is null or of another
        // sex, IndexOf gives -1 and the first look is shown.
        _skinIndex = System.Math.Max(0, _skins.IndexOf(current));
        ShowSkin();
    }

    public void SexClick()
    {
        if (_sexes.Count == 0)
            return;
        // Wraps around: with two sexes the index goes 0, 1, 0; a new sex always starts at its
        // first look.
        _sexIndex = (_sexIndex + 1) % _sexes.Count;
        SelectSex();
        _skinIndex = 0;
        ShowSkin();
    }

    public void NextClick()
    {
        if (_skins.Count == 0)
            return;
        _skinIndex = (_skinIndex + 1) % _skins.Count;
        ShowSkin();
    }

    public void PreviousClick()
    {
        if (_skins.Count == 0)
            return;
        // Adding Count before the modulo keeps the index non-negative: from 0 with 4 looks it
        // becomes (0 + 4 - 1) % 4 = 3.
        _skinIndex = (_skinIndex + _skins.Count - 1) % _skins.Count;
        ShowSkin();
    }

    public void ApplyClick()
    {
        if (_skins.Count == 0)
            return;

        var skin = _skins[_skinIndex];
        var ticket = DataHelper.GetUserItem(ItemType.HeroChangeSkinTicket);
        // A held ticket pays for the change; otherwise gold pays the ticket item's RealMoney
        // price, which is 0 when the item is missing from the dictionary.
        bool forMoney = ticket == null || ticket.Count <= 0;
        if (forMoney)
        {
            Item item;
            int price = CoreBase.Game.Dictionary.Items.TryGetValue((int)ItemType.HeroChangeSkinTicket, out item) ? item.RealMoney : 0;
            if (CoreBase.Game.User.Money < price)
            {
                // The dialog gets the missing price and the look is not sent.
                PanelManager.OpenNotEnoughtMoneyDialog(this, null, price);
                return;
            }
        }

        // Sends the chosen skin, its sex and whether gold pays; the panel goes back right away,
        // without waiting for the server's answer.
        CoreBase.Server.Hero.UpdateSkin(Data.CityId, skin.Id, skin.Sex, forMoney);
        PanelManager.Back();
    }

    protected virtual void SetHeroImage(string path)
    {
        SetImage(HeroModelProperty, path);
    }

    private void SelectSex()
    {
        // With no sexes it falls back to the hero's sex; _peopleSkins is then empty too, so _skins
        // ends up empty.
        var sex = _sexes.Count > 0 ? _sexes[_sexIndex] : Hero.Sex;
        _skins = _peopleSkins.Where(s => s.Sex == sex).OrderBy(s => s.Id).ToList();
    }

    private void ShowSkin()
    {
        if (_skins.Count == 0)
            return;
        // The skin's Model is the image path passed to SetHeroImage, which subclasses may
        // override.
        SetHeroImage(_skins[_skinIndex].Model);
    }
}
