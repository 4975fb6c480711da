/*
 * Drives the smithy's material block for one armour. It shows the armour's name, icon and silver
 * price, four material slots and a stacked six-bar chart of quality chances. The owner must call
 * UpdatePercentage with the per-slot dictionary before any slot click, because the click handlers
 * and SelectMaterial read EnabledMaterials, which only UpdatePercentage assigns. UpdatePercentage
 * clears the slot images, tints the slots whose material is lacking, counts material classes and
 * weights them into percentages. ShowPercentegeValue then stacks the bars with GetLowerAmount's
 * help. The silver text is also kept current by the city's resource-change event, subscribed in
 * CreateControls and removed in Clean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Braredex.Vikings.Server.API;
using UnityEngine;

#pragma warning disable 612
#pragma warning disable 618

/// <summary>
/// Блок с выбираемыми материалами для мастерской брони.
/// </summary>
public class CraftArmorSelectMaterialBlock : DynamicControl
{
    /// <summary>
    /// Fill sprites of the quality chart, one per material class, found by path in CreateControls.
    /// ShowPercentegeValue sets their fillAmount as cumulative stacks, and ResetDiagram zeroes
    /// them.
    /// </summary>
    private UISprite _epicSprite;
    private UISprite _legendarySprite;
    private UISprite _magicSprite;
    private UISprite _unusualSprite;
    private UISprite _usualSprite;
    private UISprite _simpleSprite;

    /// <summary>
    /// Frame sprites of the four slots, taken from children 0, 1, 3 and 4 of "Textures". The
    /// SetSlotNAvailableStatus methods tint them white or red.
    /// </summary>
    private UISprite _oneSprite;
    private UISprite _twoSprite;
    private UISprite _thereSprite;
    private UISprite _fourSprite;

    /// <summary>
    /// Chance of each result class in percent (0 to 100), computed in UpdatePercentage.
    /// GetLowerAmount reads them to decide which bars a stack rests on.
    /// </summary>
    private double _usualPecent;
    private double _unusualPecent;
    private double _simplePecent;
    private double _magicPecent;
    private double _legendaryPecent;
    private double _epicPecent;

    /// <summary>
    /// Armour being crafted, fixed at construction; its name, dictionary icon and ResourcePrice
    /// feed the display.
    /// </summary>
    private readonly DictionaryInfo.Armor _armor;
    /// <summary>
    /// Holds the slot textures whose alpha is halved when a slot's material is lacking; found under
    /// the instance in CreateControls.
    /// </summary>
    private MaterialHelper _helper;
    /// <summary>
    /// Per-slot state, null until UpdatePercentage stores the dictionary it is given; ClickEvent
    /// hands this same dictionary out.
    /// </summary>
    public Dictionary<MaterialSlot, CraftSelectedMaterial> EnabledMaterials;
    /// <summary>
    /// Class-to-count map, stored as passed to UpdatePercentage.
    /// </summary>
    public Dictionary<MaterialClassType, int> SelectedMaterials;

    /// <summary>
    /// Each public property exposes a readonly NData property for binding, and the matching plain
    /// C# property below reads and writes its value.
    /// </summary>
    public EZData.Property<string> SilverProperty { get { return _privateSilverProperty; } }
    private readonly EZData.Property<string> _privateSilverProperty = new EZData.Property<string>();

    public EZData.Property<Texture2D> ResultMaterialClassProperty { get { return _privateResultMaterialClassProperty; } }
    private readonly EZData.Property<Texture2D> _privateResultMaterialClassProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> ResultMaterialImageProperty { get { return _privateResultMaterialImageProperty; } }
    private readonly EZData.Property<Texture2D> _privateResultMaterialImageProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> FirstMaterialImageProperty { get { return _privateFirstMaterialImageProperty; } }
    private readonly EZData.Property<Texture2D> _privateFirstMaterialImageProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> SecondMaterialImageProperty { get { return _privateSecondMaterialImageProperty; } }
    private readonly EZData.Property<Texture2D> _privateSecondMaterialImageProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> ThirdMaterialImageProperty { get { return _privateThirdMaterialImageProperty; } }
    private readonly EZData.Property<Texture2D> _privateThirdMaterialImageProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> FourthMaterialImageProperty { get { return _privateFourthMaterialImageProperty; } }
    private readonly EZData.Property<Texture2D> _privateFourthMaterialImageProperty = new EZData.Property<Texture2D>();

    public EZData.Property<bool> FirstMaterialEnabledProperty { get { return _privateFirstMaterialEnabledProperty; } }
    private readonly EZData.Property<bool> _privateFirstMaterialEnabledProperty = new EZData.Property<bool>();

    public EZData.Property<bool> SecondMaterialEnabledProperty { get { return _privateSecondMaterialEnabledProperty; } }
    private readonly EZData.Property<bool> _privateSecondMaterialEnabledProperty = new EZData.Property<bool>();

    public EZData.Property<bool> ThirdMaterialEnabledProperty { get { return _privateThirdMaterialEnabledProperty; } }
    private readonly EZData.Property<bool> _privateThirdMaterialEnabledProperty = new EZData.Property<bool>();

    public EZData.Property<bool> FourthMaterialEnabledProperty { get { return _privateFourthMaterialEnabledProperty; } }
    private readonly EZData.Property<bool> _privateFourthMaterialEnabledProperty = new EZData.Property<bool>();

    public EZData.Property<bool> FirstMaterialPresentProperty { get { return _privateFirstMaterialPresentProperty; } }
    private readonly EZData.Property<bool> _privateFirstMaterialPresentProperty = new EZData.Property<bool>();

    public EZData.Property<bool> SecondMaterialPresentProperty { get { return _privateSecondMaterialPresentProperty; } }
    private readonly EZData.Property<bool> _privateSecondMaterialPresentProperty = new EZData.Property<bool>();

    public EZData.Property<bool> ThirdMaterialPresentProperty { get { return _privateThirdMaterialPresentProperty; } }
    private readonly EZData.Property<bool> _privateThirdMaterialPresentProperty = new EZData.Property<bool>();

    public EZData.Property<bool> FourthMaterialPresentProperty { get { return _privateFourthMaterialPresentProperty; } }
    private readonly EZData.Property<bool> _privateFourthMaterialPresentProperty = new EZData.Property<bool>();

    public EZData.Property<Texture2D> OneMaterialClassProperty { get { return _privateOneMaterialClassProperty; } }
    private readonly EZData.Property<Texture2D> _privateOneMaterialClassProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> TwoMaterialClassProperty { get { return _privateTwoMaterialClassProperty; } }
    private readonly EZData.Property<Texture2D> _privateTwoMaterialClassProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> ThereMaterialClassProperty { get { return _privateThereMaterialClassProperty; } }
    private readonly EZData.Property<Texture2D> _privateThereMaterialClassProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> FourMaterialClassProperty { get { return _privateFourMaterialClassProperty; } }
    private readonly EZData.Property<Texture2D> _privateFourMaterialClassProperty = new EZData.Property<Texture2D>();

    public EZData.Property<string> ArmorNameProperty { get { return _privateArmorNameProperty; } }
    private readonly EZData.Property<string> _privateArmorNameProperty = new EZData.Property<string>();

    /// <summary>
    /// Number of slots whose Enabled flag is set, recounted on every UpdatePercentage.
    /// </summary>
    public EZData.Property<int> ExistSlotCountProperty { get { return _privateExistSlotCountProperty; } }
    private readonly EZData.Property<int> _privateExistSlotCountProperty = new EZData.Property<int>();

    /// <summary>
    /// Only stores the armour; the prefab at this path is built later, in CreateControls, which is
    /// where sprites and bindings become usable.
    /// </summary>
    public CraftArmorSelectMaterialBlock(DictionaryInfo.Armor armor) : base("BuildingsPanel/Blacksmith/Craft/CraftArmorPanel/SelectedCraftMaterials")
    {
        _armor = armor;
    }

    /// <summary>
    /// Raised with the clicked slot and the whole EnabledMaterials dictionary, and only for a slot
    /// that is both enabled and present.
    /// </summary>
    public event Parameter2Handler<MaterialSlot, Dictionary<MaterialSlot, CraftSelectedMaterial>> ClickEvent;

    /// <summary>
    /// Silver text property.
    /// </summary>
    public string Silver
    {
        get { return SilverProperty.GetValue(); }
        set { SilverProperty.SetValue(value); }
    }

    public string ArmorName
    {
        get { return ArmorNameProperty.GetValue(); }
        set { ArmorNameProperty.SetValue(value); }
    }

    public Texture2D ResultMaterialClass
    {
        get { return ResultMaterialClassProperty.GetValue(); }
        set { ResultMaterialClassProperty.SetValue(value); }
    }

    public Texture2D ResultMaterialImage
    {
        get { return ResultMaterialImageProperty.GetValue(); }
        set { ResultMaterialImageProperty.SetValue(value); }
    }

    public Texture2D FirstMaterialImage
    {
        get { return FirstMaterialImageProperty.GetValue(); }
        set { FirstMaterialImageProperty.SetValue(value); }
    }

    public Texture2D SecondMaterialImage
    {
        get { return SecondMaterialImageProperty.GetValue(); }
        set { SecondMaterialImageProperty.SetValue(value); }
    }

    public Texture2D ThirdMaterialImage
    {
        get { return ThirdMaterialImageProperty.GetValue(); }
        set { ThirdMaterialImageProperty.SetValue(value); }
    }

    public Texture2D FourthMaterialImage
    {
        get { return FourthMaterialImageProperty.GetValue(); }
        set { FourthMaterialImageProperty.SetValue(value); }
    }

    public bool FirstMaterialEnabled
    {
        get { return FirstMaterialEnabledProperty.GetValue(); }
        set { FirstMaterialEnabledProperty.SetValue(value); }
    }

    public bool SecondMaterialEnabled
    {
        get { return SecondMaterialEnabledProperty.GetValue(); }
        set { SecondMaterialEnabledProperty.SetValue(value); }
    }

    public bool ThirdMaterialEnabled
    {
        get { return ThirdMaterialEnabledProperty.GetValue(); }
        set { ThirdMaterialEnabledProperty.SetValue(value); }
    }
    public bool FourthMaterialEnabled
    {
        get { return FourthMaterialEnabledProperty.GetValue(); }
        set { FourthMaterialEnabledProperty.SetValue(value); }
    }

    public bool FirstMaterialPresent
    {
        get { return FirstMaterialPresentProperty.GetValue(); }
        set { FirstMaterialPresentProperty.SetValue(value); }
    }

    public bool SecondMaterialPresent
    {
        get { return SecondMaterialPresentProperty.GetValue(); }
        set { SecondMaterialPresentProperty.SetValue(value); }
    }

    public bool ThirdMaterialPresent
    {
        get { return ThirdMaterialPresentProperty.GetValue(); }
        set { ThirdMaterialPresentProperty.SetValue(value); }
    }

    public bool FourthMaterialPresent
    {
        get { return FourthMaterialPresentProperty.GetValue(); }
        set { FourthMaterialPresentProperty.SetValue(value); }
    }

    public Texture2D OneMaterialClass
    {
        get { return OneMaterialClassProperty.GetValue(); }
        set { OneMaterialClassProperty.SetValue(value); }
    }
    public Texture2D TwoMaterialClass
    {
        get { return TwoMaterialClassProperty.GetValue(); }
        set { TwoMaterialClassProperty.SetValue(value); }
    }

    public Texture2D ThereMaterialClass
    {
        get { return ThereMaterialClassProperty.GetValue(); }
        set { ThereMaterialClassProperty.SetValue(value); }
    }

    public Texture2D FourMaterialClass
    {
        get { return FourMaterialClassProperty.GetValue(); }
        set { FourMaterialClassProperty.SetValue(value); }
    }

    public int ExistSlotCount
    {
        get { return ExistSlotCountProperty.GetValue(); }
        set { ExistSlotCountProperty.SetValue(value); }
    }

    /// <summary>
    /// Unsubscribes the handler added in CreateControls, so a cleaned block no longer rewrites its
    /// silver text when resources change.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.CityManager.ResourcesChanged -= OnResourcesChanged;
    }

    /// <summary>
    /// Order matters here: name, icon and silver text are set first, then the sprites are looked
    /// up, and the resource event is subscribed last. Every later method that touches a sprite or
    /// _helper needs this to have run.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        ArmorName = _armor.Name;
        SetImage(ResultMaterialImageProperty, CoreBase.Game.Dictionary.Armors[_armor.Id].IconURL);
        OnResourcesChanged();
        _helper = Instance.GetComponentInChildren<MaterialHelper>();
        // Child index 2 of "Textures" is skipped, so slots one to four map to children 0, 1, 3 and
        // 4; reordering the prefab's children changes which frame each slot tints.
        _oneSprite = Instance.transform.Find("Textures").GetChild(0).GetComponentInChildren<UISprite>();
        _twoSprite = Instance.transform.Find("Textures").GetChild(1).GetComponentInChildren<UISprite>();
        _thereSprite = Instance.transform.Find("Textures").GetChild(3).GetComponentInChildren<UISprite>();
        _fourSprite = Instance.transform.Find("Textures").GetChild(4).GetComponentInChildren<UISprite>();
        _epicSprite = Instance.transform.Find("Textures/Main/Colors/Epic").GetComponentInChildren<UISprite>();
        _legendarySprite = Instance.transform.Find("Textures/Main/Colors/Legendary").GetComponentInChildren<UISprite>();
        _magicSprite = Instance.transform.Find("Textures/Main/Colors/Magic").GetComponentInChildren<UISprite>();
        _unusualSprite = Instance.transform.Find("Textures/Main/Colors/Unusual").GetComponentInChildren<UISprite>();
        _usualSprite = Instance.transform.Find("Textures/Main/Colors/Usual").GetComponentInChildren<UISprite>();
        _simpleSprite = Instance.transform.Find("Textures/Main/Colors/Simple").GetComponentInChildren<UISprite>();
        CoreBase.Game.CityManager.ResourcesChanged += OnResourcesChanged;
    }

    /// <summary>
    /// Recomputes the silver price text for the current city. A missing price shows a plain "0",
    /// while a price the city cannot pay comes back wrapped in the red colour tag from
    /// GetPriceValue.
    /// </summary>
    private void OnResourcesChanged()
    {
        Silver = _armor.ResourcePrice != null ? GetPriceValue(Braredex.Vikings.Server.API.Dictionary.ResourceType.Silver, _armor.ResourcePrice.Value) : "0";
    }

    /// <summary>
    /// A slot missing from the dictionary does nothing. An enabled slot with its material present
    /// raises ClickEvent, and an enabled slot without it opens MaterialInfoPanel instead. A
    /// disabled slot does nothing. Because the dictionary is indexed directly, EnabledMaterials
    /// must have been set by UpdatePercentage first.
    /// </summary>
    public void OneClick()
    {
        if (!EnabledMaterials.ContainsKey(MaterialSlot.One))
            return;
        if (ClickEvent != null && EnabledMaterials[MaterialSlot.One].Enabled && EnabledMaterials[MaterialSlot.One].Present)
            ClickEvent(MaterialSlot.One, EnabledMaterials);
        if (!EnabledMaterials[MaterialSlot.One].Present && EnabledMaterials[MaterialSlot.One].Enabled)
            PanelManager.Instance.OpenPanel(typeof (MaterialInfoPanel));
    }

    public void TwoClick()
    {
        if (!EnabledMaterials.ContainsKey(MaterialSlot.Two))
            return;
        if (ClickEvent != null && EnabledMaterials[MaterialSlot.Two].Enabled && EnabledMaterials[MaterialSlot.Two].Present)
            ClickEvent(MaterialSlot.Two, EnabledMaterials);
        if (!EnabledMaterials[MaterialSlot.Two].Present && EnabledMaterials[MaterialSlot.Two].Enabled)
            PanelManager.Instance.OpenPanel(typeof(MaterialInfoPanel));
    }
    public void ThereClick()
    {
        if (!EnabledMaterials.ContainsKey(MaterialSlot.There))
            return;
        if (ClickEvent != null && EnabledMaterials[MaterialSlot.There].Enabled && EnabledMaterials[MaterialSlot.There].Present)
            ClickEvent(MaterialSlot.There, EnabledMaterials);
        if (!EnabledMaterials[MaterialSlot.There].Present && EnabledMaterials[MaterialSlot.There].Enabled)
            PanelManager.Instance.OpenPanel(typeof(MaterialInfoPanel));
    }

    public void FourClick()
    {
        if (!EnabledMaterials.ContainsKey(MaterialSlot.Four))
            return;
        if (ClickEvent != null && EnabledMaterials[MaterialSlot.Four].Enabled && EnabledMaterials[MaterialSlot.Four].Present)
            ClickEvent(MaterialSlot.Four, EnabledMaterials);
        if (!EnabledMaterials[MaterialSlot.Four].Present && EnabledMaterials[MaterialSlot.Four].Enabled)
            PanelManager.Instance.OpenPanel(typeof(MaterialInfoPanel));
    }

    /// <summary>
    /// Available means a white frame and a fully opaque texture; unavailable means a red frame and
    /// a texture at half alpha. UpdatePercentage sets all four to available before marking the
    /// lacking ones.
    /// </summary>
    protected virtual void SetSlot1AvailableStatus(bool available)
    {
        _oneSprite.color = available ? new Color(1, 1, 1) : new Color(1, 0, 0);
        _helper.FirsTexture.alpha = available ? 1f : 0.5f;
    }

    protected virtual void SetSlot2AvailableStatus(bool available)
    {
        _twoSprite.color = available ? new Color(1, 1, 1) : new Color(1, 0, 0);
        _helper.SecondTexture.alpha = available ? 1f : 0.5f;
    }

    protected virtual void SetSlot3AvailableStatus(bool available)
    {
        _thereSprite.color = available ? new Color(1, 1, 1) : new Color(1, 0, 0);
        _helper.ThirdTexture.alpha = available ? 1f : 0.5f;
    }

    protected virtual void SetSlot4AvailableStatus(bool available)
    {
        _fourSprite.color = available ? new Color(1, 1, 1) : new Color(1, 0, 0);
        _helper.FourthTexture.alpha = available ? 1f : 0.5f;
    }

    /// <summary>
    /// Empty hook that subclasses may override; nothing in this class calls it.
    /// </summary>
    protected virtual void SetResultSlotAvailableStatus(bool available)
    {
    }

    /// <summary>
    /// Rebuilds the whole block from the given slot state. It stores both dictionaries, refreshes
    /// the silver text, clears every slot's class background and icon, and resets all four slots to
    /// available. It then redraws each slot and recomputes the chances. If any enabled slot lacks
    /// its material, the chances are zeroed and the chart is drawn empty.
    /// </summary>
    public void UpdatePercentage(Dictionary<MaterialSlot, CraftSelectedMaterial> enabledMaterials, Dictionary<MaterialClassType, int> selectedMaterials)
    {
        SetImage(ResultMaterialImageProperty, CoreBase.Game.Dictionary.Armors[_armor.Id].IconURL);

        var available = true;
        EnabledMaterials = enabledMaterials;
        SelectedMaterials = selectedMaterials;
        Silver = _armor.ResourcePrice != null ? GetPriceValue(Braredex.Vikings.Server.API.Dictionary.ResourceType.Silver, _armor.ResourcePrice.Value) : "0";
        SetImageFromResource(OneMaterialClassProperty, null);
        SetImageFromResource(TwoMaterialClassProperty, null);
        SetImageFromResource(ThereMaterialClassProperty, null);
        SetImageFromResource(FourMaterialClassProperty, null);
        SetImage(FirstMaterialImageProperty, null);
        SetImage(SecondMaterialImageProperty, null);
        SetImage(ThirdMaterialImageProperty, null);
        SetImage(FourthMaterialImageProperty, null);
        
        // The count covers enabled slots of any class, including enabled empty ones.
        ExistSlotCount = enabledMaterials.Count(m => m.Value.Enabled);
        double simplePercentTemp = 0;
        double usualPercentTemp = 0;
        double unusualPercentTemp = 0;
        double magicPercentTemp = 0;
        double legendaryPercentTemp = 0;
        double epicPercentTemp = 0;
        SetSlot1AvailableStatus(true);
        SetSlot2AvailableStatus(true);
        SetSlot3AvailableStatus(true);
        SetSlot4AvailableStatus(true);
        // First pass, the slot visuals: a slot with a non-zero class gets its background and icon
        // through SelectMaterial. A class-0 slot is handled by the switch below.
        foreach (var slot in EnabledMaterials)
        {
            if (slot.Value.ClassType != MaterialClassType.Undefined)
                SelectMaterial(slot.Key, slot.Value.MaterialId);
            switch (slot.Value.ClassType)
            {
                case MaterialClassType.Undefined:
                    // For a class-0 slot that is not enabled, the slot's Enabled property is set
                    // to true and nothing else is drawn.
                    if (!slot.Value.Enabled)
                    {
                        switch (slot.Key)
                        {
                            case MaterialSlot.One:
                                FirstMaterialEnabled = true;
                                break;
                            case MaterialSlot.Two:
                                SecondMaterialEnabled = true;
                                break;
                            case MaterialSlot.There:
                                ThirdMaterialEnabled = true;
                                break;
                            case MaterialSlot.Four:
                                FourthMaterialEnabled = true;
                                break;
                        }
                        continue;
                    }
                    // An enabled class-0 slot without its material still shows that material's
                    // icon, tinted red with half alpha. It also sets the slot's Present property
                    // and blocks the percentage calculation for the whole block.
                    if (!slot.Value.Present)
                    {
                        available = false;
                        switch (slot.Key)
                        {
                            case MaterialSlot.One:
                                SetImage(FirstMaterialImageProperty, CoreBase.Game.Dictionary.Materials[slot.Value.MaterialId].Icon);
                                SetSlot1AvailableStatus(false);
                                FirstMaterialPresent = true;
                                break;
                            case MaterialSlot.Two:
                                SetImage(SecondMaterialImageProperty, CoreBase.Game.Dictionary.Materials[slot.Value.MaterialId].Icon);
                                SetSlot2AvailableStatus(false);
                                SecondMaterialPresent = true;
                                break;
                            case MaterialSlot.There:
                                SetImage(ThirdMaterialImageProperty, CoreBase.Game.Dictionary.Materials[slot.Value.MaterialId].Icon);
                                SetSlot3AvailableStatus(false);
                                ThirdMaterialPresent = true;
                                break;
                            case MaterialSlot.Four:
                                SetImage(FourthMaterialImageProperty, CoreBase.Game.Dictionary.Materials[slot.Value.MaterialId].Icon);
                                SetSlot4AvailableStatus(false);
                                FourthMaterialPresent = true;
                                break;
                        }
                        continue;
                    }
                    continue;
            }
        }

        // Second pass: counts how many slots hold each class. Class-0 slots match no case and add
        // nothing.
        foreach (var slot in enabledMaterials)
        {
            switch (slot.Value.ClassType)
            {
                case MaterialClassType.Simple:
                    simplePercentTemp++;
                    break;
                case MaterialClassType.Usual:
                    usualPercentTemp++;
                    break;
                case MaterialClassType.Unusual:
                    unusualPercentTemp++;
                    break;
                case MaterialClassType.Magic:
                    magicPercentTemp++;
                    break;
                case MaterialClassType.Epic:
                    epicPercentTemp++;
                    break;
                case MaterialClassType.Legendary:
                    legendaryPercentTemp++;
                    break;
            }
        }
        // Each class count is weighted by 32, 16, 8, 4, 2 or 1, from Simple down to Legendary.
        // Each share is that class's weighted count over the weighted total, times 100. Example: 2
        // Simple, 1 Usual and 1 Magic give 64 + 16 + 4 = 84, so Simple is 100*64/84, about 76.19;
        // Usual is 100*16/84, about 19.05; Magic is 100*4/84, about 4.76. With
        // no classed slot there is nothing to weight, so the chances are zeroed as below.
        if (available && simplePercentTemp + usualPercentTemp + unusualPercentTemp + magicPercentTemp + epicPercentTemp + legendaryPercentTemp > 0)
        {
            _simplePecent = 100*(simplePercentTemp*32/(simplePercentTemp*32 + usualPercentTemp*16 + unusualPercentTemp*8 + magicPercentTemp*4 + epicPercentTemp*2 + legendaryPercentTemp*1));
            _usualPecent = 100*(usualPercentTemp*16/(simplePercentTemp*32 + usualPercentTemp*16 + unusualPercentTemp*8 + magicPercentTemp*4 + epicPercentTemp*2 + legendaryPercentTemp*1));
            _unusualPecent = 100*(unusualPercentTemp*8/(simplePercentTemp*32 + usualPercentTemp*16 + unusualPercentTemp*8 + magicPercentTemp*4 + epicPercentTemp*2 + legendaryPercentTemp*1));
            _magicPecent = 100*(magicPercentTemp*4/(simplePercentTemp*32 + usualPercentTemp*16 + unusualPercentTemp*8 + magicPercentTemp*4 + epicPercentTemp*2 + legendaryPercentTemp*1));
            _epicPecent = 100*(epicPercentTemp*2/(simplePercentTemp*32 + usualPercentTemp*16 + unusualPercentTemp*8 + magicPercentTemp*4 + epicPercentTemp*2 + legendaryPercentTemp*1));
            _legendaryPecent = 100*(legendaryPercentTemp*1/(simplePercentTemp*32 + usualPercentTemp*16 + unusualPercentTemp*8 + magicPercentTemp*4 + epicPercentTemp*2 + legendaryPercentTemp*1));
            ShowPercentegeValue(100);
        }
        else
        {
            // When a material is lacking or no slot is classed, all chances become 0 and ShowPercentegeValue(0) leaves
            // every bar empty.
            _simplePecent = 0;
            _usualPecent = 0;
            _unusualPecent = 0;
            _magicPecent = 0;
            _epicPecent = 0;
            _legendaryPecent = 0;
            ShowPercentegeValue(0);
        }
    }

    /// <summary>
    /// Empties the chart without touching the stored percentages, so a later ShowPercentegeValue
    /// call redraws the same values.
    /// </summary>
    public void ResetDiagram()
    {
        _epicSprite.fillAmount = 0;
        _legendarySprite.fillAmount = 0;
        _magicSprite.fillAmount = 0;
        _unusualSprite.fillAmount = 0;
        _usualSprite.fillAmount = 0;
        _simpleSprite.fillAmount = 0;
    }

    /// <summary>
    /// Sets a slot's class background and material icon. The background path ends in the class's
    /// integer value, so a class with value 3 loads "materialClassBackground/material_background3".
    /// The class comes from EnabledMaterials[id] and the icon from the dictionary entry for
    /// materialId, so both must exist.
    /// </summary>
    public void SelectMaterial(MaterialSlot id, int materialId)
    {
        switch (id)
        {
            case MaterialSlot.One:
                SetImageFromResource(OneMaterialClassProperty, "materialClassBackground/material_background" + (int)EnabledMaterials[id].ClassType);
                SetImage(FirstMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
                break;
            case MaterialSlot.Two:
                SetImageFromResource(TwoMaterialClassProperty, "materialClassBackground/material_background" + (int)EnabledMaterials[id].ClassType);
                SetImage(SecondMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
                break;
            case MaterialSlot.There:
                SetImageFromResource(ThereMaterialClassProperty, "materialClassBackground/material_background" + (int)EnabledMaterials[id].ClassType);
                SetImage(ThirdMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
                break;
            case MaterialSlot.Four:
                SetImageFromResource(FourMaterialClassProperty, "materialClassBackground/material_background" + (int)EnabledMaterials[id].ClassType);
                SetImage(FourthMaterialImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
                break;
        }
    }

    /// <summary>
    /// Formats a resource amount for display, defaulting to the player's current city. A negative
    /// count is shown as 0, and the check for enough resources runs on the clamped value.
    /// </summary>
    protected string GetPriceValue(Braredex.Vikings.Server.API.Dictionary.ResourceType type, long count, CityData city = null)
    {
        if (city == null)
            city = CoreBase.Game.User.CurrentCity;
        if (count < 0)
            count = 0;

        var priceText = Helper.ConvertIntNumberToString(count);
        // When the city is short, the text is wrapped in an NGUI colour tag, and "[-]" closes it.
        // For example, 1500 silver becomes the colour code followed by the converted number and
        // "[-]".
        if (!DataHelper.IsResourcesEnough(type, count, city.Id))
            priceText = string.Format(GetNotEnoughSilverColor() + "{0}[-]", priceText);

        return priceText;
    }

    /// <summary>
    /// Virtual so a subclass can supply another colour code; it must stay an NGUI [RRGGBB] tag for
    /// the wrapping in GetPriceValue to render.
    /// </summary>
    protected virtual string GetNotEnoughSilverColor()
    {
        return "[FF0000]";
    }

    /// <summary>
    /// Draws the stacked chart with percent (0 to 100) scaling every share. Each bar fills from the
    /// top of the nearest lower non-zero bar plus its own share times percent/10000. Simple must be
    /// set first and each next class after the one below it, because GetLowerAmount reads the
    /// fillAmount just written. Traced with the example above at percent 100: Simple 0.7619, Usual
    /// 0.7619 + 0.1905 = 0.9524, Unusual 0, Magic 0.9524 + 0.0476 = 1.0, Epic and Legendary 0.
    /// </summary>
    protected virtual void ShowPercentegeValue(int percent)
    {
        _simpleSprite.fillAmount = GetLowerAmount(MaterialClassType.Simple, true, percent) + (float)(_simplePecent / 100.0 * percent) * 0.01f;
        _usualSprite.fillAmount = GetLowerAmount(MaterialClassType.Usual, true, percent) + (float)(_usualPecent / 100.0 * percent) * 0.01f;
        _unusualSprite.fillAmount = GetLowerAmount(MaterialClassType.Unusual, true, percent) + (float)(_unusualPecent / 100.0 * percent) * 0.01f;
        _magicSprite.fillAmount = GetLowerAmount(MaterialClassType.Magic, true, percent) + (float)(_magicPecent / 100.0 * percent) * 0.01f;
        _epicSprite.fillAmount = GetLowerAmount(MaterialClassType.Epic, true, percent) + (float)(_epicPecent / 100.0 * percent) * 0.01f;
        _legendarySprite.fillAmount = GetLowerAmount(MaterialClassType.Legendary, true, percent) + (float)(_legendaryPecent / 100.0 * percent) * 0.01f;
    }

    /// <summary>
    /// Finds where a bar's fill starts. When root is true (the bar being drawn), a zero share
    /// returns 0, so that bar stays empty. Otherwise it walks down the classes with root false,
    /// from Legendary through Epic, Magic, Unusual and Usual to Simple. It returns the current
    /// fillAmount of the first class with a non-zero share, or 0 once it passes Simple.
    /// </summary>
    private float GetLowerAmount(MaterialClassType type, bool root, int percent)
    {
        switch (type)
        {
            case MaterialClassType.Simple:
                if (_simplePecent == 0 && root)
                    return 0f;
                else if (_simplePecent != 0 && !root)
                    return _simpleSprite.fillAmount;
                else
                    return 0f;
            case MaterialClassType.Usual:
                if (_usualPecent == 0 && root)
                    return 0f;
                else if (_usualPecent != 0 && !root)
                    return _usualSprite.fillAmount;
                else
                    return GetLowerAmount(MaterialClassType.Simple, false, percent);
            case MaterialClassType.Unusual:
                if (_unusualPecent == 0 && root)
                    return 0f;
                else if (_unusualPecent != 0 && !root)
                    return _unusualSprite.fillAmount;
                else
                    return GetLowerAmount(MaterialClassType.Usual, false, percent);
            case MaterialClassType.Magic:
                if (_magicPecent == 0 && root)
                    return 0f;
                else if (_magicPecent != 0 && !root)
                    return _magicSprite.fillAmount;
                else
                    return GetLowerAmount(MaterialClassType.Unusual, false, percent);
            case MaterialClassType.Epic:
                if (_epicPecent == 0 && root)
                    return 0f;
                else if (_epicPecent != 0 && !root)
                    return _epicSprite.fillAmount;
                else
                    return GetLowerAmount(MaterialClassType.Magic, false, percent);
            case MaterialClassType.Legendary:
                if (_legendaryPecent == 0 && root)
                    return 0f;
                else if (_legendaryPecent != 0 && !root)
                    return _legendarySprite.fillAmount;
                else
                    return GetLowerAmount(MaterialClassType.Epic, false, percent);
            // A class outside the six named ones starts at 0.
            default:
                return 0f;
        }
    }

    /// <summary>
    /// Replaces the result icon with the icon of the armour in the given data, looked up by its id
    /// in the armour dictionary.
    /// </summary>
    public void SetResult(Data.ArmorData data)
    {
        SetImage(ResultMaterialImageProperty, CoreBase.Game.Dictionary.Armors[data.Id].IconURL);
    }

    /// <summary>
    /// Clears only the result's class background; the result icon is left as it was.
    /// </summary>
    public void ClearResult()
    {
        SetImageFromResource(ResultMaterialClassProperty, null);
    }
}

/// <summary>
/// One slot's state as passed to UpdatePercentage. ClassType 0 marks a slot without a classed
/// material. Enabled and Present decide whether a click raises ClickEvent, opens MaterialInfoPanel
/// or is ignored, and whether the chances can be shown.
/// </summary>
public class CraftSelectedMaterial
{
    public int MaterialId;
    public MaterialClassType ClassType;
    public int Count;
    public bool Enabled;
    public bool Present;

    public CraftSelectedMaterial(int materialId, MaterialClassType classType, int count, bool enabled, bool present)
    {
        MaterialId = materialId;
        ClassType = classType;
        Count = count;
        Enabled = enabled;
        Present = present;
    }
}
#pragma warning restore 612
#pragma warning restore 618
