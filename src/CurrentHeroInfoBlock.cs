/*
 * Shows the current city hero's name caption, skin icon, level, and free primary and monster skill
 * points. CreateControls sets the fixed captions, fills the data once and subscribes to
 * HeroManager's level and hero change events. Both events call UpdateData again. Clean removes the
 * same two subscriptions. UpdateData reloads the icon texture only when the skin path changes. It
 * also dims each points block when it has nothing to spend.
 */
using Data;
using UnityEngine;
using EZData;

public class CurrentHeroInfoBlock : DynamicControl
{
    #region constants

    /// <summary>
    /// Path of the icon texture currently loaded. It is compared on each refresh, so the texture is
    /// unloaded and reloaded only when the hero's skin icon changes.
    /// </summary>
    private string _prevIconPath;

    #endregion

    #region properties

    private readonly Property<string> _privateHeroNameProperty = new Property<string>();
    private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();
    private readonly Property<int> _privateHeroLevelProperty = new Property<int>();
    private readonly Property<int> _privatePrimaryPointsCountProperty = new Property<int>();
    private readonly Property<string> _privatePrimaryPointsDescriptionProperty = new Property<string>();
    private readonly Property<int> _privateMonsterPointsCountProperty = new Property<int>();
    private readonly Property<string> _privateMonsterPointsDescriptionProperty = new Property<string>();

    public Property<string> HeroNameProperty
    {
        get { return _privateHeroNameProperty; }
    }

    public string HeroName
    {
        get { return HeroNameProperty.GetValue(); }
        set { HeroNameProperty.SetValue(value); }
    }

    public Property<Texture2D> IconProperty
    {
        get { return _privateIconProperty; }
    }

    public Texture2D Icon
    {
        get { return IconProperty.GetValue(); }
        set { IconProperty.SetValue(value); }
    }

    public Property<int> HeroLevelProperty
    {
        get { return _privateHeroLevelProperty; }
    }

    public int HeroLevel
    {
        get { return HeroLevelProperty.GetValue(); }
        set { HeroLevelProperty.SetValue(value); }
    }

    public Property<int> PrimaryPointsCountProperty
    {
        get { return _privatePrimaryPointsCountProperty; }
    }

    public int PrimaryPointsCount
    {
        get { return PrimaryPointsCountProperty.GetValue(); }
        set { PrimaryPointsCountProperty.SetValue(value); }
    }

    public Property<string> PrimaryPointsDescriptionProperty
    {
        get { return _privatePrimaryPointsDescriptionProperty; }
    }

    public string PrimaryPointsDescription
    {
        get { return PrimaryPointsDescriptionProperty.GetValue(); }
        set { PrimaryPointsDescriptionProperty.SetValue(value); }
    }

    public Property<int> MonsterPointsCountProperty
    {
        get { return _privateMonsterPointsCountProperty; }
    }

    public int MonsterPointsCount
    {
        get { return MonsterPointsCountProperty.GetValue(); }
        set { MonsterPointsCountProperty.SetValue(value); }
    }

    public Property<string> MonsterPointsDescriptionProperty
    {
        get { return _privateMonsterPointsDescriptionProperty; }
    }

    public string MonsterPointsDescription
    {
        get { return MonsterPointsDescriptionProperty.GetValue(); }
        set { MonsterPointsDescriptionProperty.SetValue(value); }
    }
    #endregion

    #region ctor

    public CurrentHeroInfoBlock() : base("Hero/HeroSets/CurrentHeroInfoBlock") { }

    #endregion

    #region controls

    public override void Clean()
    {
        // Unsubscribes both handlers added in CreateControls, so a cleaned block stops refreshing
        // from hero events.
        base.Clean();
        CoreBase.Game.HeroManager.HeroLevelChanged -= HeroUpdateHandler;
        CoreBase.Game.HeroManager.HeroChanged -= HeroUpdateHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        HeroName = Language.SetHero.CurrentSetHero;
        PrimaryPointsDescription = Language.SetHero.BasicSkills;
        MonsterPointsDescription = Language.PalaceWarrior_HeroSkills_Screen.TabInvadersSkills;
        // Fills the values before subscribing, so the block shows current data even if no change
        // event ever fires.
        UpdateData();
        CoreBase.Game.HeroManager.HeroLevelChanged += HeroUpdateHandler;
        CoreBase.Game.HeroManager.HeroChanged += HeroUpdateHandler;
    }
    #endregion

    #region private methods

    private void UpdateData()
    {
        HeroData heroData = CoreBase.Game.User.CurrentCity.Hero;
        // If the current city has no hero, the refresh does nothing and earlier values stay
        // displayed.
        if (heroData == null)
            return;

        string skinIcon = DataHelper.GetHeroSkinIcon(heroData);
        if (_prevIconPath != skinIcon)
        {
            // The previous texture is released before the new path is stored and loaded, so a
            // changed skin does not keep the old asset held.
            Bundles.Textures.UnloadAsset(_prevIconPath, UnloadType.NormalSkipUnload);
            _prevIconPath = skinIcon;
            // The load finishes later, and Icon is set only when the callback delivers the
            // texture. Until then the old Icon value stays bound.
            Bundles.Textures.Load(new LoadWaiter<Texture2D> { Preload = false, sender = this, Callback = x => { Icon = x; } }, _prevIconPath, false, 1);
        }

        HeroLevel = heroData.Level;
        PrimaryPointsCount = heroData.FreePoints;
        MonsterPointsCount = heroData.FreePointsMonster;
        // The child widgets are looked up by path on every refresh. If either path or its UIWidget
        // is missing, that block is skipped silently.
        Transform t = Instance.transform.Find("PointsBlock/PrimaryPoints");
        if (t)
        {
            UIWidget w = t.GetComponent<UIWidget>();
            if (w)
                w.alpha = heroData.FreePoints == 0 ? 0.5f : 1f;
        }
        t = Instance.transform.Find("PointsBlock/MonsterPoints");
        if (t)
        {
            UIWidget w = t.GetComponent<UIWidget>();
            if (w)
                w.alpha = heroData.FreePointsMonster == 0 ? 0.5f : 1f;
        }
    }

    #endregion

    #region events handlers

    /// <summary>
    /// The int argument from the event is ignored, and every change triggers a full refresh.
    /// </summary>
    private void HeroUpdateHandler(int v)
    {
        UpdateData();
    }

    #endregion
}
