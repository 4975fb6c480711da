// The host's part of the scenes, which are not written: builds their root objects with their
// components as the scenes would, and points Parameters at this machine.
// "Game": the cameras, the input controller, the map views and CoreLoader, which loads "Main"
// (additive) when no object is tagged "Core"; "Main": the Core object and the NGUI root.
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
            if (options.PersistentDataPath != null) Host.PersistentDataPath = options.PersistentDataPath;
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
            switcher.WorldView = Child(views, "WorldView").AddComponent<KingdomView_v2>();
            switcher.KingdomsView = Child(views, "KingdomsView").AddComponent<KingdomsView>();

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

            var core = new GameObject("Core") { tag = "Core" };
            core.AddComponent<Core>();
            Apply(core.AddComponent<Parameters>(), options);
            core.AddComponent<Game>();
            core.AddComponent<GuiManagerMobile>();
            core.AddComponent<PanelManager>().BaseNguiObject = ui;
            var ngui = core.AddComponent<Ngui>();
            ngui.View = ui.AddComponent<NguiRootContext>();

            new GameObject("BackofficeTracker").AddComponent<BackofficeTracker>();
            new GameObject("InAppBilling").AddComponent<InAppBilling>();
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }
    }
}
