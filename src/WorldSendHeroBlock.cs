/*
 * Drives the block of the march dialog where the player chooses whether the city's hero, or its
 * fantom when one is active, goes along. CreateControls resolves the city from Data.CityId, fills
 * the name and picture, and computes the busy and send flags in UpdateHeroFantom. Later hero state
 * changes and fantom changes rerun that computation through the subscribed handlers. Every change
 * of the send choice goes through ToggleSendHero, which raises Changed so the owning dialog learns
 * the current choice. Clean must follow CreateControls, since it detaches the handlers from the
 * hero of the city stored in _city.
 */
using EZData;
using Braredex.Vikings.Server.API;

/// <summary>
/// Abstract, so only derived blocks are created; the constructor always loads the
/// World/SendHeroBlock prefab.
/// </summary>
public abstract class WorldSendHeroBlock : DynamicControl
{
    private readonly Property<string> _privateNameProperty = new Property<string>();
    [EzProperty]
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    private readonly Property<string> _privateLevelProperty = new Property<string>();
    [EzProperty]
    public Property<string> LevelProperty { get { return _privateLevelProperty; } }
    public string Level { get { return LevelProperty.GetValue(); } set { LevelProperty.SetValue(value); } }

    private readonly Property<string> _privateLevelValueProperty = new Property<string>();
    [EzProperty]
    public Property<string> LevelValueProperty { get { return _privateLevelValueProperty; } }
    public string LevelValue { get { return LevelValueProperty.GetValue(); } set { LevelValueProperty.SetValue(value); } }

    private readonly Property<bool> _privateHeroBusyProperty = new Property<bool>();
    [EzProperty]
    public Property<bool> HeroBusyProperty { get { return _privateHeroBusyProperty; } }
    public bool HeroBusy { get { return HeroBusyProperty.GetValue(); } set { HeroBusyProperty.SetValue(value); } }

    private readonly Property<bool> _privateSendHeroProperty = new Property<bool>();
    [EzProperty]
    public Property<bool> SendHeroProperty { get { return _privateSendHeroProperty; } }
    public bool SendHero { get { return SendHeroProperty.GetValue(); } set { SendHeroProperty.SetValue(value); } }

    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    [EzProperty]
    public Property<string> DecriptionProperty { get { return _privateDescriptionProperty; } }
    public string Description { get { return DecriptionProperty.GetValue(); } set { DecriptionProperty.SetValue(value); } }

    private readonly Property<string> _privateHeroBusyTextProperty = new Property<string>();
    [EzProperty]
    public Property<string> HeroBusyTextProperty { get { return _privateHeroBusyTextProperty; } }
    public string HeroBusyText { get { return HeroBusyTextProperty.GetValue(); } set { HeroBusyTextProperty.SetValue(value); } }

    private readonly Property<bool> _privateEffectEnableProperty = new Property<bool>();
    [EzProperty]
    public Property<bool> EffectEnableProperty { get { return _privateEffectEnableProperty; } }
    public bool EffectEnable { get { return EffectEnableProperty.GetValue(); } set { EffectEnableProperty.SetValue(value); } }

    private readonly Property<UnityEngine.Texture2D> _privateHeroImageProperty = new Property<UnityEngine.Texture2D>();
    [EzProperty]
    public Property<UnityEngine.Texture2D> HeroImageProperty { get { return _privateHeroImageProperty; } }
    public UnityEngine.Texture2D HeroImage { get { return HeroImageProperty.GetValue(); } set { HeroImageProperty.SetValue(value); } }

    private readonly Property<bool> _privateHeroAndFantomPictogramVisibleProperty = new Property<bool>();
    [EzProperty]
    public Property<bool> HeroAndFantomPictogramVisibleProperty { get { return _privateHeroAndFantomPictogramVisibleProperty; } }
    public bool HeroAndFantomPictogramVisible { get { return HeroAndFantomPictogramVisibleProperty.GetValue(); } set { HeroAndFantomPictogramVisibleProperty.SetValue(value); } }

    private readonly Property<bool> _privateFantomActivatedProperty = new Property<bool>();
    [EzProperty]
    public Property<bool> FantomActivatedProperty { get { return _privateFantomActivatedProperty; } }
    public bool FantomActivated { get { return FantomActivatedProperty.GetValue(); } set { FantomActivatedProperty.SetValue(value); } }

    private readonly Property<string> _privateFantomActivatedTextProperty = new Property<string>();
    [EzProperty]
    public Property<string> FantomActivatedTextProperty { get { return _privateFantomActivatedTextProperty; } }
    public string FantomActivatedText { get { return FantomActivatedTextProperty.GetValue(); } set { FantomActivatedTextProperty.SetValue(value); } }

    private readonly Property<bool> _privateFantomBusyProperty = new Property<bool>();
    [EzProperty]
    public Property<bool> FantomBusyProperty { get { return _privateFantomBusyProperty; } }
    public bool FantomBusy { get { return FantomBusyProperty.GetValue(); } set { FantomBusyProperty.SetValue(value); } }
    
    /// <summary>
    /// Raised with the current send choice on every ToggleSendHero call and once more at the end of
    /// CreateControls; Clean drops all subscribers.
    /// </summary>
    public event ParameterHandler<bool> Changed;
    /// <summary>
    /// Set in CreateControls from Data.CityId; UpdateHeroFantom, the hero handler and Clean all
    /// read it, so CreateControls must have run first.
    /// </summary>
    protected CityData _city;

    protected WorldSendHeroBlock() : base("World/SendHeroBlock")
    {}

    public void SendClick()
    {
        // A busy hero cannot be toggled, so the click is ignored and no sound plays.
        if (HeroBusy)
            return;
        ToggleSendHero(!SendHero);
        SoundManager.Instance.PlaySoundByName("click_base", false);
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Must be set before UpdateHeroFantom below, which reads _city.Hero.
        _city = CoreBase.Game.User.GetCity(Data.CityId);

        Name = _city.Hero.Name;
        UpdateHeroFantom();
        SetImage(HeroImageProperty, DataHelper.GetHeroSkinIcon(_city.Hero));

        // Re-announces SendHero after UpdateHeroFantom has settled it, so a listener sees the
        // state as it stands at the end of setup.
        if (Changed != null)
        {
            Changed(SendHero);
        }
        // Both subscriptions are removed in Clean; otherwise the hero and the manager would keep
        // calling into a cleaned block.
        _city.Hero.HeroStateChangeEvent += HeroOnHeroStateChangeHandler;
        CoreBase.Game.HeroManager.FantomChanged += HeroManagerOnFantomChanged;
    }

    protected virtual void UpdateHeroFantom()
    {
        // A FantomId of zero means there is no fantom: only the hero's own state counts, and the
        // pictogram and fantom flag are turned off.
        if (_city.Hero.FantomId == 0)
        {
            HeroBusy = _city.Hero.State != HeroStateType.City;
            ToggleSendHero(!HeroBusy);

            HeroAndFantomPictogramVisible = false;
            FantomActivated = false;
        }
        else
        {
            HeroAndFantomPictogramVisible = true;
            FantomActivated = true;
            FantomActivatedText = Language.Attack_Dialog.FantomItemActivated;
            // With a fantom, the block is busy only when both hero and fantom are away from the
            // city. Example: hero on a march and fantom in the city give HeroBusy false and
            // FantomBusy false, so SendHero becomes true.
            HeroBusy = _city.Hero.State != HeroStateType.City && _city.Hero.FantomState != HeroStateType.City;
            FantomBusy = _city.Hero.FantomState != HeroStateType.City;
            ToggleSendHero(!HeroBusy || !FantomBusy);
            HeroBusyText = Language.Attack_Dialog.HeroOrFantomNotInTown;
        }
    }

    protected static void MakeTransformBw(UnityEngine.Component transform, bool make = true)
    {
        // The true argument includes sprites on inactive children.
        var sprites = transform.GetComponentsInChildren<UISprite>(true);
        var shaderBw = UnityEngine.Shader.Find("Unlit/BW");
        for (var index = 0; index < sprites.Length; index++)
        {
            var sprite = sprites[index];
            if (make)
            {
                // The loop stops at the first sprite that already uses the BW shader, leaving the
                // sprites after it unchanged.
                if (sprite.shader && sprite.shader.name == shaderBw.name) 
                    break;
                sprites[index].shader = shaderBw;
            }
            else
            {
                // Setting the shader to null removes the override from every sprite found.
                sprites[index].shader = null;
            }
        }
    }
    
    public override void Clean()
    {
        // Detached before base.Clean, using the same _city hero the handler was attached to in
        // CreateControls.
        _city.Hero.HeroStateChangeEvent -= HeroOnHeroStateChangeHandler;
        CoreBase.Game.HeroManager.FantomChanged -= HeroManagerOnFantomChanged;

        base.Clean();
        // Cleared after base.Clean so no subscriber is kept past the block's cleanup.
        Changed = null;
    }

    public void ToggleSendHero(bool send)
    {
        SendHero = send;
        // EffectEnable is always the opposite of SendHero.
        EffectEnable = !send;
        if (Changed != null)
        {
            Changed(send);
        }
    }

    private void HeroOnHeroStateChangeHandler(HeroStateType heroStateType)
    {
        // Sets the no-fantom result first; UpdateHeroFantom then recomputes, so while a fantom is
        // active its combined rule decides the final flags.
        HeroBusy = _city.Hero.State != HeroStateType.City;

        ToggleSendHero(!HeroBusy);

        UpdateHeroFantom();
    }

    private void HeroManagerOnFantomChanged()
    {
        UpdateHeroFantom();
    }
}
