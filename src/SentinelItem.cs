/*
 * One row of the sentinel search list for a single LocationData. The constructor and UpdateData
 * wrap the data in a WorldLocationData. CreateControls sets the kingdom, bonus-lair and shield
 * flags, then calls UpdateItem. UpdateItem rebuilds the type-specific SentinelLocation child, then
 * sets the link, distance, level, image and owner state. On each rebuild the old child is cleaned
 * before a new one is chosen by location type, which stops its countdowns. GoToPoint moves the
 * kingdom view to the location's point.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

using System.Globalization;
using UnityEngine;

public class SentinelItem : DynamicControl
{

    #region Variables

    /// <summary>
    /// Cached on first successful lookup through InnerContent.
    /// </summary>
    private GameObject _innerContent;
    private WorldLocationData _worldLocationData;
    /// <summary>
    /// The current type-specific child. It is null before the first build and after a rebuild for a
    /// type the switch does not handle.
    /// </summary>
    private SentinelLocation _locationContent;

    #endregion

    #region Events

    public event EmptyHandler OnUpdateItemData;

    #endregion

    #region Construct/Destroy

    /// <summary>
    /// Only wraps the data. Controls are built later, in CreateControls.
    /// </summary>
    public SentinelItem(LocationData locationData)
        : base("BuildingsPanel/Sentinel/SearchTab/Item/SentinelItem")
    {
        _worldLocationData = GetWorldLocationData(locationData);
    }


    #endregion

    #region Methods

    /// <summary>
    /// Reruns UpdateItem with new data, but the kingdom, bonus-lair and shield flags set in
    /// CreateControls keep their values from creation.
    /// </summary>
    public void UpdateData(LocationData locationData)
    {
        _worldLocationData = GetWorldLocationData(locationData);

        UpdateItem();
    }

    public virtual void UpdateLinkText()
    {
        LinkText = Helper.CoordToUIString(_worldLocationData.Data.Point, true);
    }

    /// <summary>
    /// The location content is built first, so the child's State exists before LocationOwnerState
    /// is read at the end.
    /// </summary>
    private void UpdateItem()
    {
        CreateLocationContent();

        UpdateLinkText();

        // Distance to the user's current city is rounded with Mathf.RoundToInt, which sends halves
        // to the even integer: 12.5 becomes 12 and 13.5 becomes 14.
        DistanceText = string.Format(Language.WatchTower_Dialog.Distance, Mathf.RoundToInt(_worldLocationData.Data.Point.DistanceTo(CoreBase.Game.User.CurrentCity.Point)));

        // For cities the level shown is the owner's city level. For other types it is the
        // location's own level.
        if (_worldLocationData.Data.Type == LocationType.City)
        {
            LevelText = _worldLocationData.Data.User.CityLevel.ToString(CultureInfo.InvariantCulture);
        }
        else
        {
            LevelText = _worldLocationData.Data.Level.ToString(CultureInfo.InvariantCulture);
        }

        UpdateIcon();

        // When no child was created, LocationOwnerState keeps its previous value.
        if (_locationContent != null)
        {
            LocationOwnerState = (int)_locationContent.State;
        }

    }

    public void GoToPoint()
    {
        CoreBase.Game.KingdomManager.NavigateToLocation(_worldLocationData.Data.Point, true);
    }


    #endregion

    #region Properties

    #region Image

    private readonly Property<UnityEngine.Texture2D> _privateImageProperty = new Property<UnityEngine.Texture2D>();
    public Property<UnityEngine.Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    public UnityEngine.Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set
        {
            ImageProperty.SetValue(value);
        }
    }

    #endregion

    #region LevelText

    private readonly Property<string> _privateLevelTextProperty = new Property<string>();
    public Property<string> LevelTextProperty
    {
        get { return _privateLevelTextProperty; }
    }

    public string LevelText
    {
        get { return LevelTextProperty.GetValue(); }
        set
        {
            LevelTextProperty.SetValue(value);
        }
    }

    #endregion

    #region LinkText

    private readonly Property<string> _privateLinkTextProperty = new Property<string>();
    public Property<string> LinkTextProperty
    {
        get { return _privateLinkTextProperty; }
    }

    public string LinkText
    {
        get { return LinkTextProperty.GetValue(); }
        set
        {
            LinkTextProperty.SetValue(value);
        }
    }

    #endregion

    #region DistanceText

    private readonly Property<string> _privateDistanceTextProperty = new Property<string>();
    public Property<string> DistanceTextProperty
    {
        get { return _privateDistanceTextProperty; }
    }

    public string DistanceText
    {
        get { return DistanceTextProperty.GetValue(); }
        set
        {
            DistanceTextProperty.SetValue(value);
        }
    }

    #endregion

    private readonly Property<int> _privateLocationOwnerStateProperty = new Property<int>();
    public Property<int> LocationOwnerStateProperty
    {
        get { return _privateLocationOwnerStateProperty; }
    }

    public int LocationOwnerState
    {
        get { return LocationOwnerStateProperty.GetValue(); }
        set
        {
            LocationOwnerStateProperty.SetValue(value);
        }
    }


    private readonly Property<UnityEngine.Texture2D> _privateCityIconProperty = new Property<UnityEngine.Texture2D>();
    public Property<UnityEngine.Texture2D> CityIconProperty
    {
        get { return _privateCityIconProperty; }
    }

    public UnityEngine.Texture2D CityIcon
    {
        get { return CityIconProperty.GetValue(); }
        set
        {
            CityIconProperty.SetValue(value);
        }
    }


    private readonly Property<string> _privateProgressStringProperty = new Property<string>();
    public Property<string> ProgressStringProperty
    {
        get { return _privateProgressStringProperty; }
    }

    public string ProgressString
    {
        get { return ProgressStringProperty.GetValue(); }
        set
        {
            ProgressStringProperty.SetValue(value);
        }
    }
    
    private readonly Property<bool> _privateIsEnemyKingdomProperty = new Property<bool>();
    public Property<bool> IsEnemyKingdomProperty
    {
        get { return _privateIsEnemyKingdomProperty; }
    }

    public bool IsEnemyKingdom
    {
        get { return IsEnemyKingdomProperty.GetValue(); }
        set
        {
            IsEnemyKingdomProperty.SetValue(value);
        }
    }
    
    private readonly Property<bool> _privateIsFriendlyKingdomProperty = new Property<bool>();
    public Property<bool> IsFriendlyKingdomProperty
    {
        get { return _privateIsFriendlyKingdomProperty; }
    }

    public bool IsFriendlyKingdom
    {
        get { return IsFriendlyKingdomProperty.GetValue(); }
        set
        {
            IsFriendlyKingdomProperty.SetValue(value);
        }
    }
    
    private readonly Property<bool> _privateIsBonusGoldLairProperty = new Property<bool>();
    public Property<bool> IsBonusGoldLairProperty
    {
        get { return _privateIsBonusGoldLairProperty; }
    }

    public bool IsBonusGoldLair
    {
        get { return IsBonusGoldLairProperty.GetValue(); }
        set
        {
            IsBonusGoldLairProperty.SetValue(value);
        }
    }

    private readonly Property<bool> _privateIsUnderShieldProperty = new Property<bool>();
    public Property<bool> IsUnderShieldProperty
    {
        get { return _privateIsUnderShieldProperty; }
    }

    public bool IsUnderShield
    {
        get { return IsUnderShieldProperty.GetValue(); }
        set
        {
            IsUnderShieldProperty.SetValue(value);
        }
    }



    /// <summary>
    /// The lookup is retried on each get until it succeeds. It returns null without caching while
    /// Instance is null.
    /// </summary>
    public GameObject InnerContent
    {
        get
        {
            if (_innerContent == null && Instance != null)
            {
                _innerContent = Instance.transform.Find("Background").gameObject;
            }
            return _innerContent;
        }
    }


    #endregion

    #region Protected methods

    /// <summary>
    /// Kingdom flags compare the Z coordinate of the other user's city phantom with the user's own
    /// phantom, or with the current city's Z when the user has none. Own phantom Z 3 against theirs
    /// at 3 marks friendly, and against 5 marks enemy. Without an own phantom, an equal Z sets
    /// neither flag. The flags are only ever set to true here, never reset.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();

        if (_worldLocationData.Data.Type == LocationType.City)
        {
			if (_worldLocationData.Data.User != null && _worldLocationData.Data.User.CityPhantom != null)
			{
				if (CoreBase.Game.User.CurrentCity.CityPhantom != null)
				{
					if (_worldLocationData.Data.User.CityPhantom.Point.Z != CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z)
					{
						IsEnemyKingdom = true;
					}
					else
					{
						IsFriendlyKingdom = true;
					}
				}
				else if (CoreBase.Game.User.CurrentCity.Point.Z != _worldLocationData.Data.User.CityPhantom.Point.Z)
				{
					IsEnemyKingdom = true;
				}
			}
        }

        IsBonusGoldLair = _worldLocationData.Data.Type == LocationType.BonusGoldLair;
        // A null Boosts map counts as not shielded.
        IsUnderShield =  _worldLocationData.Data.Boosts != null && _worldLocationData.Data.Boosts.ContainsKey(BoostType.UnderShield);

        UpdateItem();
    }

    /// <summary>
    /// Cleans and drops the previous child before choosing a new one. A City resolves a
    /// CityLocation, raw fields, forts and production types resolve a ResourceLocation from
    /// IoCSetup, and a Monster is constructed directly. For any other type it returns with no child
    /// and skips Update.
    /// </summary>
    protected virtual void CreateLocationContent()
    {
        if (_locationContent != null)
        {
            _locationContent.Clean();
            _locationContent = null;
        }
        switch (_worldLocationData.Data.Type)
        {
            case LocationType.City:
                _locationContent = IoCSetup.Resolve<CityLocation>(_worldLocationData);
                break;
            case LocationType.StoneField:
            case LocationType.WoodField:
            case LocationType.FoodField:
            case LocationType.SilverField:
            case LocationType.MetalField:
            case LocationType.GoldLair:
            case LocationType.Fort:
            case LocationType.Mines:
            case LocationType.Metallurgy:
            case LocationType.SilverPit:
            case LocationType.StoneQuarry:
            case LocationType.WoodCutting:
            case LocationType.GardensUnderTheMushroomTrees:
            case LocationType.BonusGoldLair:
                _locationContent = IoCSetup.Resolve<ResourceLocation>(_worldLocationData);
                break;
            case LocationType.Monster:
                _locationContent = new MonsterLocation(_worldLocationData);
                break;
            default:
                return;
        }

        // The child is attached and Update is called only after a child was created.
        AddChild(_locationContent);
        Update();
    }

    /// <summary>
    /// The image source depends on the location: a monster's preview URL (skipped if the monster
    /// lookup returns null), a monster resource location's lair preview, or else the path from
    /// DataHelper.
    /// </summary>
    private void UpdateIcon()
    {
        var locationType = _worldLocationData.Data.Type;

        if (locationType == LocationType.Monster)
        {
            var monster = CoreBase.Game.CompetitionsManager.GetMonsterInformation(_worldLocationData.Data.MonsterId, _worldLocationData.Data.MonsterTimeId);
            if (monster != null)
            {
                SetImage(ImageProperty, monster.PreviewUrl, false);
            }
        }
        else if (DataHelper.IsMonsterResourceLocation(_worldLocationData))
        {
            SetImage(ImageProperty, _worldLocationData.Data.LairPreview, false);
        }
        else
        {
            SetImage(ImageProperty, DataHelper.GetLocationIconPath(_worldLocationData), false);
        }
    }

    /// <summary>
    /// Builds a new wrapper on each call from the location's own point and the data, so every
    /// rebuild reads the latest LocationData.
    /// </summary>
    private WorldLocationData GetWorldLocationData(LocationData locationData)
    {
        return new WorldLocationData(locationData.Point, locationData, 0);
    }


    #endregion

}
