/*
 * Fills the dialog shown when the hero gains set slots: congratulation texts, the current slot
 * count, and either the points still needed for the next slot or a maximum-reached message, plus
 * the hero's icon. A crown sound is deferred through Helper.WaitFrame. The icon texture arrives
 * asynchronously, so HeroImage stays empty until the load callback runs. IsAnimation, fixed in the
 * constructor, decides which of two close buttons CloseButtonGameObject returns.
 */
using Data;
using EZData;
using static Language;
using Helper = Client.Utils.Helper;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroSetNewSlotsOpenedDialogContent : DynamicControl
{
	public HeroSetNewSlotsOpenedDialogContent(bool isAnimation) : base("Hero/HeroSets/HeroSetNewSlotsOpenedDialogContent")
	{
		IsAnimation = isAnimation;
	}

	#region Properties

	private readonly Property<string> _privateYouReachedTextProperty = new Property<string>();
	public Property<string> YouReachedTextProperty
	{
		get { return _privateYouReachedTextProperty; }
	}
	public string YouReachedText
	{
		get { return YouReachedTextProperty.GetValue(); }
		set { YouReachedTextProperty.SetValue(value); }
	}
	private readonly Property<string> _privateCongratulationsTextProperty = new Property<string>();
	public Property<string> CongratulationsTextProperty
	{
		get { return _privateCongratulationsTextProperty; }
	}
	public string CongratulationsText
	{
		get { return CongratulationsTextProperty.GetValue(); }
		set { CongratulationsTextProperty.SetValue(value); }
	}
	private readonly Property<string> _privateSlotsTextProperty = new Property<string>();
	public Property<string> SlotsTextProperty
	{
		get { return _privateSlotsTextProperty; }
	}
	public string SlotsText
	{
		get { return SlotsTextProperty.GetValue(); }
		set { SlotsTextProperty.SetValue(value); }
	}
	private readonly Property<string> _privateDescriptionTextProperty = new Property<string>();
	public Property<string> DescriptionTextProperty
	{
		get { return _privateDescriptionTextProperty; }
	}
	public string DescriptionText
	{
		get { return DescriptionTextProperty.GetValue(); }
		set { DescriptionTextProperty.SetValue(value); }
	}
	private readonly Property<GameObject> _privateAnimatedCloseButtonGameObjectProperty = new Property<GameObject>();
	public Property<GameObject> AnimatedCloseButtonGameObjectProperty
	{
		get { return _privateAnimatedCloseButtonGameObjectProperty; }
	}
	public GameObject AnimatedCloseButtonGameObject
	{
		get { return AnimatedCloseButtonGameObjectProperty.GetValue(); }
		set { AnimatedCloseButtonGameObjectProperty.SetValue(value); }
	}
	private readonly Property<GameObject> _privateStaticCloseButtonGameObjectProperty = new Property<GameObject>();
	public Property<GameObject> StaticCloseButtonGameObjectProperty
	{
		get { return _privateStaticCloseButtonGameObjectProperty; }
	}
	public GameObject StaticCloseButtonGameObject
	{
		get { return StaticCloseButtonGameObjectProperty.GetValue(); }
		set { StaticCloseButtonGameObjectProperty.SetValue(value); }
	}
	private readonly Property<int> _privateLevelNumberProperty = new Property<int>();
	public Property<int> LevelNumberProperty
	{
		get { return _privateLevelNumberProperty; }
	}
	public int LevelNumber
	{
		get { return LevelNumberProperty.GetValue(); }
		set { LevelNumberProperty.SetValue(value); }
	}
	private readonly Property<Texture2D> _privateHeroImageProperty = new Property<Texture2D>();
	public Property<Texture2D> HeroImageProperty
	{
		get { return _privateHeroImageProperty; }
	}
	public Texture2D HeroImage
	{
		get { return HeroImageProperty.GetValue(); }
		set { HeroImageProperty.SetValue(value); }
	}
	private readonly Property<bool> _privateIsAnimationProperty = new Property<bool>();
	public Property<bool> IsAnimationProperty
	{
		get { return _privateIsAnimationProperty; }
	}
	public bool IsAnimation
	{
		get { return IsAnimationProperty.GetValue(); }
		set { IsAnimationProperty.SetValue(value); }
	}
	#endregion
	/// <summary>
	/// Plays the click sound and steps back out of the dialog.
	/// </summary>
	public void OnCloseClick()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
		PanelManager.Back();
	}

	public void GoToClick()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
		PanelManager.OpenHeroPanel(2);
	}
	/// <summary>
	/// Returns the animated close button when IsAnimation is set, otherwise the static one.
	/// </summary>
	public GameObject CloseButtonGameObject
	{
		get
		{
			if (IsAnimation)
			{
				return AnimatedCloseButtonGameObject;
			}
			return StaticCloseButtonGameObject;
		}
	}
	protected override void CreateControls()
	{
		base.CreateControls();

		var hero = CoreBase.Game.User.CurrentCity.Hero;
		var sets = CoreBase.Game.Dictionary.HeroSets;

		// The slot count shown is the number of sets the hero owns now.
		var sl = hero.Sets.Count;
		CongratulationsText = Language.SetHero.CongratulationsEarl;
		YouReachedText = Language.SetHero.CongratulationsEarl_Available;

		SlotsText = string.Format(Language.SetHero.CongratulationsEarl_SlotsSet, sl);
		// When the dictionary lists more sets than the hero owns, the gap to the entry at sl + 1
		// is shown, clamped at zero. Example: sl = 2, that entry requires 5000 and the hero has
		// 3200 set points, so 1800 is formatted with separators.
		if (sl < sets.Count)
		{
			var remainingPoints = sets[sl + 1].RequeredPoints - hero.SetsPoints;
			if (remainingPoints < 0f)
			{
				remainingPoints = 0f;
			}
			DescriptionText = string.Format(Language.SetHero.CongratulationsEarl_Text, Helper.FormatNumberWithSeparator(remainingPoints));
		}
		else
		{
			DescriptionText = Language.SetHero.ReachedMaximumNumberOfSlotsForSetHero;
		}

		// The sound is deferred through Helper.WaitFrame rather than played while the controls are
		// being built.
		Helper.WaitFrame(50, () =>
			{
				SoundManager.Instance.PlaySoundByName("crown", string.Empty);
			});

		var url = DataHelper.GetHeroSkinIcon(hero);
		// Preload is off and this control is passed as sender; the texture reaches HeroImage only
		// when the callback runs.
		Bundles.Textures.Load(new LoadWaiter<Texture2D>
		{
			Preload = false,
			sender = this,
			Callback = (texture) =>
			{
				HeroImage = texture;
			}
		}, url);
	}
}
