/*
 * Shows one city building on the map. Init records ids, asks the prefab bundle loader for the
 * building's level skin, and subscribes to building-queue and destroy-queue changes. When the
 * loader answers, BuildingLoadedCallback clones the prefab under this object and runs a fixed
 * chain of preparation steps: sorting layers and orders stacked above Layer, materials, shadows,
 * animations, collider and level label. BuildingLoaded then fires. The flags _animationsVisible
 * and _effectsVisible are shared by the construction hammer, the upgrade-end effect and the queue
 * handlers, and each change to them is followed by ToggleAnimations and ToggleEffects so the
 * children follow. Upgrade reloads the prefab only when the skin changes, and click highlighting
 * swaps the sprite materials for a temporary copy.
 */
using DictionaryInfo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Material = UnityEngine.Material;

public class BuildingView : InteractiveMapObject
{
    /// <summary>
    /// Key of the building data, copied in Init and written to the click log.
    /// </summary>
    public string BuildingKey;
    /// <summary>
    /// Building type enum cast to int in Init; the value 2 makes the pinn effect also obey the
    /// effects switches.
    /// </summary>
    public int BuildingId;
    public int CityId;
    /// <summary>
    /// Copied from Layer in PrepareSprite; the loaded instance is placed at local z equal to minus
    /// this value.
    /// </summary>
    public int LayerOrder;

    /// <summary>
    /// Current building data; Upgrade replaces it, and level, type and queue lookups read it.
    /// </summary>
    public Data.BuildingData Building;

    public BuildingType Type;
    /// <summary>
    /// First sprite renderer found in the prefab; labels, the hammer, the upgrade effect and the
    /// collider are positioned from it.
    /// </summary>
    public SpriteRenderer SpriteRndr;
    public SpriteRenderer[] SpriteRndrs;

    /// <summary>
    /// Raised after every load attempt, including when the prefab is null or has no sprites, so
    /// listeners must check IsLoaded.
    /// </summary>
    public event ParameterHandler<BuildingView> BuildingLoaded;

    private ViewLabel_v2 _label;
    private GameObject _buildingObj;
    private GameObject _buildingHammer;
    private GameObject _updateEndEffect;
    private Transform _animations;
    private Transform _effects;
    private Transform _pinnEffect;

    /// <summary>
    /// Remembered so that a label created during a later load still receives the last value given
    /// to SetCanUpgrade.
    /// </summary>
    private bool _canUpgrade;
    /// <summary>
    /// Sorting layer given to every renderer this view configures.
    /// </summary>
    private string _sortingLayerName = "1_1";
    private bool _effectsVisible = true;
    private bool _pinnEnabled = true;
    private bool _animationsVisible = true;
    /// <summary>
    /// Set in OnDestroy so that a load callback arriving afterwards does nothing.
    /// </summary>
    private bool _isDestroyed;
    /// <summary>
    /// Per-view copy of the shared building material, used only during the click highlight and
    /// destroyed when replaced or stopped.
    /// </summary>
    private Material _clickMtrl;
    private IEnumerator _clickRoutine;

    private string _skinUrl;

    /// <summary>
    /// Shared by all views and loaded from Resources on the first callback; the click highlight
    /// does nothing until it exists.
    /// </summary>
    private static Material _buidingMtrl;
    /// <summary>
    /// Shared by all views; loaded asynchronously the first time an upgrade-end effect plays.
    /// </summary>
    private static GameObject _updateEndPrefab;

    /// <summary>
    /// Base sorting order: the pinn and mesh renderers draw at +1, particles at +2, hammer
    /// particles and dynamic-shadow models at +3.
    /// </summary>
    public int Layer
    {
        get;
        set;
    }

    /// <summary>
    /// Set only after the full preparation chain finishes; Upgrade clears it before loading a new
    /// skin.
    /// </summary>
    public bool IsLoaded
    {
        get;
        private set;
    }

    /// <summary>
    /// Marks the view destroyed so that pending load callbacks return, and frees the click material
    /// copy.
    /// </summary>
    void OnDestroy()
    {
        _isDestroyed = true;
        if (_clickMtrl != null) Destroy(_clickMtrl);
    }

    /// <summary>
    /// Total length of the current click highlight; ClickAnimationCoroutine reads it on every
    /// frame.
    /// </summary>
    public float clickAnimationTime = 0f;

    /// <summary>
    /// A null prefab only notifies listeners. Otherwise the previous instance is replaced, which is
    /// what makes Upgrade reloads swap the skin.
    /// </summary>
    private void BuildingLoadedCallback(GameObject go)
    {
        if (_isDestroyed)
        {
            return;
        }
        if (go == null)
        {
            if (this.BuildingLoaded != null)
            {
                BuildingLoaded(this);
            }
            return;
        }
        if (_buidingMtrl == null)
        {
            _buidingMtrl = (Material)Resources.Load("BuildingMaterials/building_mtrl");
        }
        if (_buildingObj != null) GameObject.Destroy(_buildingObj);
        _buildingObj = (GameObject)GameObject.Instantiate(go, Vector3.zero, Quaternion.identity);
        if (!_buildingObj.activeSelf) _buildingObj.SetActive(true);
        // PrepareSprite must come first because it sets LayerOrder, SpriteRndr and _effects, which
        // the position below and the later steps use. A prefab without active sprites is parented
        // but not prepared, and IsLoaded stays false.
        if (!PrepareSprite())
        {
            _buildingObj.transform.parent = transform;
            if (this.BuildingLoaded != null)
            {
                BuildingLoaded(this);
            }
            return;
        }
        _buildingObj.transform.parent = transform;
        // Example: Layer 5 gives LayerOrder 5, so the instance sits at local z -5.
        _buildingObj.transform.localPosition = new Vector3(0, 0, -LayerOrder);
        PreparePinnEffect();
        // The pinn stays hidden until EnablePinnEffect(true) is called.
        EnablePinnEffect(false);
        PrepareShaders();
        PrepareParticleEffects();
        PrepareLabel();
        // CreateShadows also looks up the animations child that PrepareAnimations and
        // ToggleAnimations rely on, so it must run before them.
        CreateShadows();
        PrepareAnimations();
        PrepareCollider();
        // Reapplies the stored flag now that the label may exist.
        SetCanUpgrade(_canUpgrade);
        _buildingObj.AddComponent<ParticleSystemHelper>().Init();
        // May hide animations and effects if the building is queued; the two toggles then apply
        // the current flags.
        BuildingProcessEffect();
        ToggleAnimations();
        ToggleEffects();

        IsLoaded = true;
        if (this.BuildingLoaded != null)
        {
            BuildingLoaded(this);
        }
    }

    /// <summary>
    /// Looks for a "pinn" child and draws all its renderers one order above Layer.
    /// </summary>
    private void PreparePinnEffect()
    {
        _pinnEffect = _buildingObj.transform.FindChild("pinn");
        if (_pinnEffect == null)
        {
            return;
        }
        Renderer[] rndrs = _pinnEffect.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < rndrs.Length; i++)
        {
            rndrs[i].sortingLayerName = _sortingLayerName;
            rndrs[i].sortingOrder = Layer + 1;
        }
    }

    /// <summary>
    /// Only mesh renderers, inactive ones included, get layer and order here; sprites are handled
    /// in PrepareSprite and particles in PrepareParticleEffects.
    /// </summary>
    private void PrepareShaders()
    {
        Renderer[] rndrs = _buildingObj.GetComponentsInChildren<Renderer>(true);

        for (int i = 0; i < rndrs.Length; i++)
        {
            if (rndrs[i] is MeshRenderer)
            {
                rndrs[i].sortingLayerName = _sortingLayerName;
                rndrs[i].sortingOrder = Layer + 1;
            }
        }
    }

    private void PrepareParticleEffects()
    {
        ParticleSystem[] particles = _buildingObj.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].GetComponent<Renderer>().sortingLayerName = _sortingLayerName;
            particles[i].GetComponent<Renderer>().sortingOrder = Layer + 2;
        }
    }

    /// <summary>
    /// Each sprite's order is Layer minus its local z truncated to int. With Layer 10, a sprite at
    /// z -3 gets 13 and one at z 2 gets 8. Returns false when no active sprite renderer exists.
    /// </summary>
    private bool PrepareSprite()
    {
        SpriteRndrs = _buildingObj.GetComponentsInChildren<SpriteRenderer>();
        if (SpriteRndrs.Length == 0)
        {
            return false;
        }

        SpriteRndr = SpriteRndrs[0];

        LayerOrder = Layer;
        for (int i = 0; i < SpriteRndrs.Length; i++)
        {
            SpriteRndrs[i].sharedMaterial = _buidingMtrl;
            SpriteRndrs[i].sortingLayerName = this._sortingLayerName;
            SpriteRndrs[i].sortingOrder = (Layer - (int)SpriteRndrs[i].transform.localPosition.z);
        }

        // A label exists here only on a reload after Upgrade; PrepareLabel moves it again
        // afterwards.
        if (_label)
        {
            _label.gameObject.transform.localPosition = new Vector3(0, 0, SpriteRndr.gameObject.transform.localPosition.z - 0.1f);
        }

        _effects = _buildingObj.transform.FindChild("effects");

        return true;
    }

    /// <summary>
    /// Moves an existing label under the "lvl" child, or under this view when there is none,
    /// placing it 100 units in front of the main sprite. A label is created only for level above 0.
    /// </summary>
    private void PrepareLabel()
    {
        if (_buildingObj == null)
        {
            return;
        }
        if (_label != null)
        {
            var lvl = _buildingObj.transform.FindChild("lvl");
            _label.gameObject.transform.parent = lvl == null ? transform : lvl;
            if (!SpriteRndr)
            {
                _label.gameObject.transform.localPosition = new Vector3(0, 0, -100);
            }
            else
            {
                _label.gameObject.transform.localPosition = new Vector3(0, 0, SpriteRndr.gameObject.transform.localPosition.z - 100);
            }
        }

        if (Building.Level > 0)
        {
            if (_label == null)
                CreateLabel(Building.Level);
            // A building whose MaxLevel is 1 or less passes -1 instead of its level.
            _label.SetLevel(Building.Building.MaxLevel > 1 ? Building.Level : -1);
        }
    }

    /// <summary>
    /// Cache key built from the texture name and a shader label; as a struct, keys with equal
    /// fields compare equal.
    /// </summary>
    struct MaterialData
    {
        public string texture;
        public string shader;
    }

    /// <summary>
    /// Shared by all views; nothing in this class removes entries.
    /// </summary>
    static private readonly Dictionary<MaterialData, Material> materialsCache = new Dictionary<MaterialData, Material>();

    /// <summary>
    /// Finds a "Shadow" or "Shadow 1" child under "animations", reads its tint with alpha forced to
    /// 0.8, hides its renderer and gives every skinned model below a shadow-aware material. Then
    /// each Animation with its own "Shadow" child repeats this with that shadow. DynamicShadows on
    /// the city view picks the material kind.
    /// </summary>
    public void CreateShadows()
    {
        if (_buildingObj == null)
        {
            return;
        }
        bool isDynamic = CityView_v2.Instance.DynamicShadows;
        _animations = _buildingObj.transform.FindChild("animations");
        Vector4 shadowColor = Vector4.zero;

        if (_animations != null)
        {
            Transform shadow = _animations.transform.FindChild("Shadow");
            if (shadow == null)
            {
                shadow = _animations.FindChild("Shadow 1");
            }
            if (shadow != null && shadow.gameObject.name.ToLower().Contains("shadow") && shadow.GetComponent<Renderer>() != null)
            {
                // Prefers the shared material and falls back to the renderer's instance material.
                Material m = shadow.GetComponent<Renderer>().sharedMaterial != null ? shadow.GetComponent<Renderer>().sharedMaterial : shadow.GetComponent<Renderer>().material;
                if (m != null)
                {
                    shadowColor = m.GetVector("_DiffuseTint");
                }
                // With no material the tint stays zero, so the result is black at alpha 0.8.
                shadowColor = new Vector4(shadowColor.x, shadowColor.y, shadowColor.z, 0.8f);
                shadow.GetComponent<Renderer>().enabled = false;
            }

            if (shadow != null && shadow.GetComponent<Renderer>() != null)
            {
                SkinnedMeshRenderer[] models = _animations.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                foreach (SkinnedMeshRenderer model in models)
                {
                    AttachShadow(model, shadow, shadowColor, isDynamic);
                }
            }

            Animation[] anims = _animations.transform.GetComponentsInChildren<Animation>(true);
            foreach (Animation anim in anims)
            {
                Transform animShadow = anim.transform.FindChild("Shadow");
                if (!animShadow)
                {
                    continue;
                }

                Renderer animShadowRenderer = animShadow.GetComponent<Renderer>();
                if (!animShadowRenderer)
                {
                    continue;
                }
                animShadowRenderer.enabled = false;

                // Overwrites the colour from the first pass, so each animated group uses the tint
                // of its own shadow.
                shadowColor = animShadowRenderer.sharedMaterial.GetVector("_DiffuseTint");
                shadowColor = new Vector4(shadowColor.x, shadowColor.y, shadowColor.z, 0.8f);

                SkinnedMeshRenderer[] models = anim.transform.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                foreach (SkinnedMeshRenderer model in models)
                {
                    AttachShadow(model, animShadow, shadowColor, isDynamic);
                }
            }
        }
    }

    /// <summary>
    /// Static mode reuses a cached Custom/Diffuse material per texture name. Dynamic mode gives
    /// each model a new Custom/Diffuse Shadowed material carrying the receiver's world-to-local
    /// matrix and colour, sorted at Layer + 3.
    /// </summary>
    private void AttachShadow(SkinnedMeshRenderer model, Transform shadow, Color shadowColor, bool isDynamic)
    {
        if (!isDynamic)
        {
            // Models without a texture all share one key, and models whose textures share a name
            // share one material.
            MaterialData md = new MaterialData
            {
                texture = model.sharedMaterial.mainTexture == null ? string.Empty : model.sharedMaterial.mainTexture.name,
                shader = "Diffuse"
            };
            Material implementMaterial;
            if (!materialsCache.TryGetValue(md, out implementMaterial))
            {
                Shader targetShader = Shader.Find("Custom/Diffuse");
                implementMaterial = new Material(targetShader);
                implementMaterial.mainTexture = model.GetComponent<Renderer>().sharedMaterial.mainTexture;

                materialsCache.Add(md, implementMaterial);
            }
            model.sharedMaterial = implementMaterial;
        }
        else
        {
            var mtrl = new Material(Shader.Find("Custom/Diffuse Shadowed"));
            mtrl.name = "Diffuse Shadowed";

            // A model with no material keeps it unchanged and gets no shadow.
            if (model.sharedMaterial == null)
            {
                CoreBase.LogWarning("No material on model: " + _buildingObj.name);
                return;
            }
            mtrl.mainTexture = model.sharedMaterial.mainTexture;

            model.sharedMaterial = mtrl;
            model.sharedMaterial.SetMatrix("_World2Receiver", shadow.GetComponent<Renderer>().worldToLocalMatrix);
            model.sharedMaterial.SetVector("_ShadowColor", shadowColor);
            model.sortingLayerName = this._sortingLayerName;
            model.sortingOrder = Layer + 3;
        }
    }

    /// <summary>
    /// Children named "Dynamic" or "Static" are switched by OpenGL 3 support, and renderers using
    /// Custom/Shadow Shader are hidden. Each active Animation then gets an AnimationHelper holding
    /// all renderers beneath it, inactive ones included.
    /// </summary>
    private void PrepareAnimations()
    {
        if (_animations != null)
        {
            for (int i = 0; i < _animations.childCount; i++)
            {
                Transform child = _animations.GetChild(i);
                if (child.name == "Dynamic")
                {
                    child.gameObject.SetActive(CoreBase.Params.SupportOpenGL3);
                }
                else if (child.name == "Static")
                {
                    child.gameObject.SetActive(!CoreBase.Params.SupportOpenGL3);
                }

                if (child.GetComponent<Renderer>() != null && string.Equals(child.GetComponent<Renderer>().sharedMaterial.shader.name, "Custom/Shadow Shader"))
                {
                    child.GetComponent<Renderer>().enabled = false;
                }
            }

            Animation[] anims = _animations.GetComponentsInChildren<Animation>();
            foreach (Animation anim in anims)
            {
                if (anim == null)
                {
                    continue;
                }

                AnimationHelper helper = anim.gameObject.AddComponent<AnimationHelper>();
                helper.Init(anim, anim.gameObject.GetComponentsInChildren<Renderer>(true), 15);
            }
        }
    }

    /// <summary>
    /// Turns on the polygon collider of the main sprite object when it exists but is disabled.
    /// </summary>
    private void PrepareCollider()
    {
        PolygonCollider2D collider = SpriteRndr.transform.GetComponent<PolygonCollider2D>();
        if (collider != null && !collider.enabled) collider.enabled = true;
    }

    /// <summary>
    /// Shows the hammer while the building is in the build or destroy queue. It returns early when
    /// a hammer already exists, so repeated queue events don't stack copies. The hammer goes at the
    /// "bs" marker, or else at the sprite, 20 units nearer in z, and hides animations and effects.
    /// </summary>
    private void BuildingProcessEffect()
    {
        if (!_buildingObj || Building == null || _buildingHammer != null)
        {
            return;
        }
        Data.BuildingData queueBuilding = DataHelper.GetQueueBuilding(Building.Key, CityId);
        Data.BuildingData destroyBuilding = DataHelper.GetDestroyBuilding(Building.Key, CityId);
        Data.BuildingData building = queueBuilding != null ? queueBuilding : destroyBuilding;
        if (building == null)
        {
            return;
        }

        GameObject prefab = (GameObject)Resources.Load("Build_places/Update_building");
        Transform marker = _buildingObj.transform.FindChild("bs");
        _buildingHammer = (GameObject)GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        _buildingHammer.transform.parent = transform;
        if (SpriteRndr != null)
        {
            if (marker != null)
            {
                _buildingHammer.transform.position = new Vector3(marker.transform.position.x, marker.transform.position.y, SpriteRndr.transform.position.z - 20);
            }
            else
            {
                _buildingHammer.transform.position = SpriteRndr.transform.position - new Vector3(0, 0, 20);
            }
            ParticleSystem[] particles = _buildingHammer.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].GetComponent<Renderer>().sortingLayerName = this._sortingLayerName;
                particles[i].GetComponent<Renderer>().sortingOrder = this.Layer + 3;
            }
        }

        _animationsVisible = false;
        _effectsVisible = false;
        ToggleAnimations();
        ToggleEffects();
    }

    /// <summary>
    /// Runs after a half-second delay. It waits for an instance, quits if an effect is already
    /// showing, and loads the prefab once. The effect goes at the "be" marker with particle order
    /// Layer + 3000, well above the other offsets, and animations and effects are hidden for 1.8
    /// seconds.
    /// </summary>
    IEnumerator UpdateEndEffect()
    {
        yield return new WaitForSeconds(0.5f);

        // Checks once per frame until a prefab instance exists.
        while (!_buildingObj) // wait for building prefab
        {
            yield return null;
        }
        if (_updateEndEffect != null)
        {
            yield break;
        }

        if (!_updateEndPrefab)
        {
            ResourceRequest rr = Resources.LoadAsync<GameObject>("Build_places/Update_end");
            yield return rr;
            _updateEndPrefab = rr.asset as GameObject;
            if (!_updateEndPrefab) yield break;
        }

        _updateEndEffect = (GameObject)GameObject.Instantiate(_updateEndPrefab, Vector3.zero, Quaternion.identity);
        _updateEndEffect.transform.parent = transform;
        Transform marker = _buildingObj.transform.FindChild("be");
        if (SpriteRndr != null)
        {
            if (marker != null)
            {
                _updateEndEffect.transform.position = new Vector3(marker.transform.position.x, marker.transform.position.y, SpriteRndr.transform.position.z - 20);
            }
            else
            {
                _updateEndEffect.transform.position = SpriteRndr.transform.position - new Vector3(0, 0, 20);
            }
            ParticleSystem[] particles = _updateEndEffect.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].GetComponent<Renderer>().sortingLayerName = this._sortingLayerName;
                particles[i].GetComponent<Renderer>().sortingOrder = this.Layer + 3000;
            }
        }
        SoundManager.Instance.PlaySoundByName("tankard", String.Empty);

        _animationsVisible = false;
        _effectsVisible = false;
        ToggleAnimations();
        ToggleEffects();

        // After 1.8 seconds the effect is removed and both visibility flags are set back to true.
        Helper.Wait(1.8f, () =>
        {
            GameObject.Destroy(_updateEndEffect);
            _updateEndEffect = null;
            _animationsVisible = true;
            _effectsVisible = true;
            ToggleAnimations();
            ToggleEffects();
        });
    }

    /// <summary>
    /// Subscribes to BuildingManager events that only Destroy() removes, so the view has to be
    /// removed through that method.
    /// </summary>
    public void Init(CityData city, Data.BuildingData building)
    {
        CityId = city.Id;
        BuildingKey = building.Key;
        BuildingId = (int)building.Building.Type;
        _skinUrl = DataHelper.GetBuildingLevelSkin(building);
        Building = building;

        Bundles.Prefabs.Load(new LoadWaiter<GameObject> { Preload = false, sender = this, Callback = BuildingLoadedCallback }, _skinUrl);

        CoreBase.Game.BuildingManager.QueueChanged += BuildingQueueChangedHandler;
        CoreBase.Game.BuildingManager.DestroyChanged += BuildingDestroyChangedHandler;
    }

    public override void OnHover(bool hover)
    {
    }

    public override void OnClick()
    {
        CoreBase.Log("Building clicked: cityId={0}, key={1}, id={2}", CityId, BuildingKey, BuildingId);
        CoreBase.Game.CityManager.BuildingClicked(this);
    }

    /// <summary>
    /// The end effect starts in every case. An unchanged skin only refreshes the label; otherwise
    /// the old asset is unloaded and the new skin loaded, and the callback replaces the instance.
    /// </summary>
    public virtual void Upgrade(Data.BuildingData newData)
    {
        Building = newData;
        StartCoroutine(UpdateEndEffect());

        string newSkinUrl = DataHelper.GetBuildingLevelSkin(Building);
        if (newSkinUrl == _skinUrl)
        {
            PrepareLabel();
            return;
        }
        Bundles.Prefabs.UnloadAsset(_skinUrl);
        IsLoaded = false;
        _skinUrl = newSkinUrl;
        Bundles.Prefabs.Load(new LoadWaiter<GameObject> { Preload = false, sender = this, Callback = BuildingLoadedCallback }, _skinUrl);
    }

    /// <summary>
    /// Removes the event handlers before destroying the object, because OnDestroy does not remove
    /// them.
    /// </summary>
    public virtual void Destroy()
    {
        CoreBase.Game.BuildingManager.QueueChanged -= BuildingQueueChangedHandler;
        CoreBase.Game.BuildingManager.DestroyChanged -= BuildingDestroyChangedHandler;
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// The value is kept for later loads and passed on right away if a label exists.
    /// </summary>
    public void SetCanUpgrade(bool canUpgrade)
    {
        _canUpgrade = canUpgrade;
        if (_label == null)
        {
            return;
        }

        _label.SetCanUpgrade(canUpgrade);
    }

    /// <summary>
    /// Stops a running highlight first, so at most one routine drives the material.
    /// </summary>
    public void StartClickAnimation(float time)
    {
        clickAnimationTime = time;
        if (_clickRoutine != null) StopCoroutine(_clickRoutine);
        _clickRoutine = ClickAnimationCoroutine();
        StartCoroutine(_clickRoutine);
    }

    /// <summary>
    /// Shininess climbs by 2·dt/T per frame until half the time has passed, then falls. With T = 1s
    /// it rises to about 1 at 0.5s and back to about 0 at 1s. Sprites whose name contains "_ns"
    /// keep their material, and StopClickAnimation restores the others.
    /// </summary>
    private IEnumerator ClickAnimationCoroutine()
    {
        if (!_buidingMtrl)
        {
            yield break;
        }
        float time = clickAnimationTime;

        float shininess = 0f;

        if (_clickMtrl != null) Destroy(_clickMtrl);
        Material tempMtrl = new Material(_buidingMtrl);
        _clickMtrl = tempMtrl;
        foreach (SpriteRenderer rndr in SpriteRndrs)
        {
            if (rndr.name.IndexOf("_ns") > -1) continue;
            rndr.sharedMaterial = tempMtrl;
        }

        float speed = 1f;
        while (time > 0)
        {
            time -= Time.deltaTime;

            if (time < clickAnimationTime / 2f && speed > 0)
            {
                speed *= -1f;
            }

            shininess += 2f * speed * Time.deltaTime / clickAnimationTime;
            shininess = Mathf.Clamp01(shininess);

            tempMtrl.SetFloat("_Shininess", shininess);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Puts the shared building material back on every sprite and frees the temporary copy.
    /// </summary>
    public void StopClickAnimation()
    {
        foreach (SpriteRenderer rndr in SpriteRndrs)
        {
            rndr.sharedMaterial = _buidingMtrl;
        }
        if (_clickRoutine != null) StopCoroutine(_clickRoutine);
        _clickRoutine = null;
        if (_clickMtrl != null) Destroy(_clickMtrl);
        _clickMtrl = null;
    }

    private bool CheckRendererOnOverridedMaterialType(Renderer rndr)
    {
        return false;
    }

    /// <summary>
    /// Stores the requested state. For BuildingId 2 the pinn is shown only if the global
    /// ShowEffects setting and _effectsVisible also allow it.
    /// </summary>
    public void EnablePinnEffect(bool enabled)
    {
        _pinnEnabled = enabled;

        if (_pinnEffect == null)
        {
            return;
        }

        if (BuildingId == 2)
        {
            enabled = enabled && CityView_v2.Instance.ShowEffects && _effectsVisible;
        }

        _pinnEffect.gameObject.SetActive(enabled);
    }

    /// <summary>
    /// Creates the level label under the "lvl" child or this view. Walls use middle, non-resource
    /// buildings other than Storage use right, and the rest use left.
    /// </summary>
    private void CreateLabel(int level)
    {
        GameObject prefab = Resources.Load("ViewPrefabs/ViewLabel/ViewLabel_v2") as GameObject;
        GameObject go = Instantiate(prefab) as GameObject;
        if (go == null)
        {
            return;
        }
        Transform lvl = _buildingObj.transform.FindChild("lvl");
        go.transform.parent = lvl == null ? transform : lvl;
        if (!SpriteRndr)
        {
            go.transform.localPosition = new Vector3(0, 0, -100);
        }
        else
        {
            go.transform.localPosition = new Vector3(0, 0, SpriteRndr.gameObject.transform.localPosition.z - 100);
        }
        _label = go.GetComponent<ViewLabel_v2>();

        LevelDirection dir;
        if (Building.Building.Type == BuildingType.Wall)
        {
            dir = LevelDirection.middle;
        }
        else if (Building.Building.Category != BuildingCategory.Resource && Building.Building.Type != BuildingType.Storage)
        {
            dir = LevelDirection.right;
        }
        else
        {
            dir = LevelDirection.left;
        }

        if (Building.Building.MaxLevel > 1)
        {
            _label.Init(level, dir);
        }
        else
        {
            _label.Init(-1, dir);
        }
    }

    // Use this for initialization
    protected void Start()
    {
        if (CoreBase.Params.ShowPlacements)
        {
            CreatePlacementLabel();
        }
    }

    /// <summary>
    /// Debug label at local (50, -60, 0) showing the building's placement id.
    /// </summary>
    private void CreatePlacementLabel()
    {
        GameObject prefab = Resources.Load("ViewPrefabs/ViewLabel/ViewLabel") as GameObject;
        GameObject go = Instantiate(prefab) as GameObject;
        if (go == null)
        {
            return;
        }
        go.name = "placementLabel";
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(50, -60, 0);
        ViewLabel label = go.GetComponent<ViewLabel>();

        label.Init(Building.PlacementId, false);
    }

    /// <summary>
    /// Both handlers ignore their arguments and re-evaluate this building's queue state.
    /// </summary>
    private void BuildingQueueChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        UpdateFog();
    }

    private void BuildingDestroyChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        UpdateFog();
    }

    /// <summary>
    /// Uses the data's CityId. If the building is in neither queue, the hammer is removed and
    /// animations and effects come back; otherwise BuildingProcessEffect adds a hammer if none
    /// exists.
    /// </summary>
    private void UpdateFog()
    {
        if (Building == null)
        {
            return;
        }
        Data.BuildingData queueBuilding = DataHelper.GetQueueBuilding(Building.Key, Building.CityId);
        Data.BuildingData destroyBuilding = DataHelper.GetDestroyBuilding(Building.Key, Building.CityId);
        Data.BuildingData building = queueBuilding != null ? queueBuilding : destroyBuilding;
        if (building == null)
        {
            if (_buildingHammer != null)
            {
                GameObject.Destroy(_buildingHammer);
                _buildingHammer = null;
                _animationsVisible = true;
                _effectsVisible = true;
                ToggleAnimations();
                ToggleEffects();
            }
        }
        else
        {
            BuildingProcessEffect();
        }
    }

    /// <summary>
    /// The effects child is shown only when the global ShowEffects setting and the local flag are
    /// both on. For type 2 the pinn also needs this component enabled and _pinnEnabled.
    /// </summary>
    public void ToggleEffects()
    {
        if (_effects) _effects.gameObject.SetActive(CityView_v2.Instance.ShowEffects && _effectsVisible);
        if (BuildingId == 2 && _pinnEffect != null)
        {
            _pinnEffect.gameObject.SetActive(this.enabled && _pinnEnabled && CityView_v2.Instance.ShowEffects && _effectsVisible);
        }
    }

    /// <summary>
    /// The animations child is shown only when the global PlayAnimations setting and the local flag
    /// are both on.
    /// </summary>
    public void ToggleAnimations()
    {
        if (_animations) _animations.gameObject.SetActive(CityView_v2.Instance.PlayAnimations && _animationsVisible);
    }
}
