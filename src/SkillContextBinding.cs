/*
 * Drives one node of a hero skill tree that sits inside a scrolling view. In Awake it takes or
 * instantiates the node's visual block, and in Start it measures where the block and its arrows
 * lie in scroll-view space. After that, Update shows only the parts whose top or bottom edge is
 * visible. The first time anything becomes visible, Init loads the hero's skill levels and
 * subscribes to hero changes. UpdateView then refreshes the icon, level, caption, progress and
 * learned/available markers, and switches textures and labels to black-and-white shaders when the
 * skill is not learned. Clicking invokes the bound command with SkillId.
 */
using System.Collections.Generic;
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using Object = UnityEngine.Object;

public class SkillContextBinding : NguiCommandBinding {
	private const string ResearchBlockSkinPath = "GUI/Dynamics/Controls/Hero/Tree/ResearchBlockSkin";

	public int SetId { get; set; }

	public int SkillId;

	public UITexture Icon;
	public UILabel Level;
	public UILabel Caption;
	public UILabel LevelCaption;
	public GameObject NotLearned;
	public GameObject IsLearned;
	public GameObject IsAvailable;
	public GameObject PrerequisiteArrows;
	public AnimatedProgressBar Progress;

	private static GameObject _researchBlockSkin;

	/// <summary>
	/// Materials and shaders are created lazily once and shared by every node, not per instance.
	/// </summary>
	private static Material TextMat {
		get { return _textMat ?? (_textMat = new Material(Shader.Find("Unlit/Text"))); }
	}

	private static Material _textMat;

	private static Material TextMatBW {
		get { return _textMatBW ?? (_textMatBW = new Material(Shader.Find("Unlit/BW Text"))); }
	}

	private static Material _textMatBW;

	private static Shader TransparentColorShader {
		get { return _transparentColorShader ?? (_transparentColorShader = Shader.Find("Unlit/Transparent Colored")); }
	}

	private static Shader _transparentColorShader;

	private static Shader BWShader {
		get { return _bwShader ?? (_bwShader = Shader.Find("Unlit/BW")); }
	}

	private static Shader _bwShader;


	private HeroSkillsType _skillType;
	private HeroData _hero;
	protected DictionaryInfo.HeroSkill _dictionarySkill;
	protected int _heroSkillLevel;
	private UILabel[] _labels;
	private string _skillIconPath;
	private bool _inited;
	/// <summary>
	/// Starting at float.MinValue makes the first Update always count as a scroll change.
	/// </summary>
	private float _lastScrollParameter = float.MinValue;

	private UIScrollView _scrollView;

	protected Transform _researchBlock;
	private int _researchBlockTop;
	private int _researchBlockBottom;

	protected Transform _arrowBlock;
	private int _arrowBlockTop;
	private int _arrowBlockBottom;

	private int _prerequisiteArrowsBottom;
	private int _prerequisiteArrowsTop;

	private ImageWaitAnimationHelper.AnimationData _waitAnimation;
	private Dictionary<int, int> _skills;
	private int _childSkillRequirementLevel;

	public override void Start() {
		base.Start();

		// Nodes without a positive SkillId never measure positions, so their Update returns early
		// on a null scroll view.
		if (SkillId <= 0) return;

		InitScrollableParameters();
	}

	/// <summary>
	/// Expects the node's parent to be the skills container and the container's parent to hold the
	/// UIScrollView. The research block's top is the node's y plus half the collider height plus
	/// the container's y. For y 200, collider height 120 and container y -50, the top is 210 and
	/// the bottom is 90.
	/// </summary>
	private void InitScrollableParameters() {
		Transform container = transform.parent;
		Transform scrollViewGameObject = container.parent;
		_scrollView = scrollViewGameObject.GetComponent<UIScrollView>();

		_arrowBlock = transform.FindChild("Arrows");

		BoxCollider box = GetComponent<BoxCollider>();
		int skillItemHeight = (int)box.size.y;

		float ySkills = container.localPosition.y;
		_researchBlockTop = (int)(transform.localPosition.y + skillItemHeight / 2f + ySkills);
		_researchBlockBottom = _researchBlockTop - skillItemHeight;
		InitParameters();

		if (_arrowBlock != null) {
			// Arrow blocks are switched on only to measure their widget bounds, which skip
			// inactive widgets, then hidden until Update decides their visibility.
			_arrowBlock.gameObject.SetActive(true);
			CalculateBottomTop(_arrowBlock, ySkills, out _arrowBlockBottom, out _arrowBlockTop);
			_arrowBlock.gameObject.SetActive(false);
		}

		if (PrerequisiteArrows != null) {
			PrerequisiteArrows.SetActive(true);
			CalculateBottomTop(PrerequisiteArrows.transform, ySkills, out _prerequisiteArrowsBottom,
				out _prerequisiteArrowsTop);
			PrerequisiteArrows.SetActive(false);
		}
	}

	/// <summary>
	/// Turns a child's bounds into container-space edges. With child y 10, node y 100, ySkills -50,
	/// bounds max 20 and min -30, the result is top = 110 + (int)(-30) = 80 and bottom = 110 +
	/// (int)(-80) = 30.
	/// </summary>
	private void CalculateBottomTop(Transform tr, float ySkills, out int bottom, out int top) {
		Bounds arrowsBounds = NGUIMath.CalculateRelativeWidgetBounds(tr);
		Vector3 arrowbLocalPosition = tr.localPosition;

		top = bottom = (int)(arrowbLocalPosition.y + transform.localPosition.y);
		top += (int)(arrowsBounds.max.y + ySkills);
		bottom += (int)(arrowsBounds.min.y + ySkills);
	}

	/// <summary>
	/// Finds the level of this skill that other skills require at their level 1. A single matching
	/// requirement yields its level, for example 3. A second match anywhere, including two in the
	/// same skill, resets the result to 1 and stops the scan. No match also yields 1. Arrows are
	/// shown coloured once the hero's level reaches this value.
	/// </summary>
	protected void UpdateSkillLevelForArrow() {
		if (_arrowBlock == null) return;

		_childSkillRequirementLevel = -1;

		foreach (var kvSkill in CoreBase.Game.Dictionary.HeroSkills) {
			if (kvSkill.Key == SkillId) continue;
			DictionaryInfo.HeroLevel maybeRequire;
			if (!kvSkill.Value.Levels.TryGetValue(1, out maybeRequire)) {
				continue;
			}
			if (maybeRequire.Obtains == null) continue;
			var condition = maybeRequire.Obtains.Virtual;
			if (condition == null) continue;

			foreach (var req in condition.Requirements) {
				var skillRequirement = req as DictionaryInfo.HeroSkillRequirement;

				if (skillRequirement == null || skillRequirement.SkillId != SkillId) continue;
				if (_childSkillRequirementLevel != -1) {
					_childSkillRequirementLevel = 1;
					return;
				}

				_childSkillRequirementLevel = skillRequirement.Level;
			}
		}

		if (_childSkillRequirementLevel == -1) {
			_childSkillRequirementLevel = 1;
		}
	}

	protected void Init() {
		// _inited is set before the skill lookup, so a skill missing from the dictionary is never
		// retried and never subscribes.
		if (_inited) return;

		UpdateSkillLevelForArrow();
		LevelCaption.text = Language.PalaceWarrior_HeroSkills_Screen.Level;
		_inited = true;
		_hero = CoreBase.Game.User.CurrentCity.Hero;
		// A positive SetId reads levels from that hero set instead of the hero's own skills. This
		// is why SetId must be assigned before the first Init.
		_skills = SetId > 0 ? _hero.Sets[SetId].Skills : _hero.Skills;
		_skills.TryGetValue(SkillId, out _heroSkillLevel);

		if (!CoreBase.Game.Dictionary.HeroSkills.TryGetValue(SkillId, out _dictionarySkill)) {
			Debug.Log("! -- SkillContextBInding: missing SkillType = " + _skillType);
			return;
		}

		_skillType = _dictionarySkill.Type;

		UpdateView();
		CoreBase.Game.HeroManager.HeroChanged += HeroChangedHandler;
		CoreBase.Game.HeroManager.HeroLevelChanged += HeroChangedHandler;
	}

	private void HeroChangedHandler(int v) {
		UpdateView();
	}

	/// <summary>
	/// Reuses a child named ResearchBlockSkin if the node has one. Otherwise it instantiates the
	/// shared prefab, loaded once into a static field, under this node and copies its widget
	/// references into the public fields. PrerequisiteArrows is not among the copied references.
	/// </summary>
	public override void Awake() {
		base.Awake();
		_researchBlock = transform.FindChild("ResearchBlockSkin");

		if (!_researchBlock) {
			if (!_researchBlockSkin) {
				_researchBlockSkin = Resources.Load<GameObject>(ResearchBlockSkinPath);
			}

			_researchBlock = ((GameObject)Instantiate(_researchBlockSkin)).transform;
			_researchBlock.parent = transform;
			_researchBlock.localPosition = Vector3.zero;
			_researchBlock.localRotation = Quaternion.identity;
			_researchBlock.localScale = Vector3.one;

			var refs = _researchBlock.GetComponent<SkillContentContainer>();
			Icon = refs.Icon;
			Level = refs.Level;
			Caption = refs.Caption;
			LevelCaption = refs.LevelCaption;
			NotLearned = refs.NotLearned;
			IsLearned = refs.IsLearned;
			IsAvailable = refs.IsAvailable;
			Progress = refs.Progress;
		} else {
			_researchBlock.gameObject.SetActive(true);
		}
	}

	private void Update() {
		// Does nothing without a scroll view or panel, or while the panel's height truncates to
		// that fixed value. Scroll offsets changing by less than 0.1 are ignored.
		if (!_scrollView || _scrollView.panel == null || (int)_scrollView.panel.height == 1984) {
			return;
		}

		float scrollParameter = _scrollView.panel.clipOffset.y;
		bool changed = Mathf.Abs(scrollParameter - _lastScrollParameter) >= 0.1f;

		if (!changed) {
			return;
		}

		_lastScrollParameter = scrollParameter;

		// The block counts as visible when either its top or its bottom edge is inside the view.
		bool state = _scrollView.IsPointVisible(_researchBlockTop) || _scrollView.IsPointVisible(_researchBlockBottom);

		if (_researchBlock)
			_researchBlock.gameObject.SetActive(state);

		if (_arrowBlock != null) {
			// State is accumulated with |=, so arrows stay shown while the research block is
			// visible. Prerequisite arrows stay shown while any earlier part is visible.
			state |= _scrollView.IsPointVisible(_arrowBlockTop) || _scrollView.IsPointVisible(_arrowBlockBottom);
			_arrowBlock.gameObject.SetActive(state);
		}

		if (PrerequisiteArrows != null) {
			state |= _scrollView.IsPointVisible(_prerequisiteArrowsTop) ||
					 _scrollView.IsPointVisible(_prerequisiteArrowsBottom);
			PrerequisiteArrows.gameObject.SetActive(state);
		}

		// Init runs only once, on the first frame anything of this node is visible.
		if (state && !_inited) {
			Init();
		}
	}

	private void OnClick() {
		if (_command == null) return;

		_command.DynamicInvoke(SkillId);
	}

	/// <summary>
	/// The level is re-read on every refresh because hero events change the underlying dictionary.
	/// Availability means no requirement problems for level 1 and the level still being below
	/// MaxLevel.
	/// </summary>
	private void UpdateView() {
		_skills.TryGetValue(SkillId, out _heroSkillLevel);
		var learned = _heroSkillLevel > 0;

		UpdateIcon();
		UpdateLevel();
		UpdateCaption();
		UpdateProgress();

		if (IsLearned != null)
			IsLearned.SetActive(learned);

		if (NotLearned != null)
			NotLearned.SetActive(!learned);

		UpdateWidgets(learned);
		UpdateArrows((_heroSkillLevel >= _childSkillRequirementLevel));

		if (SetId > 0) {
			UpdateIsAvailable(!DataHelper.GetHeroSetSkillRequirementProblems(SkillId, 1, _hero, SetId) &&
			                  _dictionarySkill.MaxLevel > _heroSkillLevel);
		} else {
			UpdateIsAvailable(!DataHelper.GetHeroSkillRequirementProblems(SkillId, 1, _hero) &&
			                  _dictionarySkill.MaxLevel > _heroSkillLevel);
		}

		UpdateLabels(learned);
	}

	private void UpdateIcon() {
		if (Icon == null) {
			return;
		}

		string newIconPath = CoreBase.Game.Dictionary.HeroSkills[SkillId].Icon;
		// Icons are stored as .png paths in the dictionary but loaded as .unity3d bundles. An
		// unchanged path skips the reload.
		newIconPath = newIconPath.Replace(".png", ".unity3d");

		if (newIconPath == _skillIconPath) {
			return;
		}

		ImageWaitAnimationHelper.StopAnimation(_waitAnimation);
		_waitAnimation = ImageWaitAnimationHelper.StartAnimation(Icon, new Vector2());

		// The previous texture is unloaded before the new path is stored, and a wait animation
		// runs on the icon until the load callback assigns the texture.
		Bundles.Textures.UnloadAsset(_skillIconPath);
		_skillIconPath = newIconPath;

		Bundles.Textures.Load(new LoadWaiter<Texture2D> {
			Preload = false,
			sender = this,
			Callback = tex => {
				ImageWaitAnimationHelper.StopAnimation(_waitAnimation);
				_waitAnimation = null;
				Icon.mainTexture = tex;
			}
		}, _skillIconPath);
	}

	private void UpdateCaption() {
		if (Caption != null) {
			Caption.text = Language.Hero_Skills.Name_ForSkillTree[SkillId];
		}
	}

	private void UpdateProgress() {
		if (Progress) {
			// Shows the level as a fraction of the maximum, for example 2 of 5 gives 0.4.
			Progress.value = (float)_heroSkillLevel / _dictionarySkill.MaxLevel;
		}
	}


	protected virtual void InitParameters() {
	}

	/// <summary>
	/// Removing handlers that were never added, because Init never ran, has no effect on C# events.
	/// </summary>
	protected override void OnDestroy() {
		CoreBase.Game.HeroManager.HeroChanged -= HeroChangedHandler;
		CoreBase.Game.HeroManager.HeroLevelChanged -= HeroChangedHandler;
		ImageWaitAnimationHelper.StopAnimation(_waitAnimation);
		_waitAnimation = null;
		Bundles.Textures.UnloadAsset(_skillIconPath);
		_skillIconPath = null;
		base.OnDestroy();
	}

	protected virtual void UpdateLevel() {
		if (Level != null) {
			// Shows "level/max", for example "2/5", wrapped in NGUI colour tags.
			Level.text = "[DCA563]" + string.Format("{0}/{1}", _heroSkillLevel, _dictionarySkill.MaxLevel) + "[-]";
		}
	}

	protected virtual void UpdateWidgets(bool learned) {
		var widgets = _researchBlock.GetComponentsInChildren<UITexture>(true);
		var shader = learned ? TransparentColorShader : BWShader;

		for (int i = 0; i < widgets.Length; i++) {
			widgets[i].shader = shader;
		}
	}

	protected virtual void UpdateArrows(bool learned) {
		if (!_arrowBlock)
			return;

		var widgets = _arrowBlock.GetComponentsInChildren<UITexture>(true);
		var shader = learned ? TransparentColorShader : BWShader;

		for (int i = 0; i < widgets.Length; i++) {
			widgets[i].shader = shader;
		}
	}

	protected virtual void UpdateIsAvailable(bool available) {
		if (IsAvailable != null) {
			IsAvailable.SetActive(available);
		}

		if (PrerequisiteArrows == null) return;

		var widgets = PrerequisiteArrows.GetComponentsInChildren<UITexture>(true);
		var shader = available ? TransparentColorShader : BWShader;

		for (int i = 0; i < widgets.Length; i++) {
			widgets[i].shader = shader;
		}
	}


	protected virtual void UpdateLabels(bool learned) {
		// Labels are looked up again on each refresh, inactive ones included, so children added
		// later also get the right material.
		_labels = GetComponentsInChildren<UILabel>(true);
		var mat = learned ? TextMat : TextMatBW;

		for (int i = 0; i < _labels.Length; i++) {
			_labels[i].material = mat;
		}
	}

}
