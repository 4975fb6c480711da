/*
 * Plays the game's music and sound effects through audio sources attached to the scene's
 * AudioListener, and answers game events with short sounds. A sound name is joined with a root or
 * music folder and a file suffix, then loaded asynchronously from Bundles.Sounds, and the load
 * callback swaps the clip on the shared music or effect source. Init must succeed before any event
 * handler is wired, and most play calls return early until it does: it waits until the game is
 * ready and PanelManager exists, then subscribes once to manager, panel and popup events. Music
 * and sound switches are stored in PlayerPrefs and applied as source volumes, and music fades in
 * fixed steps, one per frame, scheduled with Helper.Wait1Frame.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class SoundManager
{
    /// <summary>
    /// Volume step the fade loops apply once per frame; rising from 0 to the 0.9 music maximum
    /// takes about 18 frames.
    /// </summary>
    protected const float FadeValue = 0.05f;

    /// <summary>
    /// PlayerPrefs keys holding 1 for on and 0 for off; the constructor reads them with a default
    /// of 1, so a missing key means on.
    /// </summary>
    protected const string IS_MUSIC_KEY = "Vikings.IsMusic";
    protected const string IS_SOUND_KEY = "Vikings.IsSound";

    /// <summary>
    /// Paths are built as folder + name + FORMAT_MP3, so ACCELERATION loads
    /// "sounds/acceleration.unity3d" and CITY_MAP loads "sounds/musics/city_map.unity3d".
    /// </summary>
    protected const string PATH_ROOT = "sounds/";
    protected const string PATH_MUSIC = PATH_ROOT + "musics/";
    /// <summary>
    /// Resources path of the preloader theme, which PlayPreloaderTheme loads from the built-in
    /// Resources rather than from Bundles.Sounds.
    /// </summary>
    protected const string PATH_PRELOADER_THEME = "resources/" + PATH_MUSIC + "preloader_theme";
    /// <summary>
    /// Equal to PATH_ROOT, so building click sounds are looked up in the same folder as every other
    /// effect.
    /// </summary>
    protected const string PATH_BUILDINGS = PATH_ROOT;

    protected const string FORMAT_MP3 = ".unity3d";

    #region SoundNames

    #region Music
    /// <summary>
    /// Music names, passed to the PlayMusicByName methods, which prepend PATH_MUSIC.
    /// </summary>
    public const string CITY_MAP            =  "city_map";
    public const string GLOBAL_MAP          =  "global_map";
    public const string GLOBAL_MAP_ATTACK   =  "global_map_attack";

    #endregion

    #region Sounds
    /// <summary>
    /// Effect names, passed to PlaySoundByName, which prepends PATH_ROOT. The string value is what
    /// gets loaded, even where it differs from the constant's name: TAB_BUTTON loads "tap_button"
    /// and SELECT_ASSAULT_TYPE_TAP loads "storming_begin".
    /// </summary>
    public const string ACCELERATION         =  "acceleration";
    public const string ACTION_CANCELED      =  "action_canceled";
    public const string ACTIVE_CITY_SKIN     =  "active_city_skin";
    public const string ADD_CONTACT_ALERT    =  "add_contact_alert";
    public const string ALLIANCE             =  "alliance";
    public const string ALLIANCE_CREATED     =  "alliance_created";
    public const string ALLIANCE_DISSOLVED   =  "alliance_dissolved";
    public const string ALLIANCE_INVITATION_CANCEL  =  "alliance_invitation_cancel";
    public const string AMULET               =  "amulet";
    public const string APPLY_SUBJECT        =  "apply_subject";
    public const string ATTACK               =  "attack";
    public const string ATTACK_ESPIONAGE     =  "attack_espionage";
    public const string ATTACK_FAILED        =  "attack_failed";
    public const string ATTACK_WIN           =  "attack_win";
    public const string ATTENTION            =  "attention";
    public const string BACK_TROOPS          =  "back_troops";
    public const string BANK_CLICK           =  "bank_click";
    public const string BARRACKS_CLICK       =  "barracks_click";
    public const string BLOCK_CONTACT_ALERT  =  "block_contact_alert";
    public const string BOOST_WINDOW_CLICK   =  "boost_window_click";
    public const string BUILDINGS_SHOP       =  "buildings_shop";
    public const string BUSY_PLACE           =  "busy_place";
    public const string CAMPAIGNS            =  "campaigns";
    public const string CHEST_OPEN           =  "chest_open";
    public const string CITY_MOVED           =  "city_moved";
    public const string CLAN_CATEGORY_TAP    =  "clan_category_tap";
    public const string CLICK_BASE           =  "click_base";
    public const string CLICK_MAP_BUTTON     =  "click_map_button";
    public const string CLOUDS_CLOSE         =  "clouds_close";
    public const string CLOUDS_OPEN          =  "clouds_open";
    public const string COMPLETE_CITY_SKIN   =  "complete_city_skin";
    public const string CONSTRUCTION_DESTRUCTION    =  "construction_destruction";
    public const string CONSTRUCTION_END             =  "construction_end";
    public const string CONSTRUCTION_START          =  "construction_start";
    public const string CROWN                       =  "crown";
    public const string DAILY_EVENTS                =  "daily_events";
    public const string DRESS_THING                 =  "dress_thing";
    public const string ENTER_PLACE_OF_POWER        =  "enter_place_of_power";
    public const string FAMILIARITY_PLAYER          =  "familiarity_player";
    public const string GAME_RATE                   =  "game_rate";
    public const string GEM_COMBINE_FINISH          =  "gem_combine_finish";
    public const string GEM_COMBINE_START           =  "gem_combine_start";
    public const string GEM_DESTROY                 =  "gem_destroy";
    public const string GEM_INLAY                   =  "gem_inlay";
    public const string GEM_REMOVE                  =  "gem_remove";
    public const string GET_OUT_THE_ALLIANCE        =  "get_out_the_alliance";
    public const string GOLD_OF_GOD_LOCATION        =  "gold_of_god_location";
    public const string HELP_BUTTON                 =  "help_button";
    public const string HIRE_A_HERO                 =  "hire_a_hero";
    public const string INFIRMARY_CLICK             =  "infirmary_click";
    public const string INVADERS_FIGHT              =  "invaders_fight";
    public const string INVADERS_FIGHT_ENEMIE       =  "invaders_fight_enemie";
    public const string INVADERS_FIGHT_PLAYER       =  "invaders_fight_player";
    public const string ITEMS                       =  "items";
    public const string JOIN_THE_ALLIANCE           =  "join_the_alliance";
    public const string KB_CLICK_BOARD              =  "kb_click_board";
    public const string KB_COMPETITION_COMPLETE     =  "kb_competition_complete";
    public const string KB_PLAYER_INFO              =  "kb_player_info";
    public const string LAZARETH_CLICK_DELETE       =  "lazareth_click_delete";
    public const string LAZARETH_COUNT_DELETED      =  "lazareth_count_deleted";
    public const string LAZARETH_DELETE_APPLY       =  "lazareth_delete_apply";
    public const string LEVEL_UP        =  "level_up";
    public const string MAIL            =  "mail";
    public const string MAKE_ALLIANCE_LEADER        =  "make_alliance_leader";
    public const string MANOR_CLICK     =  "manor_click";
    public const string MAP_INVADERS    =  "map_invaders";
    public const string MAP_TRANSITION  =  "map_transition";
    public const string MARKET_CLICK    =  "market_click";
    public const string HARBOR_CLICK    =  "harbor_click";
    public const string MEAD_HALL_CLICK =  "mead_hall_click";
    public const string MILITARY_ALLIANCE           =  "military_alliance";
    public const string MORE            =  "more";
    public const string NEGATIVE_REPUTE =  "negative_repute";
    public const string NEW_TASK        =  "new_task";
    public const string ODINS_TEMPLE_CLICK          =  "odins_temple_click";
    public const string OPEN_CLAN_MEMBER_MENU       =  "open_clan_member_menu";
    public const string OPEN_FANTOM_WINDOW          =  "open_fantom_window";
    public const string OPEN_MONSTER_WINDOW         =  "open_monster_window";
    public const string ORACLE_CLICK    =  "oracle_click";
    public const string ORE_WASHING_CLICK           =  "ore_washing_click";
    public const string OSTOV           =  "ostov";
    public const string PALACE_CLICK    =  "palace_click";
    public const string PAPER_SCROLL    =  "paper_scroll";
    public const string PATROL_CLICK    =  "patrol_click";
    public const string PICK_UP_AWARD   =  "pick_up_award";
    public const string POSITIVE_REPUTE =  "positive_repute";
    public const string PROMO_RIGHT     =  "promo_right";
    public const string PROMO_WINDOW    =  "promo_window";
    public const string PURCHASE        =  "purchase";
    public const string QUEST_WINDOW_CLICK          =  "quests_window_click";
    public const string RANK_PLAYER_CHANGED         =  "rank_player_changed";
    public const string REMOVE_SOLDIERS_ALERT       =  "remove_soldiers_alert";
    public const string REMOVE_THING    =  "remove_thing";
    public const string RESEARCH_END    =  "research_end";
    public const string RESEARCH_START  =  "research_start";
    public const string RESOURCE_FOOD   =  "resource_food";
    public const string RESOURCE_GOLD   =  "resource_gold";
    public const string RESOURCE_IRON   =  "resource_iron";
    public const string RESOURCE_SILVER =  "resource_silver";
    public const string RESOURCE_STONE  =  "resource_stone";
    public const string RESOURCE_WOOD   =  "resource_wood";
    public const string RETURN_TROOPS   =  "return_troops";
    public const string REWARD_FOR_LOYALITY         =  "reward_for_loyality";
    public const string SAWMILL_CLICK   =  "sawmill_click";
    public const string SCROLL          =  "scroll";
    public const string SEND_APP_ALLIANCE           =  "send_app_alliance";
    public const string SEND_RESOURCES  =  "send_resources";
    public const string SHARE           =  "share";
    public const string SHELTER_CLICK   =  "shelter_click";
    public const string SKILL_UP        =  "skill_up";
    public const string SMITHY_CLICK    =  "smithy_click";
    public const string START_TREATMENT =  "start_treatment";
    public const string STOCKYARD_CLICK =  "stockyard_click";
    public const string STONE_PIT_CLICK =  "stone_pit_click";
    public const string STORMING_START  =  "storming_start";
    public const string TAP_GRAB        =  "tap_grab";
    public const string TAP_HELP        =  "tap_help";
    public const string TAP_MATERIAL    =  "tap_material";
    public const string TASK_COMPLETE   =  "task_complete";
    public const string TASK_START      =  "task_start";
    public const string TASKS           =  "tasks";
    public const string THING_CREATE_END    =  "thing_create_end";
    public const string THING_CREATE_START  =  "thing_create_start";
    public const string THING_DESTROYED =  "thing_destroyed";
    public const string TRAINING_END    =  "training_end";
    public const string TRAINING_START  =  "training_start";
    public const string TREATMENT_COMPLETE          =  "treatment_complete";
    public const string TROOPS_REACHED  =  "troops_reached";
    public const string UNITS_DISBANDED =  "units_disbanded";
    public const string UPDATE_PROPOSITIONS         =  "update_propositions";
    public const string VIP_STATUS_CLICK    =  "vip_status_click";
    public const string WALL_CLICK      =  "wall_click";
    public const string WARNING_WINDOW  =  "warning_window";
    public const string WARRIORS_PALACE_CLICK       =  "warriors_palace_click";
    public const string WASTELAND       =  "wasteland";
    public const string WINDOW_CHOSE_REPUTES        =  "window_chose_reputes";
    public const string WINDOW_CLOSE    =  "window_close";
    public const string WINDOW_KINGDOM  =  "window_kingdom";
    public const string WINDOW_PLACE_OF_POWER       =  "window_place_of_power";
    public const string WORKSHOP_OPEN   =  "workshop_open";
    public const string WATERFALL       =  "waterfall";
    public const string SWORD_FIGHT_A   =  "sword_fight_a";
    public const string SWORD_FIGHT_B   =  "sword_fight_b";
    public const string TANKARD         =  "tankard";
    public const string TROPHY          =  "trophy";
    public const string UNICLICK        =  "uniclick";
    public const string TAB_BUTTON      =  "tap_button";
    public const string TAP_KNOBE_A     =  "tap_knobe_a";
    public const string TAP_KNOBE_B     =  "tap_knobe_b";
    public const string TAP_KNOBE_C     =  "tap_knobe_c";
    public const string CLOUDS_IN       =  "clouds_in";
    public const string CLOUDS_OUT      =  "clouds_out";
    public const string BOTTOM_MENU_CLAN_TAP        = "bottom_menu_clan_tap";
    public const string SELECT_ASSAULT_TYPE_TAP     = "storming_begin";
    public const string ASSAULT_PARTY_COME          = "storming_come";

    #endregion

    #endregion

    /// <summary>
    /// Found once in the constructor; all six sources below are added as components on its
    /// GameObject.
    /// </summary>
    protected UnityEngine.AudioListener _listener;

    /// <summary>
    /// The sources are static and are read by the static IsMusicOn, IsSoundOn and MusicFadeIn
    /// members. They must exist before those members run, which is why the constructor creates them
    /// before it assigns the two properties. _music is the looping track and _sound is the one-shot
    /// effect source; each new effect stops the one before it.
    /// </summary>
    protected static SoundSource _music;
    protected static SoundSource _sound;
    protected static SoundSource _waterfallSound;
    protected static SoundSource _barracksSound;
    protected static SoundSource _insertionMusic;
    protected static SoundSource _ambienceSound;

    /// <summary>
    /// Bundle asset paths currently loaded, which UnloadMusic releases and clears. _lastMusic
    /// instead holds the short name, which PlayMusicByName compares to skip restarting the same
    /// track.
    /// </summary>
    protected string _musicName;
    protected string _insertionMusicName;
    protected string _ambienceSoundName;

    protected string _lastMusic;

    /// <summary>
    /// A name that the next PlaySoundByName call will skip. Every call that passes Init overwrites
    /// it, so a block lasts for exactly one following call.
    /// </summary>
    protected string _blockedSound = string.Empty;

    /// <summary>
    /// Set by the first Init that finds the game ready, so event handlers are subscribed only once.
    /// </summary>
    protected bool _isInited;

    /// <summary>
    /// Read every frame by MusicFadeIn. Clearing it stops a running fade-in at whatever volume it
    /// has reached.
    /// </summary>
    protected static bool _isMusicFadeIn;

    protected static bool _isMusicOn;
    /// <summary>
    /// Setting the property applies the new state at once, by moving the music volume to 0.9 or 0,
    /// and saves it. It does not start or stop playback.
    /// </summary>
    public static bool IsMusicOn
    {
        get { return _isMusicOn; }
        set
        {
            _isMusicOn = value;
            _music.Volume = _isMusicOn ? _maxMusicVolume : 0.0f;

            // The insertion music follows the main music volume only while the City view is shown;
            // in other views its volume is left unchanged.
            if (ViewSwitcher.Instance.CurrentViewType == GUILocationType.City)
            {
                _insertionMusic.Volume = _music.Volume;
            }

            // Persisted so the next constructor restores the same state.
            UnityEngine.PlayerPrefs.SetInt(IS_MUSIC_KEY, _isMusicOn ? 1 : 0);
        }
    }

    protected static bool _isSoundOn;
    public static bool IsSoundOn
    {
        get { return _isSoundOn; }
        set
        {
            _isSoundOn = value;
            // All four effect and ambience sources go to full volume 1 or to 0 together; the music
            // and insertion sources are not affected.
            _sound.Volume = _barracksSound.Volume = _waterfallSound.Volume = _ambienceSound.Volume = _isSoundOn ? 1.0f : 0.0f;
            UnityEngine.PlayerPrefs.SetInt(IS_SOUND_KEY, _isSoundOn ? 1 : 0);
        }
    }

    /// <summary>
    /// Playback position of the main music source, in seconds.
    /// </summary>
    public static float CurrentMusicTime
    {
        get { return _music.Time; }
        set { _music.Time = value; }
    }

    /// <summary>
    /// _maxMusicVolume is the level music returns to; _minMusicVolume is the floor that
    /// PlayMusicByNameWithFadeInOut fades down to before it switches tracks.
    /// </summary>
    protected static float _maxMusicVolume = 0.9f;
    protected static float _minMusicVolume = 0.1f;

    protected static float _maxMapSoundsVolume = 1.0f;

    /// <summary>
    /// Maps a building type to its click sound name. Types missing from the map make
    /// PlaySoundByBuildingId play nothing.
    /// </summary>
    protected readonly Dictionary<DictionaryInfo.BuildingType, string> _buildingsSoundsDictionary = new Dictionary<DictionaryInfo.BuildingType, string>();

    private static SoundManager _instance;
    /// <summary>
    /// Lazily created on first access through IoCSetup.Resolve, and cached afterwards.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = IoCSetup.Resolve<SoundManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Needs an AudioListener in the scene, and ViewSwitcher.Instance to exist because the
    /// IsMusicOn setter reads it. Everything else waits for Init.
    /// </summary>
    protected SoundManager()
    {
        FillBuildingsSounds();

        _listener = UnityEngine.Object.FindObjectOfType<UnityEngine.AudioListener>();
        {
            _music = _listener.gameObject.AddComponent<SoundSource>();
                _music.Priority = 1;
                _sound = _listener.gameObject.AddComponent<SoundSource>();
                _ambienceSound = _listener.gameObject.AddComponent<SoundSource>();
                _waterfallSound = _listener.gameObject.AddComponent<SoundSource>();
            _barracksSound = _listener.gameObject.AddComponent<SoundSource>();
            _insertionMusic = _listener.gameObject.AddComponent<SoundSource>();

            // Music, ambience, waterfall and barracks loop; one-shot effects and insertion music
            // play once.
            _music.Loop = true;
            _waterfallSound.Loop = true;
            _barracksSound.Loop = true;
            _sound.Loop = false;
            _ambienceSound.Loop = true;
            _insertionMusic.Loop = false;
        }

        // Assigning through the properties applies the saved state to the new sources' volumes and
        // writes it back to PlayerPrefs.
        IsMusicOn = Convert.ToBoolean(UnityEngine.PlayerPrefs.GetInt(IS_MUSIC_KEY, 1));
        IsSoundOn  = Convert.ToBoolean(UnityEngine.PlayerPrefs.GetInt(IS_SOUND_KEY, 1));

        // Usually returns false this early if the game is not ready yet; each later play call
        // retries it.
        Init();
    }

    #region class member

    /// <summary>
    /// Cancels a fade-in in progress by clearing the flag that MusicFadeIn checks each frame,
    /// leaving the volume where it stopped.
    /// </summary>
    public void StopMusicFadeIn()
    {
        _isMusicFadeIn = false;
    }

    /// <summary>
    /// Plays the effect unless it matches the blocked name, then stores blockedSound for the next
    /// call. Example: PlaySoundByName("window_close", false, "uniclick") plays window_close, and a
    /// following PlaySoundByName("uniclick", ...) is skipped and resets the block to empty.
    /// </summary>
    public void PlaySoundByName(string name, bool fadeInOut, string blockedSound = "")
    {
        if (!Init())
        {
            return;
        }

        if (name != _blockedSound)
        {
            PlaySound(PATH_ROOT + name + FORMAT_MP3, fadeInOut);
        }

        // Runs even when the sound was skipped, so a blocked name is consumed and replaced by the
        // new one.
        _blockedSound = blockedSound;
    }

    /// <summary>
    /// Same as the overload above, but music is always ducked while the effect plays, and an empty
    /// name returns before the block is touched.
    /// </summary>
    public void PlaySoundByName(string name, string blockedSound = "")
    {
        if (!Init())
        {
            return;
        }

        if (name == string.Empty)
        {
            return;
        }

        if (name != _blockedSound)
        {
            PlaySound(PATH_ROOT + name + FORMAT_MP3, true);
        }

        _blockedSound = blockedSound;
    }

    /// <summary>
    /// Looks the type up in the building map and plays its click sound, with music ducking.
    /// </summary>
    public void PlaySoundByBuildingId(DictionaryInfo.BuildingType buildingType)
    {
        if (!Init())
            return;

        if (!_buildingsSoundsDictionary.ContainsKey(buildingType))
            return;

        PlaySound(PATH_BUILDINGS + _buildingsSoundsDictionary[buildingType] + FORMAT_MP3, true);
    }

    /// <summary>
    /// Switches the main music at full volume with no fade. It does nothing while music is off,
    /// before Init succeeds, or when the name equals the last track started.
    /// </summary>
    public virtual void PlayMusicByName(string name)
    {
        if (!Init() || !IsMusicOn)
        {
            return;
        }

        if (name == _lastMusic)
        {
            return;
        }

        string musicName = PATH_MUSIC + name + FORMAT_MP3;

        // Loading is asynchronous, so the track changes only when the callback runs, and
        // _lastMusic is updated only then. Two quick calls with a new name can therefore both
        // start loads.
        Bundles.Sounds.Load(new LoadWaiter<UnityEngine.AudioClip>
        {
            Preload = false,
            sender = this,
            Callback = (clip) =>
            {
                _music.Stop();

                _music.Clip = clip;
                _music.Volume = IsMusicOn ? _maxMusicVolume : 0.0f;

                _music.Play();

                // Called before _musicName is overwritten, so it releases the previous track's
                // asset and not the clip just assigned.
                UnloadMusic();

                _musicName = musicName;
                _lastMusic = name;
            }
        }, musicName);
    }

    /// <summary>
    /// Fades the current track down by FadeValue per frame until it reaches _minMusicVolume, then
    /// hands the name to PlayMusicByNameWithFadeOut. From 0.9 this takes about sixteen frames.
    /// </summary>
    public virtual void PlayMusicByNameWithFadeInOut(string name)
    {
        if (!Init() || !IsMusicOn)
        {
            return;
        }

        // The name is stored first and each frame re-reads _lastMusic, so a newer call made during
        // the fade replaces the track that is finally loaded.
        _lastMusic = name;
        // Stops any fade-in that would otherwise raise the volume each frame while this loop
        // lowers it.
        _isMusicFadeIn = false;

        if (_music.Volume > _minMusicVolume)
        {
            _music.Volume -= FadeValue;
            Helper.Wait1Frame(() =>
            {
                PlayMusicByNameWithFadeInOut(_lastMusic);
            });

            return;
        }

        PlayMusicByNameWithFadeOut(_lastMusic);
    }

    /// <summary>
    /// Despite its name, this starts the new track at volume 0 and fades it in. It has no same-name
    /// check, so calling it with the current track reloads and restarts it at a new position.
    /// </summary>
    public virtual void PlayMusicByNameWithFadeOut(string name)
    {
        if (!Init() || !IsMusicOn)
        {
            return;
        }

        string musicName = PATH_MUSIC + name + FORMAT_MP3;

        Bundles.Sounds.Load(new LoadWaiter<UnityEngine.AudioClip>
        {
            Preload = false,
            sender = this,
            Callback = (clip) =>
            {
                // Skips the switch if the load returned no clip or the music source has been
                // destroyed in the meantime.
                if (!_music || !clip)
                {
                    return;
                }

                _music.Stop();
                    _music.Clip = clip;
                _music.Volume = 0.0f;

                _music.Play();

                // A random start point keeps the track from always starting at its beginning. A
                // 120-second clip starts somewhere in 0 to 115 seconds; for clips under five
                // seconds the upper bound is negative and Max clamps the start to 0. If the clip
                // data is not loaded yet, playback starts from the beginning.
                if (_music.Clip.loadState == UnityEngine.AudioDataLoadState.Loaded)
                {
                    _music.Time = UnityEngine.Mathf.Max(0.0f,
                        UnityEngine.Random.Range(0.0f, _music.Clip.length-5.0f));
                }

                UnloadMusic();

                _musicName = musicName;
                _lastMusic = name;

                // The flag is set even when music is off, but the fade only starts when IsMusicOn
                // is true.
                _isMusicFadeIn = true;
                if(IsMusicOn)
                {
                    MusicFadeIn();
                }
            }
        }, musicName);
    }

    /// <summary>
    /// Plays a theme packed as an asset bundle inside Resources, without waiting for Init or the
    /// sound bundles. When music is off it plays at volume 0, so switching music on later makes it
    /// audible. The waterfall and barracks loops are stopped first.
    /// </summary>
    public virtual void PlayPreloaderTheme()
    {
        StopWaterfallSound();
        StopBarracksSound();

        UnityEngine.TextAsset resource = UnityEngine.Resources.Load(PATH_PRELOADER_THEME) as UnityEngine.TextAsset;

        if (resource == null)
        {
            CoreBase.LogWarning("no internal preloader theme bundle at path: resources/" + PATH_MUSIC + "preloader_theme");

            return;
        }

        // The bundle is built from the TextAsset's bytes, after which the TextAsset is released
        // because only the bundle is needed.
        UnityEngine.AssetBundle bundle = UnityEngine.AssetBundle.CreateFromMemoryImmediate(resource.bytes);
        UnityEngine.Resources.UnloadAsset(resource);

        // Each failure path logs a warning, unloads any bundle that was created, and leaves the
        // current music untouched.
        if (bundle == null || bundle.mainAsset == null)
        {
            CoreBase.LogWarning("asset was not created from internal preloader theme bundle at path: resources/" + PATH_MUSIC + "preloader_theme");

            if (bundle != null)
            {
                bundle.Unload(false);
            }

            return;
        }

        UnityEngine.AudioClip music = bundle.mainAsset as UnityEngine.AudioClip;

        if (music == null)
        {
            CoreBase.LogWarning("preloader clip is empty");

            bundle.Unload(false);

            return;
        }

        _music.Stop();

        _music.Clip = music;
        _music.Volume = IsMusicOn ? _maxMusicVolume : 0.0f;

        _music.Play();

        // Unload(false) drops the bundle but keeps the already-loaded clip, so the theme keeps
        // playing.
        bundle.Unload(false);
    }

    /// <summary>
    /// These stop, play and fade hooks do nothing here. PlayPreloaderTheme calls the two stop
    /// hooks, so an override that implements them gets to silence its loops before the theme
    /// starts.
    /// </summary>
    public virtual void StopGlobalMapMusic(bool fadeOut = false)
    {
    }

    public virtual void StopAmbienceSound(bool fadeOut = false)
    {
    }

    public virtual void PlayWaterfallSound()
    {
    }

    public virtual void StopWaterfallSound()
    {
    }

    protected virtual void WaterfallFadeOut()
    {
    }

    public virtual void PlayBarracksSound()
    {
    }

    public virtual void StopBarracksSound()
    {
    }

    protected virtual void BarracksSoundFadeOut()
    {
    }

    /// <summary>
    /// Releases stored asset names in order: main music, then insertion music, then ambience. Each
    /// is cleared after release. Processing stops at the first name that is empty, so when
    /// _musicName is empty nothing is released.
    /// </summary>
    protected virtual void UnloadMusic()
    {
        if (string.IsNullOrEmpty(_musicName))
        {
            return;
        }

        Bundles.Sounds.UnloadAsset(_musicName);

        _musicName = string.Empty;

        if (string.IsNullOrEmpty(_insertionMusicName))
        {
            return;
        }

        Bundles.Sounds.UnloadAsset(_insertionMusicName);

        _insertionMusicName = string.Empty;

        if (string.IsNullOrEmpty(_ambienceSoundName))
        {
            return;
        }

        Bundles.Sounds.UnloadAsset(_ambienceSoundName);

        _ambienceSoundName = string.Empty;
    }

    #endregion // class member

    /// <summary>
    /// Returns false while the game object is missing or not ready, or PanelManager has no
    /// instance. Later calls return true without subscribing again.
    /// </summary>
    protected virtual bool Init()
    {
        if (CoreBase.Game == null ||
            !CoreBase.Game.IsReady ||
            PanelManager.Instance == null)
        {
            return false;
        }

        if (_isInited)
        {
            return true;
        }

        // Set before the subscriptions so the block below runs only once.
        _isInited = true;

        // The handlers below map game queue, task, alliance, craft, panel and popup events to
        // sound effects.
        CoreBase.Game.ResearchManager.QueueChanged += ResearchQueueChangedHandler;
        CoreBase.Game.BuildingManager.QueueChanged += BuildingQueueChangedHandler;
        CoreBase.Game.BuildingManager.DestroyChanged += BuildingDestroyChangedHandler;
        CoreBase.Game.UnitsManager.QueueChanged += UnitQueueChangedHandler;
        CoreBase.Game.UnitsManager.RecoveryQueueChanged += RecoveryQueueChangedHandler;
        CoreBase.Game.MarchManager.QueueChanged += MarchQueueChangedHandler;
        CoreBase.Game.TaskManager.Changed += TaskChangeHandler;
        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedManager;
        CoreBase.Game.CraftManager.JewelCraftChanged += JewelCraftChangedHandle;

        PanelManager.Instance.PanelOpened += PanelOpenedHandler;
        PanelManager.Instance.PanelClosed += PanelClosedHandler;

        CoreBase.Server.Popup.Popup += PopupHandler;

        return true;
    }

    /// <summary>
    /// Uses Dictionary.Add, so an override that adds a building type already present throws an
    /// ArgumentException.
    /// </summary>
    protected virtual void FillBuildingsSounds()
    {
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Castle,               PALACE_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Academy,             ORACLE_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.CommandCenter,       ODINS_TEMPLE_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Embassy,             MEAD_HALL_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Storage,             SHELTER_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Watchtower,          PATROL_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Wall,                WALL_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Forge,               SMITHY_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Market,              MARKET_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Barracks,            BARRACKS_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Food,                STOCKYARD_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Wood,                SAWMILL_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Stone,               STONE_PIT_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Metal,               ORE_WASHING_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Manor,               MANOR_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.PalaceWarrior,       WARRIORS_PALACE_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Hospital,            INFIRMARY_CLICK);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.MilitaryBlock,       MILITARY_ALLIANCE);
        _buildingsSoundsDictionary.Add(DictionaryInfo.BuildingType.Jewelry,             WORKSHOP_OPEN);
    }

    /// <summary>
    /// Loads and plays a one-shot effect, replacing any effect still playing. Nothing is loaded
    /// while sound is off.
    /// </summary>
    protected virtual void PlaySound(string path, bool fadeInOut = false)
    {
        if (!_isSoundOn)
        {
            return;
        }

        Bundles.Sounds.Load(new LoadWaiter<UnityEngine.AudioClip>
        {
            Preload = false,
            sender = this,
            Callback = (clip) =>
            {
                _sound.Stop();

                _sound.Clip = clip;
                _sound.Volume = IsSoundOn ? 1.0f : 0.0f;

                _sound.Play();

                // Ducking: music drops to 0.5 and, after the effect's length in seconds, fades
                // back up. From 0.5 that takes about eight frames to reach 0.9. It is skipped when
                // music is off or the load returned no clip.
                if (fadeInOut && _isMusicOn && _sound.Clip)
                {
                    _music.Volume = 0.5f;

                    _isMusicFadeIn = true;
                    Helper.Wait(_sound.Clip.length, MusicFadeIn);
                }
            }
        }, path);
    }

    /// <summary>
    /// Raises music volume by FadeValue each frame until it reaches _maxMusicVolume, then clears
    /// the flag. It stops early if the flag is cleared or the source is gone.
    /// </summary>
    protected static void MusicFadeIn()
    {
        if (!_isMusicFadeIn || !_music)
        {
            return;
        }

        if (_music.Volume >= _maxMusicVolume)
        {
            _isMusicFadeIn = false;
            return;
        }

        _music.Volume += FadeValue;
        Helper.Wait1Frame(MusicFadeIn);
    }

    #region Handlers

    /// <summary>
    /// Add, Update and Remove on the research queue map to start, acceleration and end sounds; any
    /// other update type is silent.
    /// </summary>
    protected void ResearchQueueChangedHandler(UpdateTypes type, List<string> researchKeys)
    {
        switch (type)
        {
            case UpdateTypes.Add:
                PlaySoundByName(RESEARCH_START, string.Empty);
                break;

            case UpdateTypes.Update:
                PlaySoundByName(ACCELERATION, string.Empty);
                break;

            case UpdateTypes.Remove:
                PlaySoundByName(RESEARCH_END, string.Empty);
                break;
        }
    }

    /// <summary>
    /// Same pattern for the construction queue; speeding it up plays the shared acceleration sound.
    /// </summary>
    protected void BuildingQueueChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        switch (type)
        {
            case UpdateTypes.Add:
                PlaySoundByName(CONSTRUCTION_START, string.Empty);
                break;

            case UpdateTypes.Update:
                PlaySoundByName(ACCELERATION, string.Empty);
                break;

            case UpdateTypes.Remove:
                PlaySoundByName(CONSTRUCTION_END, string.Empty);
                break;
        }
    }

    /// <summary>
    /// Starting a demolition plays the construction start sound; finishing it plays the destruction
    /// sound.
    /// </summary>
    protected void BuildingDestroyChangedHandler(UpdateTypes type, int id, List<string> list)
    {
        switch (type)
        {
            case UpdateTypes.Add:
                PlaySoundByName(CONSTRUCTION_START, string.Empty);
                break;

            case UpdateTypes.Update:
                PlaySoundByName(ACCELERATION, string.Empty);
                break;

            case UpdateTypes.Remove:
                PlaySoundByName(CONSTRUCTION_DESTRUCTION, string.Empty);
                break;
        }
    }

    /// <summary>
    /// Unit training queue: start, acceleration and end.
    /// </summary>
    protected void UnitQueueChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        switch (type)
        {
            case UpdateTypes.Add:
                PlaySoundByName(TRAINING_START, string.Empty);
                break;

            case UpdateTypes.Update:
                PlaySoundByName(ACCELERATION, string.Empty);
                break;

            case UpdateTypes.Remove:
                PlaySoundByName(TRAINING_END, string.Empty);
                break;
        }
    }

    /// <summary>
    /// Recovery queue: start of treatment, acceleration and treatment complete.
    /// </summary>
    protected void RecoveryQueueChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        switch (type)
        {
            case UpdateTypes.Add:
                PlaySoundByName(START_TREATMENT, string.Empty);
                break;

            case UpdateTypes.Update:
                PlaySoundByName(ACCELERATION, string.Empty);
                break;

            case UpdateTypes.Remove:
                PlaySoundByName(TREATMENT_COMPLETE, string.Empty);
                break;
        }
    }

    /// <summary>
    /// Only the first march key in the list is examined. An empty list returns at once, before
    /// list[0] could be read.
    /// </summary>
    protected void MarchQueueChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        if (list.Count == 0)
        {
            return;
        }

        switch (type)
        {
            case UpdateTypes.Add:
                // Attack and Invade share one sound; other march types play nothing when added.
                MarchType marchType = DataHelper.GetMarchData(cityId, list[0]).Type;
                switch (marchType)
                {
                    case MarchType.Attack:
                    case MarchType.Invade:
                        PlaySoundByName(ATTACK, string.Empty);
                        break;

                    case MarchType.Espionage:
                        PlaySoundByName(ATTACK_ESPIONAGE, string.Empty);
                        break;

                    case MarchType.SendResource:
                        PlaySoundByName(SEND_RESOURCES, string.Empty);
                        break;
                }
                break;

            // A march whose direction becomes Come plays the arrival sound.
            case UpdateTypes.Update:
                Data.MarchData marchData = DataHelper.GetMarchData(cityId, list[0]);

                if (marchData.Direction == MarchDirection.Come)
                {
                    PlaySoundByName(TROOPS_REACHED, string.Empty);
                }

                // For attack or espionage marches heading back, the outcome sound waits for the
                // battle report, so this subscribes to mail counter changes instead of playing
                // anything now.
                if (marchData.Direction == MarchDirection.Back)
                {
                    if (marchData.Type == MarchType.Attack ||
                        marchData.Type == MarchType.Espionage)
                    {
                        CoreBase.Game.MailManager.CounterChanged += CounterChangedHandler;
                    }
                }

                break;

            case UpdateTypes.Remove:
                PlaySoundByName(RETURN_TROOPS, string.Empty);
                break;
        }
    }

    /// <summary>
    /// Ignores counter changes outside the Battle group. On the first battle change it swaps this
    /// subscription for a one-time MailAdd subscription and requests dialogs.
    /// </summary>
    private void CounterChangedHandler(Data.MailCounterData data)
    {
        if (data.Group != MailGroup.Battle)
        {
            return;
        }

        CoreBase.Game.MailManager.CounterChanged -= CounterChangedHandler;

        CoreBase.Server.Mail.MailAdd += MailAddHandler;
        // Requests battle dialogs from the server with BattleCount - 1 and 1 as arguments; the
        // reply arrives through MailAddHandler.
        CoreBase.Server.Mail.RequestDialogs(MailGroup.Battle, CoreBase.Game.User.BattleCount - 1, 1);
    }

    private void MailAddHandler(Data.MailReportEventData data)
    {
        // Unsubscribes first, so this runs for just the next MailAdd event even when that event is
        // empty or ignored below.
        CoreBase.Server.Mail.MailAdd -= MailAddHandler;

        if (data == null)
        {
            return;
        }

        if (data.List == null)
        {
            return;
        }

        if (data.List.Count == 0)
        {
            return;
        }

        Data.ReportMailData report = data.List[0];

        // Only reports where the player was the attacker produce a sound.
        if (!report.IsAttackerMine)
        {
            return;
        }

        if (report.Battle == null)
        {
            return;
        }

        // Veto plays the failure sound and Victory the win sound; other result types are silent.
        switch (report.Battle.ResultType)
        {
            case Braredex.Vikings.Server.API.BattleResultType.Veto:
                PlaySoundByName(ATTACK_FAILED, string.Empty);
                break;

            case Braredex.Vikings.Server.API.BattleResultType.Victory:
                PlaySoundByName(ATTACK_WIN, string.Empty);

                break;
        }
    }

    /// <summary>
    /// A popup carrying a sound name plays it; an empty name is ignored by PlaySoundByName.
    /// </summary>
    protected void PopupHandler(Server.PopupEventData ped)
    {
        if (ped.sound != null)
            PlaySoundByName(ped.sound, string.Empty);
    }

    /// <summary>
    /// Tracks whether a TaskSpeedupPanel is open. It is set and cleared by the panel handlers and
    /// read when a task enters progress.
    /// </summary>
    private bool _isTaskSpeedUpPanelOpened;

    /// <summary>
    /// The update type is ignored. Each changed key is looked up in the user's tasks, and keys not
    /// found are skipped. One call can play several sounds, and each one replaces the last.
    /// </summary>
    protected void TaskChangeHandler(UpdateTypes type, List<string> list)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            string key = list[i];
            TaskData task;

            if (!CoreBase.Game.User.Tasks.TryGetValue(list[i], out task))
            {
                continue;
            }

            switch (task.Status)
            {
                case Braredex.Vikings.Server.API.Dictionary.TaskStatus.Complete:
                    PlaySoundByName(TASK_COMPLETE, string.Empty);
                    break;

                case Braredex.Vikings.Server.API.Dictionary.TaskStatus.Progress:
                    // Progress inside the speed-up panel counts as acceleration; otherwise it is a
                    // task start.
                    PlaySoundByName(_isTaskSpeedUpPanelOpened ? ACCELERATION : TASK_START, string.Empty);
                    break;
            }
        }
    }

    /// <summary>
    /// Only leaving an alliance makes a sound.
    /// </summary>
    protected virtual void AllianceChangedManager(UpdateTypes type)
    {
        switch (type)
        {
            case UpdateTypes.Remove:
                PlaySoundByName(GET_OUT_THE_ALLIANCE, string.Empty);
                break;
        }
    }

    /// <summary>
    /// Adding a jewel craft plays the combine start sound and removing it plays the finish sound.
    /// </summary>
    protected void JewelCraftChangedHandle(UpdateTypes type, string id)
    {
        if (type == UpdateTypes.Add)
        {
            PlaySoundByName(GEM_COMBINE_START, string.Empty);
        }

        if (type == UpdateTypes.Remove)
        {
            PlaySoundByName(GEM_COMBINE_FINISH, string.Empty);
        }
    }

    /// <summary>
    /// The checks are independent, so one panel can match more than one. AlertDialog and
    /// ResourcesShopPanel match subclasses through "is", while the other checks require the exact
    /// type.
    /// </summary>
    protected void PanelOpenedHandler(DynamicControl v)
    {
        if (v is AlertDialog ||
            v.GetType() == typeof(DeleteBuildingDialog) ||
            v.GetType() == typeof(JewelSlotAlertDialog))
        {
            PlaySoundByName(WARNING_WINDOW, string.Empty);
        }
        if(v.GetType() == typeof(TaskSpeedupPanel))
        {
            _isTaskSpeedUpPanelOpened = true;
        }
        if(v is ResourcesShopPanel)
        {
            PlaySoundByName(ITEMS, string.Empty);
        }
        if(v.GetType() == typeof(EnemyPlayerPanel))
        {
            PlaySoundByName(CLICK_BASE, string.Empty);
        }
        // Compared with the type IoCSetup resolves for VipAccountPanel, so whichever type is
        // registered there is the one that plays the VIP sound.
        if(v.GetType() == IoCSetup.ResolveType<VipAccountPanel>())
        {
            PlaySoundByName(VIP_STATUS_CLICK, string.Empty);
        }
    }

    /// <summary>
    /// Clears the speed-up flag only for the exact TaskSpeedupPanel type, matching how
    /// PanelOpenedHandler sets it.
    /// </summary>
    protected void PanelClosedHandler(DynamicControl v)
    {
        if(v.GetType() == typeof(TaskSpeedupPanel))
        {
            _isTaskSpeedUpPanelOpened = false;
        }
    }

    /// <summary>
    /// An empty location is treated as wasteland. Level 2 and level 3 resource fields share one
    /// sound per resource, and location types not listed play nothing.
    /// </summary>
    public void PlaySoundByLocationType(Data.WorldLocationData data)
    {
        LocationType locationType = DataHelper.IsEmptyLocation(data) ?
            LocationType.Wasteland : data.Data.Type;

        switch (locationType)
        {
            case LocationType.ResourceFood2:
            case LocationType.ResourceFood3:
                PlaySoundByName(RESOURCE_FOOD, string.Empty);
                break;

            case LocationType.ResourceGold2:
            case LocationType.ResourceGold3:
                PlaySoundByName(RESOURCE_GOLD, string.Empty);
                break;

            case LocationType.ResourceIron2:
            case LocationType.ResourceIron3:
                PlaySoundByName(RESOURCE_IRON, string.Empty);
                break;

            case LocationType.ResourceSilver2:
            case LocationType.ResourceSilver3:
                PlaySoundByName(RESOURCE_SILVER, string.Empty);
                break;

            case LocationType.ResourceStone2:
            case LocationType.ResourceStone3:
                PlaySoundByName(RESOURCE_STONE, string.Empty);
                break;

            case LocationType.ResourceTree2:
            case LocationType.ResourceTree3:
                PlaySoundByName(RESOURCE_WOOD, string.Empty);
                break;

            case LocationType.Wasteland:
                PlaySoundByName(WASTELAND, string.Empty);
                break;

            case LocationType.Palace:
                PlaySoundByName(PALACE_CLICK, string.Empty);

                break;

            case LocationType.Invader:
                PlaySoundByName(MAP_INVADERS, string.Empty);
                break;
        }
    }

    #endregion
}
