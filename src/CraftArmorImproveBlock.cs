/*
 * Shows one armor recipe in the forge: its craft time, its premium price, a percentage block with
 * the chance of each outcome class and a hint, plus two buttons that start the craft for resources
 * or for premium money. A caller first passes the selected material slots to UpdatePercentage,
 * which stores them and sends per-class counts to the percentage block. A later click turns the
 * enabled slots into a JSON array and sends it through CraftManager.CraftArmor. CreateControls
 * subscribes to craft and server error events and builds the hint; Clean undoes both, so Clean has
 * to run after CreateControls.
 */
using Assets.Scripts.NGUIScripts.Dynamic.Controls.Common.Hint.Craft;
using System;
using System.Collections.Generic;
using System.Linq;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;
using UnityEngine;
using CraftData = Data.CraftData;

public class CraftArmorImproveBlock : DynamicControl
{
	#region Fields

	/// <summary>
	/// Dictionary entry whose id, resource and money prices, base time and material boosts drive
	/// everything this block shows and sends.
	/// </summary>
	private readonly DictionaryInfo.Armor _armor;

	private readonly EZData.Property<string> _privateImproveTimeProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateImproveTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateDonateImproveButtonTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateImproveButtonTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateDonatePriceProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateRightTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateLeftTextProperty = new EZData.Property<string>();

    /// <summary>
    /// Handed to the percentage block when it is created; nothing in this class adds entries to it.
    /// </summary>
    private readonly Dictionary<MaterialClassType, int> _enabledMaterials = new Dictionary<MaterialClassType, int>();
    private CraftPercentageBlock _percentageBlock;
    /// <summary>
    /// Number of material boosts of the armor, set in CreateControls and fed to the layout through
    /// PreferableSize.
    /// </summary>
    private int _materialsCount = 0;
    /// <summary>
    /// Null until UpdatePercentage first runs; while it is null both click handlers do nothing.
    /// </summary>
    private Dictionary<MaterialSlot, CraftSelectedMaterial> _craftSelected;
    /// <summary>
    /// Set when a resource craft is requested or the craft manager reports an added craft; cleared
    /// on a removed craft or any server error.
    /// </summary>
    private bool _craftStarted;
    /// <summary>
    /// Created in CreateControls and cleaned and nulled in Clean.
    /// </summary>
    private CraftHintControl _hint;

    #endregion

    #region Constructors

    public CraftArmorImproveBlock(DictionaryInfo.Armor armor) : base(@"BuildingsPanel/Blacksmith/Craft/CraftArmorPanel/CraftArmorImproiveBlock")
    {
        _armor = armor;
    }

    #endregion

    #region Properties

    public EZData.Property<string> ImproveTimeProperty
	{
		get { return _privateImproveTimeProperty; }
	}

	public string ImproveTime
	{
		get { return ImproveTimeProperty.GetValue(); }
		set { ImproveTimeProperty.SetValue(value); }
	}

	public EZData.Property<string> ImproveTextProperty
	{
		get { return _privateImproveTextProperty; }
	}

	public string ImproveText
	{
		get { return ImproveTextProperty.GetValue(); }
		set { ImproveTextProperty.SetValue(value); }
	}

	public EZData.Property<string> DonateImproveButtonTextProperty
	{
		get { return _privateDonateImproveButtonTextProperty; }
	}

	public string DonateImproveButtonText
	{
		get { return DonateImproveButtonTextProperty.GetValue(); }
		set { DonateImproveButtonTextProperty.SetValue(value); }
	}

	public EZData.Property<string> ImproveButtonTextProperty
	{
		get { return _privateImproveButtonTextProperty; }
	}

	public string ImproveButtonText
	{
		get { return ImproveButtonTextProperty.GetValue(); }
		set { ImproveButtonTextProperty.SetValue(value); }
	}

	public EZData.Property<string> DonatePriceProperty
	{
		get { return _privateDonatePriceProperty; }
	}

	public string DonatePrice
	{
		get { return DonatePriceProperty.GetValue(); }
		set { DonatePriceProperty.SetValue(value); }
	}

	public EZData.Property<string> RightTextProperty
	{
		get { return _privateRightTextProperty; }
	}

	public string RightText
	{
		get { return RightTextProperty.GetValue(); }
		set { RightTextProperty.SetValue(value); }
	}

	public EZData.Property<string> LeftTextProperty
	{
		get { return _privateLeftTextProperty; }
	}

	public string LeftText
	{
		get { return LeftTextProperty.GetValue(); }
		set { LeftTextProperty.SetValue(value); }
	}

	/// <summary>
	/// Passes the material count as a parameter before the base size is read, so the size can
	/// depend on how many material slots there are; the count is 0 before CreateControls.
	/// </summary>
	public override Point PreferableSize
	{
		get
		{
            if (_preferableSizeController != null)
                _preferableSizeController.SetParameter("materialCount", _materialsCount);
			return base.PreferableSize;
		}
	}

	#endregion

	/// <summary>
	/// Removes the two handlers added in CreateControls so the shared managers stop calling into a
	/// discarded block.
	/// </summary>
	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.CraftManager.CraftChanged -= CraftManagerOnCraftChanged;
		CoreBase.Server.Error.Error -= ErrorHandler;
		_hint.Clean();
		_hint = null;
	}

	/// <summary>
	/// Checks run in a fixed order: resources, then every slot holding a material, then an empty
	/// craft queue, then the pending flag; the first failing check opens a panel and stops.
	/// </summary>
	public void ImproveClick()
	{
		if (_craftSelected != null)
		{
			// check for enough resources
			bool isResourcesEnough = DataHelper.IsResourcesEnough(ResourceType.Resource5, _armor.ResourcePrice.Value, CoreBase.Game.User.CurrentCityId);
			if (!isResourcesEnough)
			{
				// Opens the buy panel with the armor's Obtains so the player can get what is
				// missing.
				PanelManager.OpenResourceBuyPanel(CoreBase.Game.User.CurrentCityId, _armor.Obtains);
				return;
			}

			JSONArray gs = new JSONArray();
			foreach (KeyValuePair<MaterialSlot, CraftSelectedMaterial> pair in _craftSelected)
			{
                // One slot without a material cancels the whole request, even if earlier slots
                // were already added to the array.
                if (!pair.Value.Present)
                {
                    PanelManager.Instance.OpenPanel(typeof(MaterialInfoPanel));
                    return;
                }

				// Disabled slots are left out; each sent entry holds the material id, the class as
				// an integer and the count.
				if (pair.Value.Enabled)
				{
					JSONClass material = new JSONClass();
					material["mid"] = pair.Value.MaterialId;
					material["clid"] = (int)pair.Value.ClassType;
					material["c"] = pair.Value.Count;
					gs.Add(material);
				}
			}

		    // Only one craft runs at a time; Yes calls SpeedupCurrentCraft, No just goes back.
		    if (CoreBase.Game.User.CraftQueue.Count > 0)
		    {
		        PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.AtThisMomentSomeItemIsAlreadyCreatingInForgeIfYouWantToCraftAnotherItemYouCanSpeedUpCurrentProcess, SpeedupCurrentCraft, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
		        return;
		    }


		    // Stops a second request while one is pending; the flag stays set until an event
		    // clears it.
		    if (!_craftStarted)
		    {
		        CoreBase.Game.CraftManager.CraftArmor(_armor.Id, CoreBase.Game.User.CurrentCityId, ObtainType.Resource, gs);
		        SoundManager.Instance.PlaySoundByName("thing_create_start", string.Empty);
		    }

		    _craftStarted = true;
		}
	}

    /// <summary>
    /// Copies the percentage block's six current chances into the hint each time its target is
    /// clicked.
    /// </summary>
    private void OnClickTarget()
    {
		var hintData = new PanelData();
		hintData.Set("epicPercent", _percentageBlock.EpicPercent);
		hintData.Set("legendaryPercent", _percentageBlock.LegendaryPercent);
		hintData.Set("magicPercent", _percentageBlock.Magic);
        hintData.Set("unusualPercent", _percentageBlock.UnusualPercent);
        hintData.Set("usualPercent", _percentageBlock.UsualPercen);
        hintData.Set("simplePercent", _percentageBlock.SimplePercent);

        _hint.SetData(hintData);
    }

    /// <summary>
    /// Same flow as ImproveClick but pays with premium money, and it has neither the craft queue
    /// check nor the pending flag.
    /// </summary>
    public void DonateImproveClick()
	{
		if (_craftSelected != null)
		{
			// check for enough money
			bool isMoneyEnough = IsMoneyEnough(_armor.MoneyPrice.Value);
			if (!isMoneyEnough)
			{
			    // Records which item triggered the shortfall before the deposit dialog opens.
			    BillingStatistics.SetTriggerType(DepositTriggerType.CraftItemImprove, _armor.Id.ToString());
				PanelManager.OpenNotEnoughtMoneyDialog();
				return;
			}

			JSONArray gs = new JSONArray();
			foreach (KeyValuePair<MaterialSlot, CraftSelectedMaterial> pair in _craftSelected)
			{
			    if (!pair.Value.Present)
			    {
                    PanelManager.Instance.OpenPanel(typeof(MaterialInfoPanel));
			        return;
			    }

				if (pair.Value.Enabled)
				{
					JSONClass material = new JSONClass();
					material["mid"] = pair.Value.MaterialId;
					material["clid"] = (int)pair.Value.ClassType;
					material["c"] = pair.Value.Count;
					gs.Add(material);
				}
			}



            // ObtainType.CC marks the money payment, where ImproveClick sends ObtainType.Resource.
            CoreBase.Game.CraftManager.CraftArmor(_armor.Id, CoreBase.Game.User.CurrentCityId, ObtainType.CC, gs);
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// The percentage block gets the armor and shares the _enabledMaterials dictionary.
		_percentageBlock = IoCSetup.Resolve<CraftPercentageBlock>(_armor, _enabledMaterials, true);

		AddChild(new VBorderSpacingControl(15));
		AddChild(_percentageBlock);
		_percentageBlock.StartUpdate();

		_materialsCount = _armor.MaterialBoosts.Count;

		int heroSkillsBonus = 0;
		foreach (var heroSkill in CoreBase.Game.Dictionary.HeroSkills)
		{
			if (heroSkill.Value.Type != HeroSkillsType.CraftSpeed)
				continue;

			if (CoreBase.Game.User.CurrentCity.Hero.Skills.ContainsKey(heroSkill.Value.Id))
			{
				heroSkillsBonus += CoreBase.Game.User.CurrentCity.Hero.Skills[heroSkill.Value.Id];
			}
		}
        
        // Bonuses are percentages that add up; for example 10 from boosts, 15 from the hero and 25
        // from the forge give 50, which becomes 0.5, so a 3600 second base time shows as 3600 /
        // 1.5 = 2400 seconds.
        float speed = DataHelper.GetBoostBonus(Braredex.Vikings.Server.API.Dictionary.BoostType.CraftSpeed) +
                      DataHelper.GetHeroBonusValue(HeroSkillsType.CraftSpeed, null) +
                      DataHelper.GetBuildingBonusSum(DictionaryInfo.BuildingType.Forge,
                          DictionaryInfo.BuildingBonusType.CraftSpeed, Data.CityId);
        speed /= 100f;
		string craftTime = Helper.SecondsToString(_armor.Time / (1f + speed));
		ImproveTime = craftTime;
		DonatePrice = Helper.FormatNumberWithSeparator(_armor.MoneyPrice.Value, 0, ",");

		// Both subscriptions are undone in Clean.
		CoreBase.Game.CraftManager.CraftChanged += CraftManagerOnCraftChanged;
		CoreBase.Server.Error.Error += ErrorHandler;

        // The hint attaches to these two children of the percentage block's header, so the prefab
        // must contain both paths.
        GameObject frameTop = _percentageBlock.Instance.transform.Find("ItemHeader/FrameTop").gameObject;
        GameObject frame = _percentageBlock.Instance.transform.Find("ItemHeader/Frame").gameObject;
        // The hint is created under the grandparent control's object.
        _hint = new CraftHintControl(Parent.Parent.Instance);
        _hint.RegisterTarget(frameTop, frame, GetHintParent(), OnClickTarget, null, 0f, -1, -1);
        _hint.UpdateEvents();
    }

    /// <summary>
    /// Overridable so a derived block can attach the hint to another control; by default it is the
    /// percentage block.
    /// </summary>
    protected virtual DynamicControl GetHintParent()
    {
        return _percentageBlock;
    }

    /// <summary>
    /// Any server error clears the pending flag so the player can try again; the error code is
    /// ignored.
    /// </summary>
    private void ErrorHandler(int v)
	{
		_craftStarted = false;
	}

	/// <summary>
	/// Only Add and Remove change the flag; other update types leave it as it is.
	/// </summary>
	private void CraftManagerOnCraftChanged(UpdateTypes type, string data)
	{
		switch (type)
		{
			case UpdateTypes.Add:
				_craftStarted = true;
				break;
			case UpdateTypes.Remove:
				_craftStarted = false;
				break;
		}
	}

    /// <summary>
    /// The comparison includes equality, so a price equal to the balance is enough.
    /// </summary>
    private bool IsMoneyEnough(long count)
    {
		return count <= CoreBase.Game.User.Money;
    }

	/// <summary>
	/// Counts the slots per material class; slots of the Undefined class are not counted, and an
	/// Undefined slot with no material present makes picked false. For example, two slots of one
	/// class and one empty Undefined slot give a single count of 2 and picked false.
	/// </summary>
	internal void UpdatePercentage(System.Collections.Generic.Dictionary<MaterialSlot, CraftSelectedMaterial> selectedMaterials)
	{
		_craftSelected = selectedMaterials;
		Dictionary<MaterialClassType, int> classCount = new Dictionary<MaterialClassType, int>();
		bool picked = true;
		foreach (KeyValuePair<MaterialSlot, CraftSelectedMaterial> pair in selectedMaterials)
		{
			if (pair.Value.ClassType != MaterialClassType.Undefined)
			{
				if (!classCount.ContainsKey(pair.Value.ClassType))
				{
					classCount.Add(pair.Value.ClassType, 1);
				}
				else
				{
					classCount[pair.Value.ClassType] += 1;
				}
			}
            else
		    {
		        if (! pair.Value.Present)
		        {
		            picked = false;
		        }
		    }
		}


		_percentageBlock.UpdatePercentage(classCount, picked);
	}

    /// <summary>
    /// Takes the first entry of the craft queue, closes the alert with Back and opens the speedup
    /// for that entry's key; with an empty queue it only goes back.
    /// </summary>
    public void SpeedupCurrentCraft()
    {
        CraftData current =
            CoreBase.Game.User.CraftQueue.Select(item => item.Value).FirstOrDefault();
        PanelManager.Back();
        if (current != null)
        {
            PanelManager.CraftSpeedup(CoreBase.Game.User.CurrentCityId, current.Key);
        }
    }
}
