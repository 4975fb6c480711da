/*
 * Renders one saved map bookmark as a row in the bookmarks list, in one of two modes chosen by the
 * "forMail" flag of the control's bound data. In normal mode the map moves to the bookmarked
 * point. In mail mode the point goes to the mail manager and the panel closes. CreateControls
 * fills the bound EZData properties once and then loads the icon. The kingdom label gets a
 * separate colour while a kingdom competition runs and the bookmark lies in the enemy kingdom but
 * the player's city does not. Virtual hooks let subclasses change the icon path and both colour
 * prefixes.
 */
using System;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class BookmarkItem : DynamicControl
{
    private readonly BookmarkData _data;
    /// <summary>
    /// Copy of the "forMail" flag that is read in CreateControls. Both go handlers branch on it, so
    /// it must be set before any click arrives.
    /// </summary>
    private bool _forMail;

    private GameObject _innerContent;

    private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privatePositionProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateEditBtnTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateRemoveBtnTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateGoBtnTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<bool> _privateForMailProperty = new EZData.Property<bool>();

    private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();

    private readonly EZData.Property<int> _privateBookmarkTypeProperty = new EZData.Property<int>();

    private readonly EZData.Property<string> _privateKingdomNameProperty = new EZData.Property<string>();

    /// <summary>
    /// NGUI colour prefixes. Every kingdom label built with them is closed by "[-]", so the colour
    /// does not spill into the text that follows.
    /// </summary>
    private const string EnemyKingdom = "[FF1C04]";

    private const string MyKingdom = "[FFE49C]";

    public BookmarkItem(BookmarkData data) 
        : base("BookmarksPanel/BookmarkItem")
    {
        _data = data;
    }

    public EZData.Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

    public EZData.Property<string> PositionProperty
    {
        get { return _privatePositionProperty; }
    }

    public string Position
    {
        get { return PositionProperty.GetValue(); }
        set { PositionProperty.SetValue(value); }
    }

    public EZData.Property<string> EditBtnTextProperty
    {
        get { return _privateEditBtnTextProperty; }
    }

    public string EditBtnText
    {
        get { return EditBtnTextProperty.GetValue(); }
        set { EditBtnTextProperty.SetValue(value); }
    }

    public EZData.Property<string> RemoveBtnTextProperty
    {
        get { return _privateRemoveBtnTextProperty; }
    }

    public string RemoveBtnText
    {
        get { return RemoveBtnTextProperty.GetValue(); }
        set { RemoveBtnTextProperty.SetValue(value); }
    }

    public EZData.Property<string> GoBtnTextProperty
    {
        get { return _privateGoBtnTextProperty; }
    }

    public string GoBtnText
    {
        get { return GoBtnTextProperty.GetValue(); }
        set { GoBtnTextProperty.SetValue(value); }
    }

    public EZData.Property<bool> ForMailProperty
    {
        get { return _privateForMailProperty; }
    }

    public bool ForMail
    {
        get { return ForMailProperty.GetValue(); }
        set { ForMailProperty.SetValue(value); }
    }

    public EZData.Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    public EZData.Property<int> BookmarkTypeProperty
    {
        get { return _privateBookmarkTypeProperty; }
    }

    public int BookmarkType
    {
        get { return BookmarkTypeProperty.GetValue(); }
        set { BookmarkTypeProperty.SetValue(value); }
    }

    public EZData.Property<string> KingdomNameProperty
    {
        get { return _privateKingdomNameProperty; }
    }

    public string KingdomName
    {
        get { return KingdomNameProperty.GetValue(); }
        set { KingdomNameProperty.SetValue(value); }
    }

    /// <summary>
    /// Opens the edit dialog with the bookmarked user location wrapped in a fresh
    /// WorldLocationData. It returns without doing anything when the bookmark has no user or no
    /// location.
    /// </summary>
    public void EditBtnClick()
    {
        if(_data.User == null || _data.User.Location == null) return;
        var tempData = new WorldLocationData(_data.User.Location.Point, _data.User.Location, 0f);
        PanelManager.ShowWorldLocationEditBookmarkDialog(tempData, true);
    }

    public void RemoveBtnClick()
    {
        PanelManager.ShowRemoveBookmark(_data.Key);
    }

    public void GoBtnClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        if (!_forMail)
            CoreBase.Game.KingdomManager.NavigateToLocation(_data.Point);
        else
        {
            CoreBase.Game.MailManager.SelectBookmark(_data.Point);
            PanelManager.Back();
        }
    }

    /// <summary>
    /// Same as GoBtnClick, except that normal-mode navigation passes true as the extra argument.
    /// This lets the title text and the button navigate differently.
    /// </summary>
    public void GoTxtClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        if (!_forMail)
            CoreBase.Game.KingdomManager.NavigateToLocation(_data.Point, true);
        else
        {
            CoreBase.Game.MailManager.SelectBookmark(_data.Point);
            PanelManager.Back();
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        var isEnemyKingdom = false;

        // The bookmark's kingdom is the Z of its user's city phantom when one exists, otherwise
        // the Z of its location.
        var pointZ = _data.User.CityPhantom != null ? _data.User.CityPhantom.Point.Z : _data.User.Location.Point.Z;
        // Enemy colouring is considered only while a kingdom competition runs and the bookmarked
        // kingdom is the competition's enemy kingdom.
        if (CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive &&
            pointZ == CoreBase.Game.CompetitionsManager.EnemyKingdomId && _data.User != null)
        {
            // The player's kingdom is taken the same way: the phantom's Z when the current city
            // has a phantom, otherwise the city's own Z. The bookmark counts as enemy only when
            // the two Zs differ, so a bookmark in the enemy kingdom keeps the normal colour while
            // the player's city is there too.
            var myCity = CoreBase.Game.User.CurrentCity;

            if (_data.User.CityPhantom != null)
            {
                if (myCity.CityPhantom != null)
                {
                    if (_data.User.CityPhantom.Point.Z != myCity.CityPhantom.Point.Z)
                    {
                        isEnemyKingdom = true;
                    }
                }
                else if (myCity.Point.Z != _data.User.CityPhantom.Point.Z)
                {
                    isEnemyKingdom = true;
                }
            }
            else
            {
                if (myCity.CityPhantom != null)
                {
                    if (_data.User.Location.Point.Z != myCity.CityPhantom.Point.Z)
                    {
                        isEnemyKingdom = true;
                    }
                }
                else if (myCity.Point.Z != _data.User.Location.Point.Z)
                {
                    isEnemyKingdom = true;
                }
            }
        }
        else
        {
            KingdomName = GetMyKingdomColor() +
                CoreBase.Game.KingdomManager.KingdomsById[_data.Point.Z].Name + " #" + _data.Point.Z + "[-]";
        }

        // The label is colour + kingdom name + " #" + id + "[-]". For example, Z 12 in a kingdom
        // named North gives "[FFE49C]North #12[-]". The enemy label takes its id from the user's
        // location, and the normal label takes it from the bookmark point.
        if (isEnemyKingdom)
            KingdomName = GetEnemyKingdomColor() +
                CoreBase.Game.KingdomManager.KingdomsById[_data.User.Location.Point.Z].Name + " #" +
                _data.User.Location.Point.Z + "[-]";
        else
            KingdomName = GetMyKingdomColor() + CoreBase.Game.KingdomManager.KingdomsById[_data.Point.Z].Name + " #" +
                          _data.Point.Z + "[-]";

        // The mode comes from the control's bound data, not from BookmarkData. The property copy
        // drives the bound UI.
        _forMail = Data.Get<bool>("forMail");
        ForMail = _forMail;
        // A user-entered description wins. With an empty one, the title comes from the location
        // type. Monsters use their name in the current language and fall back to the localized
        // location name at index 1 when the monster is unknown or has no name in that language.
        if (_data.Description.Length == 0)
        {
            if (_data.User.Location.Type == LocationType.City)
            {
                Title = Language.Stronghold_Dialog.City;
            }
            else if (_data.User.Location.Type == LocationType.Monster)
            {
                var monster = CoreBase.Game.CompetitionsManager.GetMonsterInformation(_data.MonsterId,
                    _data.MonsterTimeId);

                if (monster == null)
                    Title = (string) Language.Locations.Name[1];
                else
                    Title = monster.Names.ContainsKey(LanguageInitializer.currentLang)
                        ? monster.Names[LanguageInitializer.currentLang]
                        : Title = (string) Language.Locations.Name[1];
            }
            else
                Title = (string) Language.Locations.Name[(int) _data.User.Location.Type];
        }
        else
        {
            Title = _data.Description;
        }
        Position = Helper.CoordToUIString(_data.Point);
        EditBtnText = Language.Common.Edit;
        RemoveBtnText = Language.Common.Delete;
        // In mail mode the go button reads as an add action, matching GoBtnClick handing the point
        // to the mail manager.
        GoBtnText = _forMail ? Language.Common.Add : Language.Common.GoTo;
        BookmarkType = _data.Type;
        UpdateIcon();
    }

    public GameObject InnerContent
    {
        get
        {
            // The child is found lazily under the instantiated prefab and cached. Unity's object
            // bool check makes a destroyed cached object be looked up again, and null is returned
            // while no instance exists.
            if (!_innerContent && Instance)
                _innerContent = Instance.transform.Find("Background").gameObject;

            return _innerContent;
        }
    }

    /// <summary>
    /// Loads the icon only while ImageProperty is still empty, so a repeated call keeps the first
    /// image. Monsters use the monster preview URL and monster resource locations use the
    /// bookmark's preview URL, each falling back to the Nature icon number 1. Every other type uses
    /// the icon path derived from the whole bookmark.
    /// </summary>
    private void UpdateIcon()
    {
        if (Image != null) return;

        if (_data.User.Location.Type == LocationType.Monster)
        {
            var monster = CoreBase.Game.CompetitionsManager.GetMonsterInformation(_data.MonsterId, _data.MonsterTimeId);
            SetImage(ImageProperty, monster != null ? monster.PreviewUrl : 
                DataHelper.GetLocationIconPath(LocationType.Nature, 1), false);
        }
        else if (DataHelper.IsMonsterResourceLocation(_data.User.Location.Type))
        {
            SetImage(ImageProperty, _data.LocationPreviewUrl != String.Empty
                ? _data.LocationPreviewUrl
                : DataHelper.GetLocationIconPath(LocationType.Nature, 1), false);
        }
        else
            SetImage(ImageProperty, DataHelper.GetLocationIconPath(_data), false);

        // Vortex bookmarks also switch the icon's UITexture to the "Unlit/BW" shader. The icon
        // object is found through GetIconPath, so a subclass with another layout must override
        // that path.
        if (_data.User.Location.Type == LocationType.Vortex)
        {
            var targetObj = Instance.transform.Find(GetIconPath());
            if (targetObj)
            {
                var uiTexture = targetObj.GetComponent<UITexture>();
                uiTexture.shader = Shader.Find("Unlit/BW");
            }
        }
    }

    protected virtual string GetIconPath()
    {
        return "Background/iconBackground/icon";
    }

    protected virtual string GetEnemyKingdomColor()
    {
        return EnemyKingdom;
    }

    protected virtual string GetMyKingdomColor()
    {
        return MyKingdom;
    }
}
