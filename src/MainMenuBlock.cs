/*
 * Builds the main menu as rows of four shortcut tiles and sends each tile's click to the panel it
 * opens. SPRITES and the texts array are matched by index. That index is also the id handed back
 * on click, which OnClickEvent casts to MainMenuElements, so all three must keep the same order.
 * Subclasses decide the spacing at the start of each row and between tiles.
 */
using UnityEngine;

public abstract class MainMenuBlock : DynamicControl
{
    #region Fields

    /// <summary>
    /// Icon names under the MainMenu/ resource folder, one per tile in display order. There must be
    /// at least as many entries as captions in CreateControls, or the item loop indexes past the
    /// end.
    /// </summary>
    protected static readonly string[] SPRITES =
    {
        "mainMenu_how_to_play",
        "mainMenu_pomosh",
        "mainMenu_news",
        "mainMenu_settings",
        "mainMenu_user_profile",
        "mainMenu_rating",
        "mainMenu_movement",
        "mainMenu_investigations",
        "mainMenu_kuznica",
        "mainMenu_hero",
        "mainMenu_chernii_spisok",
        "mainMenu_landmarks",
        "mainMenu_navigator",
        "mainMenu_tasks",
        "mainMenu_ob_igre",
        "mainMenu_workshop",
        "mainMenu_googlePlayServices",
        "mainMenu_accounts",
        "promo_code"
    };

    #endregion

    public MainMenuBlock()
        : base("MainMenu/MainMenuContent")
    {
    }

    public override Transform ContentTransform
    {
        // Children go under the prefab's "content" child; before the prefab exists this is null.
        get { return Instance ? Instance.transform.Find("content") : null; }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        const int columnCount = 4;

        // Captions in tile order, parallel to SPRITES.
        string[] texts =
        {
            Language.Menu_Dialog.HowToPlay,
            Language.Menu_Dialog.Help,
            Language.Menu_Dialog.News,
            Language.Menu_Dialog.Settings,
            Language.Menu_Dialog.PlayerProfile,
            Language.Menu_Dialog.Rating,
            Language.Menu_Dialog.Marches,
            Language.Menu_Dialog.Research,
            Language.Menu_Dialog.Craft,
            Language.Menu_Dialog.Hero,
            Language.Menu_Dialog.Blacklist,
            Language.Menu_Dialog.Bookmarks,
            Language.Menu_Dialog.Navigation,
            Language.Menu_Dialog.Tasks,
            Language.Menu_Dialog.AboutGame,
            Language.Menu_Dialog.Workshop,
            Language.GooglePlay_Dialog.MenuNameIcon,
            Language.Menu_Dialog.Account,
            Language.Menu_Dialog.PromoCodes
        };

        int countItems = texts.Length;

        int index = 0;

        // The loop makes countItems/columnCount full rows plus one more for the remainder. With 19
        // items that is 4 full rows and a fifth row of 19 % 4 = 3 tiles. When the count is a
        // multiple of four, the extra row still gets created with no tiles, only its leading
        // spacing.
        for (int i = 0, countRows = countItems/columnCount; i < countRows + 1; i++)
        {
            DynamicControl row = AddChild(new HorizontalLayout(HorizontalAnchor.Left, "LayoutControl"));

            AddHorizontalSpacing(row);

            // Only the final row takes the remainder; every other row gets columnCount tiles.
            int countColumns = i == countRows ? countItems%columnCount : columnCount;

            for (int j = 0; j < countColumns; j++)
            {
                MainMenuBlockItem mainMenuBlockItem = new MainMenuBlockItem(index, texts[index], SPRITES[index]);
                row.AddChild(mainMenuBlockItem);
                mainMenuBlockItem.OnClickEvent += OnClickEvent;

                // Spacing goes between tiles, never after the last tile in a row.
                if (j < countColumns - 1)
                {
                    AddItemSpacing(row);
                }

                index++;
            }
        }
    }

    protected abstract void AddHorizontalSpacing(DynamicControl control);
    protected abstract void AddItemSpacing(DynamicControl control);

    /// <summary>
    /// Plays the click sound, then opens the panel matching the tile id; an id with no case is only
    /// logged. Research opens for the player's current city, and the hero panel opens with argument
    /// 1.
    /// </summary>
    protected void OnClickEvent(int id)
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        switch ((MainMenuElements) id)
        {
            case MainMenuElements.NEWS:
                PanelManager.OpenNews();
                break;
            case MainMenuElements.SETTINGS:
                PanelManager.ShowSettings();
                break;
            case MainMenuElements.BOOKMARKS:
                PanelManager.OpenBookmarksPanel(false);
                break;
            case MainMenuElements.BLACKLIST:
                PanelManager.OpenBlackList();
                break;
            case MainMenuElements.ABOUT_GAME:
                PanelManager.OpenAboutGame();
                break;
            case MainMenuElements.HOW_TO_PLAY:
                PanelManager.OpenHowToPlayDialog();
                break;
            case MainMenuElements.PROFILE:
                PanelManager.OpenPlayerProfile();
                break;
            case MainMenuElements.MARCH:
                PanelManager.OpenMarchPanel();
                break;
            case MainMenuElements.RESEARCH:
                PanelManager.OpenResearches(CoreBase.Game.User.CurrentCityId);
                break;
            case MainMenuElements.CRAFT:
                PanelManager.OpenCraft();
                break;
            case MainMenuElements.NAVIGATION:
                PanelManager.OpenNavigation();
                break;
            case MainMenuElements.TASKS:
                PanelManager.OpenTasksPanel();
                break;
            case MainMenuElements.HERO:
                PanelManager.OpenHeroPanel(1);
                break;
            case MainMenuElements.HELP:
                PanelManager.OpenHelpDialog();
                break;
            case MainMenuElements.RATINGS:
                PanelManager.ShowRatings();
                break;
            case MainMenuElements.WORKSHOP:
                PanelManager.OpenJewelry();
                break;
            case MainMenuElements.GOOGLE_SIGN_IN:
                PanelManager.OpenGoogleSignIn();
                break;
            case MainMenuElements.SOCIALS:
                PanelManager.OpenSocialPanel();
                break;
            case MainMenuElements.PROMOCODES:
                PanelManager.OpenPromocodePanel();
                break;
            default:
                Debug.Log(id);
                break;
        }
    }

    /// <summary>
    /// Closes every open panel and makes the master GUI visible.
    /// </summary>
    public void Master()
    {
        PanelManager.CloseAll();
        Ngui.gui.Master.Visible = true;
    }
}
