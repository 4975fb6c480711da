/*
 * Drives a block that fuses four jewels of one type and class into one jewel of the next class,
 * paid either with runes or with money. UpdateJewels is the entry point: it stores the type, class
 * and count in fields that every click and event handler later reads, lights tiles, checks the
 * jewelry building's bonuses, and fills price, time and result texts through bindable properties.
 * Combine and donate clicks subscribe OnJewelAdded before asking the craft manager, and that
 * handler shows the result and unsubscribes itself. CreateControls must run before UpdateJewels,
 * since it builds the tiles and finds the buttons and tweens; Clean removes the subscriptions.
 */
using Dialogs;
using EZData;
using UnityEngine;
using Data;
using static Language;
using Helper = Client.Utils.Helper;
using Braredex.Vikings.Server.API.Dictionary;

public class JewelryCombinationBlock : DynamicControl
{
    /// <summary>
    /// Each private Property backs a public accessor for binding plus a plain value property that
    /// reads and writes through it.
    /// </summary>
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    private readonly Property<Texture2D> _privateClassProperty = new Property<Texture2D>();
    private readonly Property<string> _privateCombineResourceTextProperty = new Property<string>();
    private readonly Property<string> _privateCombineTimeTextProperty = new Property<string>();
    private readonly Property<string> _privateDonateTextProperty = new Property<string>();
    private readonly Property<string> _privateDonateTimeTextProperty = new Property<string>();
    private readonly Property<string> _privateResultNameProperty = new Property<string>();
    private readonly Property<bool> _privateResultVisibleProperty = new Property<bool>();
    private readonly Property<string> _privateResultClassNameProperty = new Property<string>();
    private readonly Property<string> _privateClassSpriteProperty = new Property<string>();
    /// <summary>
    /// Overlay for a queued craft; at most one exists, because AddProgress returns while it is set
    /// and only RemoveProgress clears it.
    /// </summary>
    private JewelryCombinationLayer _progress;
    protected UIButton _combineButton;
    protected UIButton _donateButton;
    protected UISprite _classSprite;
    protected UITexture _resultTexture;
    protected TweenAlpha _jewelTweenAlpha;
    protected TweenScale _jewelTweenScale;
    /// <summary>
    /// Filled by CreateControls in left-to-right order; UpdateTilesEnabling enables the first n
    /// entries by index.
    /// </summary>
    private readonly System.Collections.Generic.List<JewelryCombinationTile> _tiles = new System.Collections.Generic.List<JewelryCombinationTile>();

    /// <summary>
    /// These fields hold the source class, so prices, times, icons and events all use the class
    /// plus one, the class being produced.
    /// </summary>
    private MaterialClassType _currentClassType;
    private int _currentType;
    private int _currentCount;

    public event Parameter2Handler<int, MaterialClassType> NotEnoughtJewelsEvent;
    public event Parameter2Handler<int, MaterialClassType> MaxJewelClassEvent;
    /// <summary>
    /// Receives the type, the source class and the target class, which is the source plus one.
    /// </summary>
    public event Parameter3Handler<int, MaterialClassType, MaterialClassType> ReadyToCompineEvent;
    public event Parameter2Handler<int, MaterialClassType> BuildingLevelErrorEvent;
    public event Parameter2Handler<int, MaterialClassType> ResultEvent;

    public JewelryCombinationBlock () : base ("BuildingsPanel/Jewelry/Combination/Combination") {}

    public Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    public Property<Texture2D> ClassProperty
    {
        get { return _privateClassProperty; }
    }

    public Texture2D Class
    {
        get { return ClassProperty.GetValue(); }
        set { ClassProperty.SetValue(value); }
    }

    public Property<string> CombineResourceTextProperty
    {
        get
        {
            return _privateCombineResourceTextProperty;
        }
    }

    public string CombineResourceText
    {
        get
        {
            return CombineResourceTextProperty.GetValue();
        }
        set
        {
            CombineResourceTextProperty.SetValue(value);
        }
    }

    public Property<string> CombineTimeTextProperty
    {
        get { return _privateCombineTimeTextProperty; }
    }

    public string CombineTimeText
    {
        get { return CombineTimeTextProperty.GetValue(); }
        set { CombineTimeTextProperty.SetValue(value); }
    }
    
    public Property<string> DonateTextProperty
    {
        get { return _privateDonateTextProperty; }
    }

    public string DonateText
    {
        get { return DonateTextProperty.GetValue(); }
        set { DonateTextProperty.SetValue(value); }
    }

    public Property<string> DonateTimeTextProperty
    {
        get { return _privateDonateTimeTextProperty; }
    }

    public string DonateTimeText
    {
        get { return DonateTimeTextProperty.GetValue(); }
        set { DonateTimeTextProperty.SetValue(value); }
    }

    public Property<string> ResultNameProperty
    {
        get { return _privateResultNameProperty; }
    }

    public string ResultName
    {
        get { return ResultNameProperty.GetValue(); }
        set { ResultNameProperty.SetValue(value); }
    }

    public Property<bool> ResultVisibleProperty
    {
        get { return _privateResultVisibleProperty; }
    }

    public bool ResultVisible
    {
        get { return ResultVisibleProperty.GetValue(); }
        set { ResultVisibleProperty.SetValue(value); }
    }

    public Property<string> ResultClassNameProperty
    {
        get { return _privateResultClassNameProperty; }
    }

    public string ResultClassName
    {
        get { return ResultClassNameProperty.GetValue(); }
        set { ResultClassNameProperty.SetValue(value); }
    }

    public Property<string> ClassSpriteProperty
    {
        get { return _privateClassSpriteProperty; }
    }

    public string ClassSprite
    {
        get { return ClassSpriteProperty.GetValue(); }
        set { ClassSpriteProperty.SetValue(value); }
    }

    /// <summary>
    /// The tile becomes a child control and is also kept in _tiles, whose order decides which tiles
    /// light up first.
    /// </summary>
    protected void AddCombinationTile (Vector3 position)
    {
        var tile = new JewelryCombinationTile (position);
        AddChild (tile);
        _tiles.Add (tile);
    }

    /// <summary>
    /// Unsubscribes every manager handler this block may have added, including OnJewelAdded and
    /// OnResourcesChanged, and stops the helper wait registered under "scale".
    /// </summary>
    public override void Clean ()
    {
        base.Clean ();
        Game.CraftManager.JewelAdded -= OnJewelAdded;
        Game.CraftManager.JewelCraftChanged -= OnJewelCraftChanged;
        Game.CityManager.ResourcesChanged -= OnResourcesChanged;
        Game.BuildingManager.Changed -= BuildingChangedHadnler;

        Helper.StopWait ("scale");
    }

    // ============================================================================
    // methods
    // ============================================================================
    public void CombineClick ()
    {
        // JewelLevels is indexed by the target class; if runes fall short, the purchase panel
        // opens for that level's obtain options and no combine request is sent.
        var jewel = Game.Dictionary.Jewels[_currentType];

        var resourceCount = DataHelper.GetResourceCount (ResourceType.Rune);
        var price = jewel.JewelLevels [(int)_currentClassType + 1].ResourcePrice.Value;

        if (price > resourceCount) {
            PanelManager.OpenResourceBuyPanel (
                Game.User.CurrentCityId,
                jewel.GetObtainsByLevel ((int)_currentClassType + 1),
                1,
                1f
                );
            return;
        }

        // Removing before adding keeps OnJewelAdded subscribed at most once, however often the
        // button is clicked.
        Game.CraftManager.JewelAdded -= OnJewelAdded;
        Game.CraftManager.JewelAdded += OnJewelAdded;
        Game.CraftManager.CombineJewel (_currentType, ObtainType.Resource, _currentClassType + 1);
    }

    /// <summary>
    /// Only checks affordability: when the combine button is enabled and runes are short, it opens
    /// the purchase panel; it never sends a combine request.
    /// </summary>
    public void SilverClick ()
    {
        if (!_combineButton.isEnabled)
            return;

        var jewel = Game.Dictionary.Jewels[_currentType];

        var resourceCount = DataHelper.GetResourceCount (ResourceType.Rune);
        var price = jewel.JewelLevels [(int)_currentClassType + 1].ResourcePrice.Value;

        if (price > resourceCount)
        {
            PanelManager.OpenResourceBuyPanel (
                Game.User.CurrentCityId,
                jewel.GetObtainsByLevel((int)_currentClassType + 1),
                1,
                1f
                );
        }
    }

    /// <summary>
    /// Same check as SilverClick, but against the money price, opening the not-enough-money dialog
    /// when the balance is below it.
    /// </summary>
    public void GoldClick ()
    {
        if (!_donateButton.isEnabled)
            return;

        var jewel = Game.Dictionary.Jewels[_currentType];

        var money = Game.User.Money;
        var price = jewel.JewelLevels [(int)_currentClassType + 1].MoneyPrice.Value;

        if (price > money)
        {
            PanelManager.OpenNotEnoughtMoneyDialog (null, null, 0);
        }
    }

    public void DonateClick ()
    {
        // Money path of CombineClick: sends ObtainType.Gems and plays the finish sound right after
        // sending, before any JewelAdded arrives.
        var jewel = Game.Dictionary.Jewels[_currentType];

        var money = Game.User.Money;
        var price = jewel.JewelLevels [(int)_currentClassType + 1].MoneyPrice.Value;

        if (price > money) {
            PanelManager.OpenNotEnoughtMoneyDialog (null, null, 0);
            return;
        }

        Game.CraftManager.JewelAdded -= OnJewelAdded;
        Game.CraftManager.JewelAdded += OnJewelAdded;
        Game.CraftManager.CombineJewel (_currentType, ObtainType.Gems, _currentClassType + 1);

        SoundManager.Instance.PlaySoundByName ("gem_combine_finish", "gem_combine_finish");
    }

    public void InfoClick ()
    {
        // Only works while a result preview is shown; passes the target class and the dictionary
        // jewel to the information dialog.
        if (!ResultVisible)
            return;

        SoundManager.Instance.PlaySoundByName ("click_base", string.Empty);

        var data = new PanelData ();
        data.Set ("state", JewelryInformationDialog.JewelryInformationState.Information);
        data.Set ("class", _currentClassType + 1);
        data.Set ("jewel", Game.Dictionary.Jewels[_currentType]);

        PanelManager.Instance.OpenPanel (typeof (JewelryInformationDialog), data, -1f);
    }

    public void UpdateJewels (int type, MaterialClassType classtype, int count)
    {
        // ResetValues clears texts, disables buttons, enables all four tiles with no class and
        // drops the resource subscription, so each call starts from a blank state.
        ResetValues ();
        _currentCount = count;
        _currentClassType = classtype;
        _currentType = type;

        var jewel = Game.Dictionary.Jewels[type];

        // Legendary has no next class: every tile is disabled, values are reset again and
        // MaxJewelClassEvent is raised instead of showing prices.
        if (classtype == MaterialClassType.Legendary) {
            UpdateTilesEnabling (0, type, classtype);
            ResetValues ();

            if (MaxJewelClassEvent != null)
                MaxJewelClassEvent (type, classtype);
            return;
        }
        else
            UpdateTilesEnabling (count, type, classtype);

        // Four matches the tile count; for example, a count of 6 lights all four tiles and shows
        // prices, while a count of 3 lights three tiles and only previews the result.
        if (count >= 4) {
            if (!IsSuitableBuildingLevel ())
                return;

            if (ReadyToCompineEvent != null)
                ReadyToCompineEvent (type, classtype, classtype + 1);

            var jewelryBuilding = GetJewelryBuilding ();
            var factor = jewelryBuilding.Building.Levels [jewelryBuilding.Level].Bonuses [DictionaryInfo.BuildingBonusType.JewelryGemFusingSpeed];

            // Fusing speed shortens the base time; for example, a Time of 3600 with a bonus of 20
            // gives 3600 / 1.2 = 3000 seconds, and Ceil rounds any fraction up.
            int time = (int)Mathf.Ceil (jewel.JewelLevels [(int)classtype + 1].Time / (1f + factor / 100f));
            CombineTimeText = Helper.SecondsToString (time, " ");

            UpdateResources (jewel);

            var money = Game.User.Money;
            var price = jewel.JewelLevels [(int)classtype + 1].MoneyPrice.Value;

            // The money price always uses the normal text color, unlike the rune price, which
            // UpdateResources turns red when short.
            DonateText = ResourcesTextColor () + Helper.ConvertIntNumberToString(price) + "[-]";

            // The result texture is dimmed until the combine actually finishes.
            _resultTexture.alpha = 0.7f;
            SetResult (jewel);
            SetButtonsEnabled (true);

            // Keeps the rune price color current while prices are shown; ResetValues removes this
            // subscription on the next call.
            Game.CityManager.ResourcesChanged += OnResourcesChanged;
        }
        else {
            // Below four jewels the target is still previewed, and the building check runs only to
            // raise BuildingLevelErrorEvent; its result is discarded.
            SetResult (jewel);

            if (NotEnoughtJewelsEvent != null)
                NotEnoughtJewelsEvent (type, classtype);

            IsSuitableBuildingLevel ();
        }
    }

    /// <summary>
    /// Fails when the city has no jewelry building, when its level is absent from the dictionary,
    /// or when its JewelryMaxQuality bonus is below the target class index; for example, a bonus of
    /// 3 with source class 3 fails, because the target is 4.
    /// </summary>
    bool IsSuitableBuildingLevel ()
    {
        var jewelryBuilding = GetJewelryBuilding ();
        if (jewelryBuilding == null || !jewelryBuilding.Building.Levels.ContainsKey (jewelryBuilding.Level)) {
            if (BuildingLevelErrorEvent != null)
                BuildingLevelErrorEvent (_currentType, _currentClassType + 1);

            return false;
        }

        if (jewelryBuilding.Building.Levels [jewelryBuilding.Level].Bonuses[DictionaryInfo.BuildingBonusType.JewelryMaxQuality] < (int)_currentClassType + 1) {
            ResetValues ();
            if (BuildingLevelErrorEvent != null)
                BuildingLevelErrorEvent (_currentType, _currentClassType + 1);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Recolors the rune cost red when the player holds fewer runes than the target level costs,
    /// otherwise uses ResourcesTextColor.
    /// </summary>
    void UpdateResources (DictionaryInfo.Jewel jewel)
    {
        var currentCount = DataHelper.GetResourceCount (ResourceType.Rune);
        var cost = jewel.JewelLevels [(int)_currentClassType + 1].ResourcePrice.Value;
        if (cost > currentCount) {
            CombineResourceText = "[FF0000]" + Helper.ConvertIntNumberToString(cost) + "[-]";
        }
        else
            CombineResourceText = ResourcesTextColor () + Helper.ConvertIntNumberToString(cost) + "[-]";
    }

    /// <summary>
    /// Returns the first Jewelry building met while iterating the current city's buildings, or null
    /// if there is none.
    /// </summary>
    BuildingData GetJewelryBuilding ()
    {
        foreach (var item in Game.User.CurrentCity.Buildings) {
            if (item.Value.Building.Type == DictionaryInfo.BuildingType.Jewelry)
                return item.Value;
        }

        return null;
    }

    /// <summary>
    /// Tile i is enabled when i &lt; enabledTiles, so 0 disables all tiles and 4 or more enables
    /// all four.
    /// </summary>
    void UpdateTilesEnabling (int enabledTiles, int type, MaterialClassType classtype)
    {
        for (int i = 0; i < _tiles.Count; i++)
            _tiles [i].SetEnabled (i < enabledTiles, type, classtype);
    }

    /// <summary>
    /// Calls ResetJewelAnimation, which dereferences the tweens without a null check, so
    /// CreateControls must have found them first.
    /// </summary>
    public void ResetValues ()
    {
        CombineTimeText = Helper.SecondsToString (0, " ");
        DonateTimeText = Helper.SecondsToString (0, " ");

        DonateText = ResourcesTextColor() + "0";
        CombineResourceText = ResourcesTextColor () + "0";

        ResultName = string.Empty;
        ResultClassName = string.Empty;

        ResultVisible = false;

        ResetJewelAnimation ();

        SetButtonsEnabled (false);
        ClearResultImages ();
        // Enables all four tiles with type 0 and the Undefined class.
        UpdateTilesEnabling (4, 0, MaterialClassType.Undefined);

        Game.CityManager.ResourcesChanged -= OnResourcesChanged;
    }

    protected virtual void SetButtonsEnabled (bool enabled)
    {
        // Does nothing until CreateControls has found both buttons.
        if(_combineButton == null || _donateButton == null)
            return;

        if (!enabled) {
            _combineButton.isEnabled = false;
            _donateButton.isEnabled = false;
        }
        else
        {
            _combineButton.isEnabled = true;
            _donateButton.isEnabled = true;
        }
    }

    /// <summary>
    /// Clears the result icon, class texture and sprite name, and sets the class sprite fully
    /// transparent.
    /// </summary>
    protected virtual void ClearResultImages()
    {
        SetImage (ImageProperty, null, false);
        SetImageFromResource (ClassProperty, null, false, false);
        ClassSprite = null;

        if (_classSprite != null)
            _classSprite.color = new Color (0, 0, 0, 0);
    }

    protected override void CreateControls ()
    {
        base.CreateControls ();

        // Two tiles on the left and two on the right of the result element, all at the same
        // height.
        AddCombinationTile (new Vector3 (-270f, 87f));
        AddCombinationTile (new Vector3 (-148f, 87f));
        AddCombinationTile (new Vector3 ( 143f, 87f));
        AddCombinationTile (new Vector3 ( 265f, 87f));

        Game.CraftManager.JewelCraftChanged += OnJewelCraftChanged;

        _combineButton = Instance.transform.Find ("Combine").GetComponent <UIButton>();
        _donateButton = Instance.transform.Find ("Donate").GetComponent <UIButton> ();

        _classSprite = Instance.transform.Find ("ResultElement/MaterialClass").GetComponent <UISprite>();
        _jewelTweenAlpha = Instance.transform.Find ("ResultElement/Texture").GetComponent <TweenAlpha> ();
        _jewelTweenScale = Instance.transform.Find ("ResultElement/Texture").GetComponent <TweenScale> ();
        _resultTexture = Instance.transform.Find ("ResultElement/Texture").GetComponent <UITexture> ();


        // ResetValues needs the tweens found above; CheckCraft then restores the overlay for a
        // craft that is already queued.
        ResetValues ();
        CheckCraft ();

        Game.BuildingManager.Changed += BuildingChangedHadnler;
    }

    /// <summary>
    /// NGUI color tag that opens normal price text; subclasses can override it.
    /// </summary>
    protected virtual string ResourcesTextColor ()
    {
        return "[FFE49C]";
    }

    /// <summary>
    /// Queue entries store a 1-based Id and the target class, so subtracting 1 gives the dictionary
    /// index and the source class. Only the first entry gets an overlay, yet the fields end up
    /// holding the values of the last entry.
    /// </summary>
    protected void CheckCraft ()
    {
        foreach (var item in Game.User.JewelCraftQueue) {
            _currentType = item.Value.Id - 1;
            _currentClassType = (MaterialClassType)(item.Value.ClassType - 1);

            AddProgress (item.Key);
        }
    }

    /// <summary>
    /// Add creates the overlay and Remove deletes it; Update needs no change.
    /// </summary>
    protected void OnJewelCraftChanged (UpdateTypes type, string data)
    {
        switch (type) {
        case UpdateTypes.Add:
            AddProgress (data);
            break;

        case UpdateTypes.Update:
            // nothing to do
            break;

        case UpdateTypes.Remove:
            RemoveProgress ();
            break;
        }
    }

    private void RemoveProgress ()
    {
        if (_progress != null) {
            _progress.Clean ();
            _progress = null;
        }
    }

    /// <summary>
    /// The overlay is added to Parent rather than to this block, sized with PreferableSize and
    /// labeled with the target class.
    /// </summary>
    private void AddProgress (string key)
    {
        if (_progress != null)
            return;

        _progress = new JewelryCombinationLayer (Game.User.JewelCraftQueue[key], PreferableSize, _currentClassType + 1);
        Parent.AddChild (_progress);
        Parent.Update ();
    }

    void OnResourcesChanged ()
    {
        UpdateResources (Game.Dictionary.Jewels[_currentType]);
    }

    /// <summary>
    /// Returns at once if the added jewel data already lists the current source class. Otherwise it
    /// shows the result, disables tiles and buttons, raises ResultEvent with the target class,
    /// unsubscribes and plays the completion animation.
    /// </summary>
    void OnJewelAdded (JewelData data)
    {
        var jewel = Game.Dictionary.Jewels[data.Type];

        if(data.Classes.ContainsKey(_currentClassType))
            return;

        SetResult(jewel);
        UpdateTilesEnabling (0, 0, MaterialClassType.Undefined);
        SetButtonsEnabled (false);

        if (ResultEvent != null)
            ResultEvent (jewel.Id, _currentClassType + 1);

        Game.CraftManager.JewelAdded -= OnJewelAdded;

        PlayJewelCompleteAnimation ();
    }

    /// <summary>
    /// Shows the target-class icon, colors the class sprite from the class's hex color, and takes
    /// the class name from Forge_Dialog.Material_Types at the target class index.
    /// </summary>
    private void SetResult(DictionaryInfo.Jewel jewel)
    {
        SetImage(ImageProperty, jewel.GetIconByLevel((int)_currentClassType + 1), false);

        Color color;
        NguiColorBinding.HexToColor (DataHelper.GetMaterialClassTypeColor (_currentClassType + 1), out color);
        if(_classSprite != null)
            _classSprite.color = color;
        SetJewelClass (_currentClassType + 1);

        ResultVisible = true;

        ResultName = jewel.Name;
        ResultClassName = (string)Forge_Dialog.Material_Types[(int)_currentClassType + 1];
    }

    /// <summary>
    /// Maps each listed class to a sprite name; any class not listed leaves ClassSprite unchanged.
    /// </summary>
    protected virtual void SetJewelClass(MaterialClassType classType)
    {
        switch(classType)
        {
            case MaterialClassType.Simple: ClassSprite = "Simple"; break;
            case MaterialClassType.Usual: ClassSprite = "Usual"; break;
            case MaterialClassType.Unusual: ClassSprite = "Unusual"; break;
            case MaterialClassType.Magic: ClassSprite = "Magic"; break;
            case MaterialClassType.Epic: ClassSprite = "Legendary"; break;
            case MaterialClassType.Legendary: ClassSprite = "Epic"; break;
        }
    }


    /// <summary>
    /// Ignores removals, and also an empty or Legendary selection, which has no next level. Only
    /// the first changed jewelry building recomputes the time, using the formula from UpdateJewels.
    /// </summary>
    protected void BuildingChangedHadnler (UpdateTypes type, int cityId, System.Collections.Generic.List<string> keys)
    {
        if (type == UpdateTypes.Remove)
            return;

        if (_currentClassType == MaterialClassType.Legendary || _currentClassType == MaterialClassType.Undefined)
            return;

        for (int i = 0; i < keys.Count; i++) {
            var buildingData = DataHelper.GetBuildingData (keys [i]);
            if (buildingData.Building.Type == DictionaryInfo.BuildingType.Jewelry) {
                var jewel = Game.Dictionary.Jewels [_currentType];
                var factor = buildingData.Building.Levels [buildingData.Level].Bonuses[DictionaryInfo.BuildingBonusType.JewelryGemFusingSpeed];

                int time = (int)Mathf.Ceil (jewel.JewelLevels [(int)_currentClassType + 1].Time / (1f + factor / 100f));

                CombineTimeText = Helper.SecondsToString (time, " ");
                break;
            }
        }
    }

    /// <summary>
    /// Idle pulse: alpha swings between 0.8 and 0.5 and scale between 1 and 0.9, ping-ponging
    /// linearly over 2 seconds. A running scale tween is stopped and its scale restored first.
    /// </summary>
    void ResetJewelAnimation ()
    {
        if (_jewelTweenScale.isActiveAndEnabled) {
            _jewelTweenAlpha.enabled = false;
            _jewelTweenScale.enabled = false;
            _jewelTweenScale.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
        }

        _jewelTweenAlpha.Reset (0f);
        _jewelTweenScale.Reset (0f);

        _jewelTweenAlpha.from = 0.8f;
        _jewelTweenAlpha.to = 0.5f;
        _jewelTweenAlpha.duration = 2f;
        _jewelTweenAlpha.style = UITweener.Style.PingPong;
        _jewelTweenAlpha.method = UITweener.Method.Linear;

        _jewelTweenScale.from = new Vector3 (1f, 1f, 1f);
        _jewelTweenScale.to = new Vector3 (0.9f, 0.9f, 0.9f);
        _jewelTweenScale.duration = 2f;
        _jewelTweenScale.style = UITweener.Style.PingPong;
        _jewelTweenScale.method = UITweener.Method.Linear;

        _jewelTweenAlpha.enabled = true;
        _jewelTweenScale.enabled = true;
    }

    /// <summary>
    /// Completion effect: the texture starts at 0.7 alpha, alpha eases once from 0.8 to 1 over 1.5
    /// seconds, and scale grows to 1.3 and back in 0.75 seconds each way.
    /// </summary>
    private void PlayJewelCompleteAnimation ()
    {
        if (_jewelTweenAlpha == null || _jewelTweenScale == null || _resultTexture == null)
            return;

        _resultTexture.color = new Color (1f, 1f, 1f, 0.7f);
        _jewelTweenScale.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);

        _jewelTweenAlpha.Reset (0f);
        _jewelTweenScale.Reset (0f);

        _jewelTweenAlpha.from = 0.8f;
        _jewelTweenAlpha.to = 1f;
        _jewelTweenAlpha.duration = 1.5f;
        _jewelTweenAlpha.style = UITweener.Style.Once;
        _jewelTweenAlpha.method = UITweener.Method.EaseOut;

        _jewelTweenScale.from = new Vector3 (1f, 1f, 1f);
        _jewelTweenScale.to = new Vector3 (1.3f, 1.3f, 1.3f);
        _jewelTweenScale.duration = 0.75f;
        _jewelTweenScale.style = UITweener.Style.PingPong;
        _jewelTweenScale.method = UITweener.Method.EaseOut;

        _jewelTweenAlpha.enabled = true;
        _jewelTweenScale.enabled = true;

        // Waits one full scale round trip (0.75 × 2 = 1.5 seconds), then stops the tweens. It
        // checks that the method is still EaseOut, because ResetJewelAnimation switches the tweens
        // to Linear, and the idle pulse must not be stopped.
        Helper.Wait (_jewelTweenScale.duration * 2f, delegate {
            if ((bool) _jewelTweenAlpha && _jewelTweenScale.method == UITweener.Method.EaseOut) {
                _jewelTweenAlpha.enabled = false;
                _jewelTweenScale.enabled = false;
                _jewelTweenScale.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
            }
        }, null);
    }
}
