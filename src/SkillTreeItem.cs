/*
 * Hosts one hero skill tree panel, either the common tree or the monster tree, optionally for a
 * hero skill set. CreateControls passes the set id to every SkillContextBinding in the instance,
 * sets the block title and shows the free skill points. It also subscribes to hero changes so the
 * points refresh, and Clean unsubscribes. Clicks from skill nodes arrive through Click and are
 * forwarded as Clicked with the skill id. UpdateControlsDepth reorders widget depths but leaves
 * the ResearchesPanel subtree alone.
 */
using EZData;
using UnityEngine;
using Object = UnityEngine.Object;

public class SkillTreeItem : DynamicControl {

	public int CityId;
	public bool IsMonster;
	public TabButton TreeTabButton;
	private readonly int _setId;

	/// <summary>
	/// The default setId of -1 means no set. Only a positive id selects a hero set.
	/// </summary>
	public SkillTreeItem(string prefabName, bool isMonster, int setId = -1) : base(prefabName) {
		IsMonster = isMonster;
		_setId = setId;
	}

	public event ParameterHandler<int> Clicked;
	private readonly Property<string> _privateSkillPointsProperty = new Property<string>();
	public Property<string> SkillPointsProperty {
		get { return _privateSkillPointsProperty; }
	}

	public string SkillPoints {
		get { return SkillPointsProperty.GetValue(); }
		set { SkillPointsProperty.SetValue(value); }
	}

	private readonly Property<string> _privateSkillsBlockNameProperty = new Property<string>();
	public Property<string> SkillsBlockNameProperty {
		get { return _privateSkillsBlockNameProperty; }
	}

	public string SkillsBlockName {
		get { return SkillsBlockNameProperty.GetValue(); }
		set { SkillsBlockNameProperty.SetValue(value); }
	}

	/// <summary>
	/// The argument is cast straight to int. The click sound plays only when someone listens.
	/// </summary>
	public void Click(object skillId) {
		if (Clicked != null) {
			SoundManager.Instance.PlaySoundByName("click_base");
			Clicked((int)skillId);
		}
	}

	protected override void CreateControls() {
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;

		if (IsMonster) {
			SkillsBlockName = "@skills against monster@";
		}
		else {
			SkillsBlockName = "@common hero skills@";
		}

		// Inactive bindings are included so that every node, including one not yet shown, reads
		// the same SetId when it initializes.
		var components = Instance.GetComponentsInChildren<SkillContextBinding>(true);

		for (int i = 0; i < components.Length; i++) {
			components[i].SetId = _setId;
		}

		UpdatePoints();
		CoreBase.Game.HeroManager.HeroChanged += HeroChangedHandler;
	}

	public void UpdatePoints() {
		if (_setId > 0) {
			UpdateHeroSetSkillPoints();
		}
		else {
			UpdateSkillPoints();
		}
	}

	public override void Clean() {
		base.Clean();
		CoreBase.Game.HeroManager.HeroChanged -= HeroChangedHandler;
	}

	private void HeroChangedHandler(int v) {
		UpdatePoints();
	}

	private void UpdateHeroSetSkillPoints() {
		var set = CoreBase.Game.User.CurrentCity.Hero.Sets[_setId];
		var pointsToDisplay = IsMonster ? set.FreeMonsterPoints : set.FreePoints;
		SkillPoints = pointsToDisplay.ToString();

		if (TreeTabButton != null) {
			// Set points go to AdditionalCounter, while plain hero points go to Counter.
			TreeTabButton.AdditionalCounter = IsMonster ? set.FreeMonsterPoints : set.FreePoints;
			TreeTabButton.UpdateCounter();
		}
	}

	private void UpdateSkillPoints() {
		var pointsToDisplay = IsMonster ? CoreBase.Game.User.CurrentCity.Hero.FreePointsMonster : CoreBase.Game.User.CurrentCity.Hero.FreePoints;
		SkillPoints = pointsToDisplay.ToString();

		if (TreeTabButton != null) {
			TreeTabButton.Counter = pointsToDisplay;
			TreeTabButton.UpdateCounter();
		}
	}

	/// <summary>
	/// Every widget except the root and those under ResearchesPanel gets the root depth plus its
	/// stored offset plus this control's depth. For example, 10 + 2 + 5 = 17.
	/// </summary>
	protected override void UpdateControlsDepth() {
		var educationBarTransform = Instance.transform.Find("ResearchesPanel");
		var depth = 0;

		if (UIWidget != null) {
			depth = UIWidget.depth;
		}

		for (int i = 0; i < _nativeWidgets.Count; i++) {
			var item = _nativeWidgets[i];
			if (item.Widget == UIWidget)  continue;

			if (item.Widget.transform.IsChildOf(educationBarTransform)) {
				continue;
			}

			item.Widget.depth = depth + item.Depth + _depth;
		}
	}
}
