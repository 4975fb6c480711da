// The host's part of the scenes, which are not written: builds their root objects with their
// components as the scenes would, and points Parameters at this machine.
// "Game": the cameras, the input controller, the map views and CoreLoader, which loads "Main"
// (additive) when no object is tagged "Core"; "Main": the Core object, the NGUI root and the chat strip.
using UnityEngine;

namespace Player
{
    public class SceneOptions
    {
        public string Ip = "127.0.0.1";
        public int Port = 9999;
        // Root of main.json (versions/M.m.b/and_<TextureCompression>/main.json); default: http on Ip:Port.
        public string MainJsonRoot;
        public string Version = "1.0.0";
        public string DictionaryBundleUrl = "configs/game.dictionary.export.unity3d";
        public bool CustomCaching = true;
        public string ResourcesFolder;
        public string PersistentDataPath;
    }

    public static class Scene
    {
        /// <summary>Registers the scenes and asks for "Game", the first one; they load in the next frame.</summary>
        public static void Build(SceneOptions options)
        {
            if (options.ResourcesFolder != null) Host.ResourcesFolder = options.ResourcesFolder;
            if (options.PersistentDataPath != null) Host.PersistentDataPath = System.IO.Path.GetFullPath(options.PersistentDataPath);
            Host.RegisterScene("Game", BuildGame);
            Host.RegisterScene("Main", () => BuildMain(options));
            Application.LoadLevel("Game");
        }

        /// <summary>Points the settings at this machine.</summary>
        public static void Apply(Parameters parameters, SceneOptions options)
        {
            parameters.Ip = options.Ip;
            parameters.Port = options.Port;
            parameters.MainJsonRoot = options.MainJsonRoot ?? "http://" + options.Ip + ":" + options.Port + "/";
            parameters.VersionValue = options.Version;
            parameters.DictionaryBundleUrl = options.DictionaryBundleUrl;
            parameters.CustomCaching = options.CustomCaching;
        }

        private static void BuildGame()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();

            new GameObject("InputController").AddComponent<InputController_v2>();

            var views = new GameObject("Views");
            var switcher = views.AddComponent<ViewSwitcher>();
            switcher.CityView = Child(views, "CityView").AddComponent<CityViewMobile>();
            var world = Child(views, "WorldView").AddComponent<KingdomView_v2>();
            switcher.WorldView = world;
            // The world map's serialized parts (blank): its grid, light, the holders of marches, blocks and pooled objects, the block prefab.
            world.Grid = Part(world.gameObject, "Grid").GetComponent<GridHelper>();
            world.LightObject = Part(world.gameObject, "Light").GetComponent<Light>();
            world.MarchesContainer = Part(world.gameObject, "Marches");
            world.BlockTransform = Part(world.gameObject, "Blocks").transform;
            world.Pool = Part(world.gameObject, "Pool").transform;
            world.KingdomBlockPrefab = Resources.Load<GameObject>("ViewPrefabs/GlobalMap/KingdomBlock");
            // The block prefab's cells: a block is 4 x 8 map cells, each a location with its tile and decor (blank parts).
            var block = world.KingdomBlockPrefab.GetComponent<KingdomBlock>();
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 8; y++)
                {
                    Transform cell = block.transform.Find("Cell" + x + "_" + y);
                    block.Config.Add(new KingdomBlock.KingdomBlockConfig
                    {
                        Index = new Vector2(x, y), Tile = cell.Find("Tile").GetComponent<KingdomTile>(),
                        Decor = cell.Find("Decor").GetComponent<KingdomTile>(), Location = cell.Find("Location").GetComponent<KingdomLocation>(),
                    });
                }
            var kingdoms = Child(views, "KingdomsView").AddComponent<KingdomsView>();
            switcher.KingdomsView = kingdoms;
            // The kingdoms map's serialized parts: the marker and background prefabs, its 13 background sprites, the zoom range.
            kingdoms.KingdomsInfoPrefab = Resources.Load<GameObject>("ViewPrefabs/KingdomsMap/KingdomsInfo");
            kingdoms.KingdomsBackPrefab = Resources.Load<GameObject>("ViewPrefabs/KingdomsMap/KingdomsBack");
            kingdoms.CompetitionsArrowEffectPrefab = Resources.Load<GameObject>("ViewPrefabs/KingdomsMap/CompetitionsArrowEffect");
            for (int i = 0; i < 13; i++)
                kingdoms.BackSprites.Add(Resources.Load<Sprite>("ViewPrefabs/KingdomsMap/Back" + i));
            kingdoms.MinimumZoom = 2;
            kingdoms.MaximumZoom = 6;

            new GameObject("CoreLoader").AddComponent<CoreLoader>();
        }

        private static void BuildMain(SceneOptions options)
        {
            var ui = new GameObject("UI Root");
            ui.AddComponent<UIRoot>();
            ui.AddComponent<UIPanel>();
            var guiCamera = Child(ui, "Camera");
            guiCamera.tag = "NGUICamera";
            guiCamera.AddComponent<Camera>();
            guiCamera.AddComponent<UICamera>();
            Child(ui, "Panels").tag = "PanelsRoot";
            // The panel of the maps' labels (kingdom names, location and march labels).
            var locationUI = Child(ui, "LocationUI");
            locationUI.AddComponent<UIPanel>();
            locationUI.AddComponent<LocationUIController>();
            // The left panel's quest button, which hands itself to LeftPanel.QuestButtonGameObject (the tutorial's spot).
            var questButton = Child(Child(ui, "LeftPanel"), "QuestButton");
            questButton.AddComponent<UISprite>();
            questButton.AddComponent<GameObjectBinding>().Path = "LeftPanel.QuestButtonGameObject";

            var core = new GameObject("Core") { tag = "Core" };
            core.AddComponent<Core>();
            Apply(core.AddComponent<Parameters>(), options);
            core.AddComponent<Game>();
            core.AddComponent<GuiManagerMobile>();
            core.AddComponent<PanelManager>().BaseNguiObject = ui;
            var ngui = core.AddComponent<Ngui>();
            ngui.View = ui.AddComponent<NguiRootContext>();
            // The main screen's chat strip: each room's last messages; a tap opens ChatPanel.
            Part(ui, "ChatMiniPanel").GetComponent<ChatMiniPanel>();

            // The 3D offers and the daily-bonus chest shown over the UI (CommonPanel).
            var fishka = new GameObject("FishkaScene");
            var offers = Child(fishka, "OfferScene");
            Child(offers, "TriggerOffer");
            Child(offers, "SpecialOffer");
            Child(offers, "PackageOffer");
            Child(fishka, "Chest").AddComponent<Animator>();

            new GameObject("BackofficeTracker").AddComponent<BackofficeTracker>();
            new GameObject("InAppBilling").AddComponent<InAppBilling>();
        }

        /// <summary>A blank part of a scene object, whose own references are wired as a missing prefab's are.</summary>
        private static GameObject Part(GameObject parent, string name)
        {
            var part = Object.Instantiate(Resources.Load<GameObject>(name));
            part.name = name;
            part.transform.parent = parent.transform;
            return part;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }
    }
}
