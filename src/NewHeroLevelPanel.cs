/*
 * Runs the hero level-up dialog. Init sets default texts, hides the panel and hides it again
 * whenever the game stops. Show(level) displays the rewards for level + 1 from the HeroLevels
 * dictionary, loads the hero's skin texture only when it has changed, and plays sounds timed to
 * the reward animations. OnClick steps through levels one at a time, calling Show again until the
 * hero's real level is reached, and then hides the dialog. IntroShow is a reward-free variant in
 * which clicks are ignored. Hided unloads the texture and clears its path so the next show loads
 * it again.
 */
using UnityEngine;
using EZData;
using Data;

public class NewHeroLevelPanel : Control
{
    /// <summary>
    /// Last level shown; OnClick compares it with the hero's real level to decide whether another
    /// level-up screen follows.
    /// </summary>
    protected int _level;
    /// <summary>
    /// Bundle path of the hero texture currently held. It is null after Hided, and comparing it
    /// with the current skin icon avoids reloading the same asset.
    /// </summary>
    protected string _heroPath;
    #region Binding props
    private readonly Property<string> _privateAchieveTextProperty = new Property<string>();
    public Property<string> AchieveTextProperty { get { return _privateAchieveTextProperty; } }
    public string AchieveText { get { return AchieveTextProperty.GetValue(); } set { AchieveTextProperty.SetValue(value); } }

    private readonly Property<string> _privateNewLevelTextProperty = new Property<string>();
    public Property<string> NewLevelTextProperty { get { return _privateNewLevelTextProperty; } }
    public string NewLevelText { get { return NewLevelTextProperty.GetValue(); } set { NewLevelTextProperty.SetValue(value); } }

    private readonly Property<string> _privateButtonTextProperty = new Property<string>();
    public Property<string> ButtonTextProperty { get { return _privateButtonTextProperty; } }
    public string ButtonText { get { return ButtonTextProperty.GetValue(); } set { ButtonTextProperty.SetValue(value); } }

    private readonly Property<string> _privateLevelTextProperty = new Property<string>();
    public Property<string> LevelTextProperty { get { return _privateLevelTextProperty; } }
    public string LevelText { get { return LevelTextProperty.GetValue(); } set { LevelTextProperty.SetValue(value); } }

    private readonly Property<bool> _privateOneRewardVisibleProperty = new Property<bool>();
    public Property<bool> OneRewardVisibleProperty { get { return _privateOneRewardVisibleProperty; } }
    public bool OneRewardVisible { get { return OneRewardVisibleProperty.GetValue(); } set { OneRewardVisibleProperty.SetValue(value); } }

    private readonly Property<bool> _privateTwoRewardsVisibleProperty = new Property<bool>();
    public Property<bool> TwoRewardsVisibleProperty { get { return _privateTwoRewardsVisibleProperty; } }
    public bool TwoRewardsVisible { get { return TwoRewardsVisibleProperty.GetValue(); } set { TwoRewardsVisibleProperty.SetValue(value); } }

    private readonly Property<bool> _privateRewardVisibleProperty = new Property<bool>();
    public Property<bool> RewardVisibleProperty { get { return _privateRewardVisibleProperty; } }
    public bool RewardVisible { get { return RewardVisibleProperty.GetValue(); } set { RewardVisibleProperty.SetValue(value); } }

    private readonly Property<string> _privateRewardQuantityProperty = new Property<string>();
    public Property<string> RewardQuantityProperty { get { return _privateRewardQuantityProperty; } }
    public string RewardQuantity { get { return RewardQuantityProperty.GetValue(); } set { RewardQuantityProperty.SetValue(value); } }

    private readonly Property<string> _privateRewardQuantity2Property = new Property<string>();
    public Property<string> RewardQuantity2Property { get { return _privateRewardQuantity2Property; } }
    public string RewardQuantity2 { get { return RewardQuantity2Property.GetValue(); } set { RewardQuantity2Property.SetValue(value); } }

    private readonly Property<string> _privateRewardQuantity3Property = new Property<string>();
    public Property<string> RewardQuantity3Property { get { return _privateRewardQuantity3Property; } }
    public string RewardQuantity3 { get { return RewardQuantity3Property.GetValue(); } set { RewardQuantity3Property.SetValue(value); } }

    private readonly Property<string> _privateRewardNameProperty = new Property<string>();
    public Property<string> RewardNameProperty { get { return _privateRewardNameProperty; } }
    public string RewardName { get { return RewardNameProperty.GetValue(); } set { RewardNameProperty.SetValue(value); } }

    private readonly Property<string> _privateRewardName2Property = new Property<string>();
    public Property<string> RewardName2Property { get { return _privateRewardName2Property; } }
    public string RewardName2 { get { return RewardName2Property.GetValue(); } set { RewardName2Property.SetValue(value); } }

    private readonly Property<string> _privateRewardName3Property = new Property<string>();
    public Property<string> RewardName3Property { get { return _privateRewardName3Property; } }
    public string RewardName3 { get { return RewardName3Property.GetValue(); } set { RewardName3Property.SetValue(value); } }

    private readonly Property<Texture2D> _privateRewardImageProperty = new Property<Texture2D>();
    public Property<Texture2D> RewardImageProperty { get { return _privateRewardImageProperty; } }
    public Texture2D RewardImage { get { return RewardImageProperty.GetValue(); } set { RewardImageProperty.SetValue(value); } }

    private readonly Property<Texture2D> _privateHeroImageProperty = new Property<Texture2D>();
    public Property<Texture2D> HeroImageProperty { get { return _privateHeroImageProperty; } }
    public Texture2D HeroImage { get { return HeroImageProperty.GetValue(); } set { HeroImageProperty.SetValue(value); } }

    private readonly Property<bool> _privateWideVisibleProperty = new Property<bool>();
    public Property<bool> WideVisibleProperty { get { return _privateWideVisibleProperty; } }
    public bool WideVisible { get { return WideVisibleProperty.GetValue(); } set { WideVisibleProperty.SetValue(value); } }

    private readonly Property<bool> _privateHighVisibleProperty = new Property<bool>();
    public Property<bool> HighVisibleProperty { get { return _privateHighVisibleProperty; } }
    public bool HighVisible { get { return HighVisibleProperty.GetValue(); } set { HighVisibleProperty.SetValue(value); } }

    private readonly Property<bool> _privateIsIntroProperty = new Property<bool>();
    public Property<bool> IsIntroProperty { get { return _privateIsIntroProperty; } }
    public bool IsIntro { get { return IsIntroProperty.GetValue(); } set { IsIntroProperty.SetValue(value); } }

    private readonly Property<GameObject> _privateWideButtonProperty = new Property<GameObject>();
    public Property<GameObject> WideButtonProperty { get { return _privateWideButtonProperty; } }
    public GameObject WideButton { get { return WideButtonProperty.GetValue(); } set { WideButtonProperty.SetValue(value); } }

    private readonly Property<GameObject> _privateHighButtonProperty = new Property<GameObject>();
    public Property<GameObject> HighButtonProperty { get { return _privateHighButtonProperty; } }
    public GameObject HighButton { get { return HighButtonProperty.GetValue(); } set { HighButtonProperty.SetValue(value); } }

    private readonly Property<string> _privateRewardsTitleTextProperty = new Property<string>();
    public Property<string> RewardsTitleTextProperty { get { return _privateRewardsTitleTextProperty; } }
    public string RewardsTitleText { get { return RewardsTitleTextProperty.GetValue(); } set { RewardsTitleTextProperty.SetValue(value); } }
    #endregion

    public NewHeroLevelPanel()
    {
    }

    /// <summary>
    /// Sets starting texts and layout flags and keeps the panel hidden until Show or IntroShow is
    /// called.
    /// </summary>
    public override void Init()
    {
        AchieveText = Language.GettingLevel_Dialog.YourHeroGot;
        NewLevelText = Language.GettingLevel_Dialog.LevelN;

        IsIntro = false;
        HighVisible = false;
        WideVisible = true;

        Visible = false;

        // The handler only hides the panel, so a stopped game never leaves the dialog on screen.
        CoreBase.Game.GameStopped += GameStoppedHandler;
    }

    /// <summary>
    /// Shows the dialog for the opening cinematic with a victory caption and every reward row
    /// hidden. IsIntro = true makes OnClick do nothing, so this screen cannot start the level loop.
    /// </summary>
    public void IntroShow(System.Action callback)
    {
        IsIntro = true;

        AchieveText = string.Empty;
        NewLevelText = Language.OpeningCinematic.Victory;

        OneRewardVisible = false;
        TwoRewardsVisible = false;
        RewardVisible = false;
        RewardsTitleText = string.Empty;

        int width = Screen.width;
        int height = Screen.height;
        float ratio = (float)width / height;

        HighVisible = false;
        WideVisible = true;
        ButtonText = Language.Common.Take;

        HeroData heroData = CoreBase.Game.User.CurrentCity.Hero;

        string skinIcon = DataHelper.GetHeroSkinIcon(heroData);

        // The old texture is unloaded before the path is replaced, so only the current skin's
        // texture stays loaded. When the skin is unchanged, the loaded HeroImage is kept.
        if (_heroPath != skinIcon)
        {
            Bundles.Textures.UnloadAsset(_heroPath, UnloadType.NormalSkipUnload);
            _heroPath = skinIcon;
            // Loading is asynchronous, so HeroImage can be set after the panel has already become
            // visible.
            Bundles.Textures.Load<Texture2D>(new LoadWaiter<Texture2D>
            {
                Preload = false,
                sender = this,
                Callback = texture =>
                {
                    HeroImage = texture;
                }
            }, _heroPath);
        }

        SoundManager.Instance.PlaySoundByName("level_up");
        Visible = true;
    }

    /// <summary>
    /// Shows the level after the one passed in, so OnClick can pass the last shown level to get the
    /// next one.
    /// </summary>
    public virtual void Show(int level)
    {
        IsIntro = false;

        int width = Screen.width;
        int height = Screen.height;
        float ratio = (float)width / height;
        CoreBase.Log("Screen=" + ratio);
        HighVisible = false;
        WideVisible = true;

        OneRewardVisible = true;
        TwoRewardsVisible = true;
        // Example: with the hero at level 7 and _level 5, OnClick calls Show(5), which sets _level
        // to 6 and reads HeroLevels[6].
        _level = level = level + 1; // -1 потому что в любом случае присоединяем 1
        AchieveText = Language.GettingLevel_Dialog.YourHeroGot;
        ButtonText = Language.Common.Take;
        LevelText = _level.ToString();
        NewLevelText = string.Format(Veltelix.NewHeroLevelPanelConst.NewLevelText, _level);

        RewardVisible = true;
        // Uses bracket colour tags: two point values in different colours joined by a differently
        // coloured slash. With Points 3 and PointsMonstr 1 the result is
        // "[27A1B3]3[-][FFF8BA]/[-][429400]1[-]" with separators applied by the helper.
        RewardQuantity = "[27A1B3]" + Helper.FormatAwardValueWithSeparator(CoreBase.Game.Dictionary.HeroLevels[_level].Points) + "[-][FFF8BA]/[-][429400]" + Helper.FormatAwardValueWithSeparator(CoreBase.Game.Dictionary.HeroLevels[_level].PointsMonstr) + "[-]";
        RewardQuantity2 = Helper.FormatAwardValueWithSeparator(CoreBase.Game.Dictionary.HeroLevels[_level].Money);
        RewardQuantity3 = Helper.FormatAwardValueWithSeparator(CoreBase.Game.Dictionary.HeroLevels[_level].Power);
        RewardName = Language.GettingLevel_Dialog.PointsOfSkills;
        RewardName2 = Language.Common.Gold;
        RewardName3 = Language.Common.Power;

        RewardsTitleText = Language.GettingLevel_Dialog.Reward.ToUpper();

        HeroData heroData = CoreBase.Game.User.CurrentCity.Hero;

        string skinIcon = DataHelper.GetHeroSkinIcon(heroData);

        if (_heroPath != skinIcon)
        {
            Bundles.Textures.UnloadAsset(_heroPath, UnloadType.NormalSkipUnload);
            _heroPath = skinIcon;
            Bundles.Textures.Load<Texture2D>(new LoadWaiter<Texture2D>
            {
                Preload = false,
                sender = this,
                Callback = texture =>
                {
                    HeroImage = texture;
                }
            }, _heroPath);
        }

        SoundManager.Instance.PlaySoundByName("level_up");
        Visible = true;

        // Runs after Visible is set. GameObject.Find only returns active objects, so if the reward
        // objects are not active these lookups find nothing and return without effect.
        SetupParticlesSpeed();

        // The first trophy sound plays 40 frames after the panel appears.
        Helper.WaitFrame(40, () =>
        {
            SoundManager.Instance.PlaySoundByName("trophy");
        });

        // Each reward tween plays another trophy sound when its fade finishes.
        PlaySoundAfterEnd("content/Rewards/Rewards/Reward_L");
        PlaySoundAfterEnd("content/Rewards/Rewards/Reward");
    }

    /// <summary>
    /// Returns quietly when the object is missing, and expects the found object to carry a
    /// TweenAlpha. The onFinished list is replaced rather than appended to, so calling Show again
    /// still leaves exactly one PlaySound handler on each tween.
    /// </summary>
    protected void PlaySoundAfterEnd(string value)
    {
        GameObject go = GameObject.Find(value);
        if (go == null)
            return;
        TweenAlpha ta = go.GetComponent<TweenAlpha>();
        ta.onFinished = new System.Collections.Generic.List<EventDelegate> { new EventDelegate(PlaySound) };
    }

    private void PlaySound()
    {
        SoundManager.Instance.PlaySoundByName("trophy");
    }

    /// <summary>
    /// Clears the reward flags and releases the hero texture. Setting _heroPath to null makes the
    /// next Show or IntroShow load the texture again even if the skin is the same.
    /// </summary>
    protected override void Hided()
    {
        base.Hided();

        TwoRewardsVisible = false;
        OneRewardVisible = false;

        Bundles.Textures.UnloadAsset(_heroPath, UnloadType.NormalSkipUnload);
        _heroPath = null;
    }

    /// <summary>
    /// Each click either shows the next level while the hero's level is above _level, or hides the
    /// dialog once they match.
    /// </summary>
    public void OnClick()
    {
        if (IsIntro) return;

        SoundManager.Instance.PlaySoundByName("pick_up_award");
        if (CoreBase.Game.User.CurrentCity.Hero.Level > _level)
            Show(_level);
        else
        {
            // Hides through the shared instance held at Ngui.gui.NewHeroLevel, resetting both
            // layout flags along with visibility.
            Ngui.gui.NewHeroLevel.Visible = false;
            Ngui.gui.NewHeroLevel.HighVisible = false;
            Ngui.gui.NewHeroLevel.WideVisible = false;
        }
    }

    /// <summary>
    /// Doubles the playback speed of every particle system under the rewards object, inactive
    /// children included because of the true argument.
    /// </summary>
    protected void SetupParticlesSpeed()
    {
        GameObject go = GameObject.Find("content/Rewards");
        if (go == null)
            return;
        ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>(true);

        foreach (ParticleSystem p in particles)
        {
            p.playbackSpeed = 2f;
        }
    }

    private void GameStoppedHandler()
    {
        Visible = false;
    }
}
