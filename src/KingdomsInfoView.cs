/*
 * Shows one kingdom on the map as a wonder icon with an optional alliance crest and a floating
 * name label. Init builds a per-instance material from a texture that KingdomsView preloaded. It
 * also parses the king's alliance crest string and starts async loads for the crest icon and form
 * textures. Every frame the marker's screen position is checked against shared trimming bounds: a
 * label is taken from a static pool while the marker is on or near the screen and handed back when
 * it leaves. A tap plays a short shininess pulse and then opens the kingdom dialog, guarded by
 * PanelManager's IsPanelOpening flag so only one dialog opens at a time.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KingdomsInfoView : InteractiveMapObject
{
    /// <summary>
    /// Render queues rise in this order so the wonder texture draws first, the crest form over it
    /// and the crest icon on top.
    /// </summary>
    private const int TextureMatRenderQueue = 3000;
    private const int CrestFormMatRenderQueue = 3001;
    private const int CrestIconMatRenderQueue = 3002;
    /// <summary>
    /// Used both as the pool constructor argument and for the Prepare call made on the first Init.
    /// </summary>
    private const int POOL_SIZE = 10;

    public MeshRenderer Texture;
    public MeshRenderer CrestForm;
    public MeshRenderer CrestIcon;
    /// <summary>
    /// Paths of the crest textures last loaded, kept so the next load or OnDestroy can unload them;
    /// null or empty means there is nothing to release.
    /// </summary>
    private string _lastCrestFormPath;
    private string _lastCrestIconPath;
    private Data.KingdomData _data;
    private KingdomUILabel _label;
    private Transform _cachedTransform;
    /// <summary>
    /// Static state shared by every marker: one label pool and the screen-space bounds that
    /// CheckVisibility tests against.
    /// </summary>
    private static PoolHelper<KingdomUILabel> _labelsPool;
    private static float minHOffset;
    private static float maxHOffset;
    private static float maxVOffset;
    private static float minVOffset;
    private Material mDynamicMat;
    private Material _crestFormMat;
    private Material _crestIconMat;
    private Coroutine _clickAnimationCoroutine;
    /// <summary>
    /// These flags make only the first instance build the pool and compute the bounds; Clear sets
    /// initPool back to true, but needCalcOffset is never reset, so the bounds are computed once
    /// per run.
    /// </summary>
    private static bool initPool = true;
    private static bool needCalcOffset = true;

    private void Awake()
    {
        this._cachedTransform = this.transform;
        if (needCalcOffset)
        {
            needCalcOffset = false;
            // Margins scale 192 px from a 768 x 1024 reference. On a 1536 x 2048 screen minHOffset
            // is 384, so the horizontal range becomes -384..1920 and the vertical range
            // -384..2048, with no margin above the top edge.
            minHOffset = 192f * Screen.width / 768f;
            maxHOffset = Screen.width + minHOffset;
            minHOffset = -minHOffset;
            maxVOffset = Screen.height;
            minVOffset = -(192f * Screen.height / 1024f);

            CoreBase.Log(string.Format(
                "Kingdoms map names trimming 0x{0}-{1}x{2}",
                minHOffset,
                maxVOffset,
                maxHOffset));
        }
        // Removed again in OnDestroy, so label colouring follows changes to the current city's
        // phantom only while this marker exists.
        CoreBase.Game.CityManager.CityPhantomChanged += CityPhantomChangedHandler;
    }

    public void Init(Data.KingdomData data)
    {
        // The first callback hides a label and forces extra info off. The second syncs extra info
        // with KingdomsView and shows the label. The third builds a new label from the prefab
        // under the NGUI panel, and the fourth destroys it.
        if (initPool)
        {
            initPool = false;
            _labelsPool = new PoolHelper<KingdomUILabel>(
                label =>
                {
                    label.gameObject.SetActive(false);
                    label.SetAdditionalInfoVisibleForce(false);
                },
                label =>
                {
                    label.SetAdditionalInfoVisibleForce(KingdomsView.Instance.AdditionalInfovisible);
                    label.gameObject.SetActive(true);
                },
                () =>
                {
                    var labelObject = Instantiate<GameObject>(Resources.Load<GameObject>("ViewPrefabs/KingdomsMap/KingdomUILabel"));
                    labelObject.transform.parent = LocationUIController.Panel.gameObject.transform;
                    // Setting transform.parent keeps the world scale, so the local scale is reset
                    // to fit the panel.
                    labelObject.transform.localScale = Vector3.one;
                    return labelObject.GetComponent<KingdomUILabel>();
                },
                label =>
                {
                    Destroy(label.gameObject);
                },
                POOL_SIZE);
            _labelsPool.Prepare(POOL_SIZE);
        }

        _data = data;
        if (_label != null)
            _label.Init(_data);
        // Runs before the material is built, so the label appears at once when the marker is on
        // screen; it relies on _cachedTransform having been set in Awake.
        this.CheckVisibility();
        // SET CUSTOM REALTIME MAT
        if (this.mDynamicMat != null)
        {
            Destroy(mDynamicMat);
            this.mDynamicMat = null;
        }

        // The icon comes from KingdomsView's preloaded dictionary, keyed by the wonder's
        // WonderMapIcon asset name.
        var tex = KingdomsView.Instance.preloadedTextures[DataHelper.GetWonderById(data.WonderType).WonderMapIcon];

        Texture2D mainTexture = tex;
        // With no texture the marker is hidden and the method returns before the crest is touched.
        if (mainTexture == null)
        {
            this.Texture.gameObject.SetActive(false);
            return;
        }

        // CREATE DYNAMIC MATERIAL W TEX
        this.mDynamicMat = new Material(Shader.Find("Custom/Building"));
        this.mDynamicMat.mainTexture = mainTexture;
        this.mDynamicMat.color = new Color(1, 1, 1, 1);
        this.mDynamicMat.renderQueue = TextureMatRenderQueue;
        // SET DYNAMIC MATERIAL TO OBJECT
        this.Texture.sharedMaterial = mDynamicMat;
        this.Texture.gameObject.SetActive(true);

        // CREST------------------------------------
        if (CrestForm != null && CrestIcon != null && data.King != null && data.King.Alliance != null)
        {
            InitCrest(data.King.Alliance.Gerb);
        }
        else
        {
            if (CrestForm != null)
            {
                CrestForm.gameObject.SetActive(false);
            }
            if (CrestIcon != null)
            {
                CrestIcon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Expects four semicolon-separated numeric ids (icon, form, color, background), each offset by
    /// +1 to form a dictionary key. For "2;0;5;1" the icon key is 3, the color key is 6, and form
    /// key 1 is looked up inside that color. A malformed string returns silently, and a missing key
    /// logs a warning. The icon load starts before the color and form checks, so the icon can
    /// appear even when the form is skipped.
    /// </summary>
    private void InitCrest(String crest)
    {
        if (string.IsNullOrEmpty(crest))
        {
            return;
        }
        string[] ids = crest.Split(';');
        if (ids.Length != 4)
        {
            return;
        }
        var iconId = ids[0];
        var formId = ids[1];
        var colorId = ids[2];
        var backgroundId = ids[3];
        if (iconId.Length <= 0 || formId.Length <= 0 || colorId.Length <= 0 || backgroundId.Length <= 0)
        {
            return;
        }

        // ICON--------
        int key = Convert.ToInt32(iconId) + 1;
        if (!CoreBase.Game.Dictionary.AllianceCrestsIcons.ContainsKey(key))
        {
            CoreBase.LogWarning("Error - can't find icon key " + key + " in crests collections!");
            return;
        }
        String assetId = CoreBase.Game.Dictionary.AllianceCrestsIcons[key].AssetId;
        this.SetCrestIcon(this.CrestIcon, assetId);

        // COLOR----------
        int colorKey = Convert.ToInt32(colorId) + 1;
        if (!CoreBase.Game.Dictionary.AllianceCrestsColors.ContainsKey(colorKey))
        {
            CoreBase.LogWarning("Error - can't find color key " + colorKey + " in crests collections!");
            return;
        }
        var color = (CrestColor)CoreBase.Game.Dictionary.AllianceCrestsColors[colorKey];

        // FORM---------
        int formKey = Convert.ToInt32(formId) + 1;
        // Forms are stored per color, so the form asset depends on both the chosen color and the
        // chosen form.
        if (!color.Forms.ContainsKey(formKey))
        {
            CoreBase.LogWarning("Error - can't find form key " + formKey + " in crests collections!");
            return;
        }
        assetId = color.Forms[formKey].AssetId;
        this.SetCrestForm(this.CrestForm, assetId);
    }

    /// <summary>
    /// Releases the previously loaded icon asset, then requests the new one. The callback builds a
    /// fresh material at CrestIconMatRenderQueue, shows the renderer if it still exists, and
    /// records the path only once loading has finished.
    /// </summary>
    private void SetCrestIcon(MeshRenderer mesh, string iconURL)
    {
        if (!string.IsNullOrEmpty(_lastCrestIconPath))
        {
            Bundles.Textures.UnloadAsset(_lastCrestIconPath, UnloadType.NormalSkipUnload);
        }

        var loader = Bundles.Textures;
        var block = new LoadWaiter<Texture2D>();
        block.Preload = false;
        block.sender = this;
        block.Callback = (tx) =>
        {
            Material mat = new Material(Shader.Find("Custom/Building"));
            mat.mainTexture = tx;
            mat.color = new Color(1, 1, 1, 1);
            mat.renderQueue = CrestIconMatRenderQueue;
            if (_crestIconMat != null)
            {
                Destroy(_crestIconMat);
            }
            _crestIconMat = mat;
            if (mesh != null)
            {
                mesh.sharedMaterial = mat;
                mesh.gameObject.SetActive(true);
            }
            _lastCrestIconPath = iconURL;
        };
        loader.Load(block, iconURL, false, 1);
    }

    /// <summary>
    /// Follows the same flow as SetCrestIcon for the form renderer, keeping its own path and using
    /// the form render queue.
    /// </summary>
    private void SetCrestForm(MeshRenderer mesh, string iconURL)
    {
        if (!string.IsNullOrEmpty(_lastCrestFormPath))
        {
            Bundles.Textures.UnloadAsset(_lastCrestFormPath, UnloadType.NormalSkipUnload);
        }

        var loader = Bundles.Textures;
        var block = new LoadWaiter<Texture2D>();
        block.Preload = false;
        block.sender = this;
        block.Callback = (tx) =>
        {
            Material mat = new Material(Shader.Find("Custom/Building"));
            mat.mainTexture = tx;
            mat.color = new Color(1, 1, 1, 1);
            mat.renderQueue = CrestFormMatRenderQueue;
            if (_crestFormMat != null)
            {
                Destroy(_crestFormMat);
            }
            _crestFormMat = mat;
            if (mesh != null)
            {
                mesh.sharedMaterial = mat;
                mesh.gameObject.SetActive(true);
            }
            _lastCrestFormPath = iconURL;
        };
        loader.Load(block, iconURL, false, 1);
    }

    /// <summary>
    /// Undoes what Awake and Init set up: the phantom event subscription, the dynamic material, the
    /// pooled label and both crest textures.
    /// </summary>
    private void OnDestroy()
    {
        CoreBase.Game.CityManager.CityPhantomChanged -= CityPhantomChangedHandler;
        if (this.mDynamicMat != null)
        {
            Destroy(this.mDynamicMat);
        }
        // _labelsPool stays null until some marker has run Init, so the null check covers markers
        // destroyed before that.
        if (_labelsPool != null)
            _labelsPool.PushAndNull(ref _label);

        if (!string.IsNullOrEmpty(_lastCrestFormPath))
        {
            Bundles.Textures.UnloadAsset(_lastCrestFormPath, UnloadType.NormalSkipUnload);
        }
        _lastCrestFormPath = null;
        if (!string.IsNullOrEmpty(_lastCrestIconPath))
        {
            Bundles.Textures.UnloadAsset(_lastCrestIconPath, UnloadType.NormalSkipUnload);
        }
        _lastCrestIconPath = null;
        if (this._crestFormMat != null)
        {
            Destroy(this._crestFormMat);
        }
        if (this._crestIconMat != null)
        {
            Destroy(this._crestIconMat);
        }
    }

    private void Update()
    {
        this.CheckVisibility();
    }

    private void OnDisable()
    {
        if (this._clickAnimationCoroutine != null)
        {
            this._clickAnimationCoroutine = null;
            PanelManager.Instance.IsPanelOpening = false;
        }
    }

    /// <summary>
    /// Called from KingdomsView when the map is deactivated; it empties the shared pool and makes
    /// the next Init build a new one.
    /// </summary>
    public static void Clear()
    {
        initPool = true;
        if (_labelsPool != null)
        {
            _labelsPool.Clear();
        }
    }

    /// <summary>
    /// Projects the marker to screen space and compares the result against the bounds set in Awake.
    /// Inside them a label is popped when first needed and moved every frame; outside them the
    /// label goes back to the pool. With the 1536 x 2048 bounds, a point at x = -300 keeps its
    /// label, while one at x = -400 releases it.
    /// </summary>
    private void CheckVisibility()
    {
        var worldPos = _cachedTransform.position;
        var screenPos = Camera.main.WorldToScreenPoint(worldPos);
        var isVisible = !(screenPos.x < minHOffset || screenPos.x > maxHOffset || screenPos.y < minVOffset || screenPos.y > maxVOffset);
        if (isVisible)
        {
            if (_label == null)
            {
                // Init and the forced flag run only when a label is first taken; later frames just
                // move it and pass the current flag through SetAdditionalInfoVisible.
                _label = _labelsPool.Pop();
                _label.Init(_data);
                _label.SetAdditionalInfoVisibleForce(KingdomsView.Instance.AdditionalInfovisible);
            }
            _label.UpdatePosition(Camera.main.WorldToScreenPoint(worldPos));
            _label.SetAdditionalInfoVisible(KingdomsView.Instance.AdditionalInfovisible);
        }
        else
        {
            _labelsPool.PushAndNull(ref _label);
        }
    }

    public override void OnHover(bool hover)
    {
    }

    /// <summary>
    /// Ignores taps before Init, when the icon renderer is missing, or while another panel is
    /// opening. Otherwise it sets IsPanelOpening, which ClickAnimationCoroutine clears before it
    /// opens the dialog.
    /// </summary>
    public override void OnClick()
    {
        if (this._data == null)
        {
            Debug.Log("null");
            return;
        }
        CoreBase.Log("Kingdom clicked:" + this._data.KingdomId.ToString());
        // If the texture is null, we don't wont to proceed.
        if (this.Texture == null)
        {
            return;
        }
        if (PanelManager.Instance.IsPanelOpening)
        {
            return;
        }
        // Set before the animation starts, so taps on other kingdoms during the pulse are ignored.
        PanelManager.Instance.IsPanelOpening = true;
        var go = this.gameObject;
        if (!go.activeSelf)
        {
            go.SetActive(true);
        }
        // Restart the coroutine if it is running.
        if (this._clickAnimationCoroutine != null)
        {
            StopCoroutine(_clickAnimationCoroutine);
        }
        this._clickAnimationCoroutine = StartCoroutine(ClickAnimationCoroutine());
    }

    /// <summary>
    /// Raises _Shininess by 0.1 every 0.015 s up to 1, then lowers it back to 0. Starting from 0
    /// that is about ten steps each way, so roughly 0.3 s plus frame time. The dialog opens only if
    /// the Kingdoms view is still the current one.
    /// </summary>
    private IEnumerator ClickAnimationCoroutine()
    {
        yield return null; // Wait a frame to make sure that the click animation is already smoothed.
        // We change the shininess of the object.
        var shininessIndex = Shader.PropertyToID("_Shininess");
        var material = this.mDynamicMat != null ? this.mDynamicMat : this.Texture.material;
        var newValue = material.GetFloat(shininessIndex);
        while (newValue < 1)
        {
            newValue += 0.1f;
            if (newValue > 1)
            {
                newValue = 1;
            }
            material.SetFloat(shininessIndex, newValue);
            yield return new WaitForSeconds(0.015f);
        }
        while (newValue > 0)
        {
            newValue -= 0.1f;
            if (newValue < 0)
            {
                newValue = 0;
            }
            material.SetFloat(shininessIndex, newValue);
            yield return new WaitForSeconds(0.015f);
        }
        this._clickAnimationCoroutine = null;
        // Cleared before the view check, so an early exit still lets later taps open a panel.
        PanelManager.Instance.IsPanelOpening = false;
        // Don't show panel "opening" animation if user already switched the view back to Cities.
        var vSwitcher = ViewSwitcher.Instance;
        if (vSwitcher == null || vSwitcher.CurrentViewType != GUILocationType.Kingdoms)
        {
            yield break;
        }
        PanelManager.ShowKingdomLocationDialog(_data);
    }

    /// <summary>
    /// Once the current city has no phantom, recolours this marker's label as either the player's
    /// kingdom or the competition enemy's. While a phantom is set, or when no label is held,
    /// nothing changes.
    /// </summary>
    private void CityPhantomChangedHandler()
    {
        if (_label == null || CoreBase.Game.User.CurrentCity.CityPhantom != null)
        {
            return;
        }
        if (_label.Data.KingdomId == CoreBase.Game.User.CurrentCity.KingdomId)
            _label.SetAsMy();
        else if (_label.Data.KingdomId == CoreBase.Game.CompetitionsManager.EnemyKingdomId)
            _label.SetAsEnemy();
    }
}
