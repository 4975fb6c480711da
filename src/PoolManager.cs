/*
 * Keeps a scene-wide pool of prebuilt UI controls and a cache of prefabs loaded by path, so panels
 * can reuse objects instead of creating them. Instance lazily creates a Pool GameObject. Its Awake
 * starts PreparePool on PanelManager and subscribes to the language change. PreparePool loads the
 * listed prefabs one by one, waits for that language change, then seeds the control pool.
 * AddControl detaches and deactivates a control into a stack keyed by its class name, GetControl
 * pops from that stack, and Clean empties every stack. Low-memory configuration loads fewer
 * prefabs and turns pooling off.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PoolManager : MonoBehaviour
{
    public PoolManager()
    {
    }

    /// <summary>
    /// Default cap per class: a stack that already holds 60 controls rejects the next one.
    /// </summary>
    private const int MAX_POOL_COUNT = 60;

    /// <summary>
    /// Prefabs from ControlResourcePoolList keyed by their path. PreparePool fills it and
    /// GetResource reads it.
    /// </summary>
    private readonly Dictionary<string, UnityEngine.Object> _controlResourcePool = new Dictionary<string, UnityEngine.Object>();
    /// <summary>
    /// One stack per simple class name, so classes with the same name in different namespaces share
    /// a stack, such as the global UpPanel and the one in Veltelix.
    /// </summary>
    private readonly Dictionary<string, Stack<DynamicControl>> _pool             = new Dictionary<string, Stack<DynamicControl>>();

    /// <summary>
    /// Loaded in this order. Under low-memory configuration only the first two entries are loaded.
    /// </summary>
    private readonly string[] ControlResourcePoolList = new string[]
    {
        "Effects/CityEffects/CityEffects",
        "ViewPrefabs/CellView/CellView",
        "GUI/Dynamics/Controls/ChatPanel/ChatMessage",
        "GUI/Dynamics/Panels/EmptyPanel",
        "GUI/Dynamics/Panels/EmptyDialogWithShading",
        "GUI/Dynamics/Controls/PanelCaption",
        "GUI/Dynamics/Controls/EmptyControlWithBackground",
        "GUI/Dynamics/Controls/BackgroundControl",
        "GUI/Dynamics/Controls/BuildingsStorePanel/BuildingsStoreItem",
        "GUI/Dynamics/Controls/Blocks/Description",
        "GUI/Dynamics/Controls/Blocks/Improve",
        "GUI/Dynamics/Controls/Blocks/Progress",
        "GUI/Dynamics/Controls/Blocks/Requirement",
        "GUI/Dynamics/Controls/Blocks/RequirementItem",
        "GUI/Dynamics/Controls/Blocks/Bonus",
        "GUI/Dynamics/Controls/Blocks/BonusItem",
        "GUI/Dynamics/Controls/BuildingsPanel/RemoveBlock",
        "GUI/Dynamics/Controls/GameItem",
        "GUI/Dynamics/Controls/GameItemBonus",
        "GUI/Dynamics/Controls/GameItemBonusItem"
    };

    private bool _inited;
    private bool _languageLoaded;

    /// <summary>
    /// Creates the pool on first access, which requires PanelManager and its PanelsRoot to exist.
    /// </summary>
    public static PoolManager Instance
    {
        get
        {
            if(_instance == null)
                Create();
            return _instance;
        }
    }

    public Transform Root
    {
        get { return transform; }
    }

    public static void Create()
    {
        var pool = new GameObject("Pool");
        pool.transform.parent = PanelManager.Instance.PanelsRoot.parent;
        // Places the pool 3000 units left of the panels' parent origin, at unit scale.
        pool.transform.localPosition = new Vector3(-3000, 0, 0);
        pool.transform.localScale = Vector3.one;
        // Awake runs inside AddComponent, before _instance is assigned, so Awake must not read
        // Instance.
        _instance = pool.AddComponent<PoolManager>();
    }

    /// <summary>
    /// Cleans every pooled control. The emptied stacks and the prefab cache stay in place.
    /// </summary>
    public void Clean()
    {
        foreach(KeyValuePair<string, Stack<DynamicControl>> pair in _pool)
        {
            while(pair.Value.Count > 0)
            {
                pair.Value.Pop().Clean();
            }
        }
    }

    /// <summary>
    /// Returns true only if the control was pooled. A null control just returns false. A rejected
    /// control (low memory or a full stack) is cleaned instead of pooled.
    /// </summary>
    public bool AddControl(DynamicControl control, int maxPoolCount = MAX_POOL_COUNT)
    {
        if(control == null)
            return false;

        if(CoreBase.Params.LowMemoryConfig)
        {
            control.Clean();

            return false;
        }

        var type = control.GetType().Name;
        if(!_pool.ContainsKey(type))
            _pool[type] = new Stack<DynamicControl>();

        Stack<DynamicControl> stack = _pool[type];
        if(stack.Count >= maxPoolCount)
        {
            control.Clean();
            return false;
        }

        if(control.Parent != null)
        {
            control.Parent.RemoveChild(control);
        }
        else
        {
            control.Instance.transform.parent = Root;
        }

        // Visible is reset to true while the GameObject itself is deactivated below, so a pooled
        // control is hidden by SetActive rather than by its Visible flag.
        control.Visible = true;

        control.Pooled();

        control.SetPositionAndRect(0, 0, -1, -1, true);
        control.Instance.SetActive(false);

        stack.Push(control);
        return true;
    }

    /// <summary>
    /// Looks up exact class names only, so GetControl&lt;DynamicControl&gt; never returns a pooled
    /// BuildingsStoreItem. Returns null when no stack exists or it is empty; otherwise it calls
    /// Unpooled on the popped control.
    /// </summary>
    public T GetControl<T>() where T : DynamicControl
    {
        var type = typeof(T).Name;
        if(!_pool.ContainsKey(type))
            return null;

        Stack<DynamicControl> stack = _pool[type];
        var control = stack.Count > 0 ? stack.Pop() as T : null;

        if(control != null)
            control.Unpooled();

        return control;
    }

    /// <summary>
    /// Returns null when the path was never loaded, failed to load, or holds something that is not
    /// a T. Loading is asynchronous, so early calls can miss.
    /// </summary>
    public T GetResource<T>(string path) where T : UnityEngine.Object
    {
        UnityEngine.Object resource;

        _controlResourcePool.TryGetValue(path, out resource);

        return resource as T;
    }

    private void Awake()
    {
        // The coroutine runs on PanelManager, so its lifetime follows that object rather than the
        // pool.
        PanelManager.Instance.StartCoroutine(PreparePool());
        LanguageInitializer.LanguageChanged += LanguageChangedHandler;
    }

    private void LanguageChangedHandler()
    {
        // Handles a single event: after setting the flag PreparePool waits on, it unsubscribes
        // itself.
        _languageLoaded = true;
        LanguageInitializer.LanguageChanged -= LanguageChangedHandler;
    }

    private IEnumerator PreparePool()
    {
        yield return new WaitForSeconds(0.1f);

        CoreBase.Log("PreparePool: control resources loading");

        for(int i = 0; i < ControlResourcePoolList.Length; i++)
        {
            if(CoreBase.Params.LowMemoryConfig)
            {
                if(i >= 2)
                    break;
            }

            var path = ControlResourcePoolList[i];
            ResourceRequest request = Resources.LoadAsync<GameObject>(path);
            yield return request;

            var resource = (request.asset as GameObject);
            // A missing prefab is logged and skipped. A loaded one costs an extra frame before the
            // next load.
            if(!resource)
            {
                CoreBase.LogError("Invalid resource path for pool: {0}", path);
            }
            else
            {
                _controlResourcePool[path] = resource;
                yield return null;
            }
        }

        CoreBase.LogVerbose("PreparePool: resources loaded");

        // Pool filling goes on only after a LanguageChanged event raised after Awake subscribed.
        while(!_languageLoaded)
            yield return null;

        CoreBase.LogVerbose("PreparePool: start fill pool");

        DynamicControl control = new PanelCaptionControl();
        control.InitializeResource();

        // Under low-memory configuration AddControl cleans this control instead of pooling it, and
        // the coroutine stops right after.
        AddControl(control, MAX_POOL_COUNT);

        yield return null;

        if(CoreBase.Params.LowMemoryConfig)
        {
            CoreBase.Log("PreparePool: low memory config done");
            yield break;
        }

        // Seeds four store items, one per frame, to spread the creation cost.
        for(int i = 0; i < 4; ++i)
        {
            control = new BuildingsStoreItem();

            control.InitializeResource();

            AddControl(control, MAX_POOL_COUNT);

            yield return null;
        }

        yield return null;

        CoreBase.Log("PreparePool: done");
    }

    private static PoolManager _instance;
}
