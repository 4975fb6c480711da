/*
 * Tutorial overlay panel that ignores presses and clicks outside one highlighted viewport
 * rectangle and forwards those inside it to the object underneath. SetPosition stores the
 * rectangle as a center and half extents, and UpdateSpotPosition, UpdateArrowPosition and
 * UpdateAnimationEffectPosition turn that shared state into a spot shader, an arrow pose and an
 * effect size, so SetPosition must be called first. ScrollBlockerPressStart, ScrollBlockerPressEnd
 * and ScrollBlockerClick test the pointer against the rectangle and pass the screen point to
 * SendMessageToObject, which finds the real target and messages it. Dialog text is revealed one
 * character at a time by a coroutine hosted on TutorialManager, and the next button appears when
 * the reveal finishes or is skipped. Every visibility flag except RoundEffectVisible is stored
 * ANDed with IsActive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Antlr.Runtime.Tree;
using EZData;
using UnityEngine;

public class InputBlockerPanel : PanelControl
{
    #region Fields

    /// <summary>
    /// UITexture taken from Spot in Init, and only if Spot exists; UpdateSpotPosition assigns its
    /// material, so it needs this to be set.
    /// </summary>
    private UITexture _spotTex;
    /// <summary>
    /// Material built by the latest UpdateSpotPosition call; each call destroys the previous one
    /// before it creates another.
    /// </summary>
    private Material _dynamicSpotMaterial;
    /// <summary>
    /// Loaded from Resources on first need and reused for any later instantiation.
    /// </summary>
    private GameObject _arrowSpritePrefab;

    private readonly Property<bool> _privateTutorialDialogVisibleProperty = new Property<bool>();
    private readonly Property<GameObject> _privateSpotProperty = new Property<GameObject>();
    private readonly Property<GameObject> _privateArrowProperty = new Property<GameObject>();
    private readonly Property<GameObject> _privateArrowSpriteGameObjectProperty = new Property<GameObject>();
    private readonly Property<GameObject> _privateAnimationEffectProperty = new Property<GameObject>();
    private readonly Property<GameObject> _privateNextButtonGameObjectProperty = new Property<GameObject>();
    private readonly Property<int> _privateArrowWidthProperty = new Property<int>();
    private readonly Property<bool> _privateSpotVisibleProperty = new Property<bool>();
    private readonly Property<bool> _privateBlockerVisibleProperty = new Property<bool>();
    private readonly Property<bool> _privateArrowVisibleProperty = new Property<bool>();
    private readonly Property<bool> _privateRectEffectVisibleProperty = new Property<bool>();
    private readonly Property<bool> _privateRoundEffectVisibleProperty = new Property<bool>();
    private readonly Property<bool> _privateDialogShadingVisibleProperty = new Property<bool>();
    private readonly Property<GameObject> _privateScrollBlockerProperty = new Property<GameObject>();
    private readonly Property<int> _privateAnimationEffectHeightProperty = new Property<int>();
    private readonly Property<int> _privateAnimationEffectWidthProperty = new Property<int>();
    private readonly Property<string> _privateContinueCaptionProperty = new Property<string>();
    private readonly Property<string> _privateDescriptionTextProperty = new Property<string>(); 
    /// <summary>
    /// Starts true, but Init sets IsActive to false, so the panel begins hidden.
    /// </summary>
    private bool _IsActive = true;
    /// <summary>
    /// When not null, an accepted OnClick runs this instead of sending the message to the hit
    /// object, and AdditionalAction is skipped.
    /// </summary>
    public Action FakeAction = null;
    /// <summary>
    /// Runs after an accepted OnClick is forwarded, and only while FakeAction is null.
    /// </summary>
    public Action AdditionalAction = null;

    /// <summary>
    /// Time of the last accepted OnClick; DateTime.MinValue makes the first click always pass the
    /// 2-second check.
    /// </summary>
    private DateTime lastTime = DateTime.MinValue;

    /// <summary>
    /// Invoked by DialogContinueClick; ClearActions resets it.
    /// </summary>
    public Action DialogContinueAction;

    /// <summary>
    /// When set, presses and clicks go straight to this object and no raycast is made.
    /// </summary>
    public GameObject TargetObject;

    /// <summary>
    /// Kept so AnimateText can stop the running reveal before it starts the next one.
    /// </summary>
    private IEnumerator textAnimateRoutine;
    #endregion

    public event EmptyHandler TutorialDialogVisibleChanged;

    public Property<bool> TutorialDialogVisibleProperty
    {
        get { return _privateTutorialDialogVisibleProperty; }
    }
    public bool TutorialDialogVisible
    {
        get { return TutorialDialogVisibleProperty.GetValue(); }
        set
        {
            // Captured before the write so the event fires only when the stored value really
            // changes.
            bool old = TutorialDialogVisible;

            // While inactive the stored value is false whatever is passed, and the bottom panel is
            // shown exactly when the dialog is not: IsActive false with value true stores false
            // and leaves BottomPanel visible.
            TutorialDialogVisibleProperty.SetValue(IsActive && value);
            Ngui.gui.BottomPanel.Visible = !(IsActive && value);

            if (old != TutorialDialogVisible && TutorialDialogVisibleChanged != null)
                TutorialDialogVisibleChanged();
        }
    }
    public Property<GameObject> SpotProperty
    {
        get { return _privateSpotProperty; }
    }
    public GameObject Spot
    {
        get { return SpotProperty.GetValue(); }
        set { SpotProperty.SetValue(value); }
    }
    public Property<GameObject> ArrowProperty
    {
        get { return _privateArrowProperty; }
    }
    public GameObject Arrow
    {
        get { return ArrowProperty.GetValue(); }
        set { ArrowProperty.SetValue(value); }
    }
    public Property<GameObject> ArrowSpriteGameObjectProperty
    {
        get { return _privateArrowSpriteGameObjectProperty; }
    }
    public GameObject ArrowSpriteGameObject
    {
        get
        {
            // Created lazily, so the first read instantiates the prefab under Arrow, and Arrow
            // must be set before that read.
            if (ArrowSpriteGameObjectProperty.GetValue() == null)
            {
                if (_arrowSpritePrefab == null)
                    _arrowSpritePrefab = Resources.Load<GameObject>("Tutorial/movableArrow");

                GameObject arrowSpriteGameObject = (GameObject)Instantiate(_arrowSpritePrefab);
                // After reparenting, local position and scale are reset so the sprite sits at
                // Arrow's origin at unit scale relative to it.
                arrowSpriteGameObject.transform.parent = Arrow.transform;
                arrowSpriteGameObject.transform.localPosition = Vector3.zero;
                arrowSpriteGameObject.transform.localScale = Vector3.one;
                ArrowSpriteGameObjectProperty.SetValue(arrowSpriteGameObject);
            }
            return ArrowSpriteGameObjectProperty.GetValue();
        }
        set { ArrowSpriteGameObjectProperty.SetValue(value); }
    }

    public Property<GameObject> AnimationEffectProperty
    {
        get { return _privateAnimationEffectProperty; }
    }
    public GameObject AnimationEffect
    {
        get { return AnimationEffectProperty.GetValue(); }
        set { AnimationEffectProperty.SetValue(value); }
    }

    public Property<GameObject> NextButtonGameObjectProperty
    {
        get { return _privateNextButtonGameObjectProperty; }
    }
    public GameObject NextButtonGameObject
    {
        get { return NextButtonGameObjectProperty.GetValue(); }
        set { NextButtonGameObjectProperty.SetValue(value); }
    }

    public Property<int> ArrowWidthProperty
    {
        get { return _privateArrowWidthProperty; }
    }
    public int ArrowWidth
    {
        get { return ArrowWidthProperty.GetValue(); }
        set { ArrowWidthProperty.SetValue(value); }
    }

    public Property<bool> SpotVisibleProperty
    {
        get { return _privateSpotVisibleProperty; }
    }
    public bool SpotVisible
    {
        get { return SpotVisibleProperty.GetValue(); }
        set { SpotVisibleProperty.SetValue(IsActive && value); }
    }

    public Property<bool> BlockerVisibleProperty
    {
        get { return _privateBlockerVisibleProperty; }
    }
    public bool BlockerVisible
    {
        get { return BlockerVisibleProperty.GetValue(); }
        set { BlockerVisibleProperty.SetValue(IsActive && value); }
    }

    public Property<bool> ArrowVisibleProperty
    {
        get { return _privateArrowVisibleProperty; }
    }
    public bool ArrowVisible
    {
        get { return ArrowVisibleProperty.GetValue(); }
        set { ArrowVisibleProperty.SetValue(IsActive && value); }
    }

    public Property<bool> RectEffectVisibleProperty
    {
        get { return _privateRectEffectVisibleProperty; }
    }
    public bool RectEffectVisible
    {
        get { return RectEffectVisibleProperty.GetValue(); }
        set { RectEffectVisibleProperty.SetValue(IsActive && value); }
    }

    public Property<bool> RoundEffectVisibleProperty
    {
        get { return _privateRoundEffectVisibleProperty; }
    }
    public bool RoundEffectVisible
    {
        get { return RoundEffectVisibleProperty.GetValue(); }
        // Unlike the other visibility flags, this is stored as given even while IsActive is false.
        set { RoundEffectVisibleProperty.SetValue(value); }
    }

    public Property<bool> DialogShadingVisibleProperty
    {
        get { return _privateDialogShadingVisibleProperty; }
    }
    public bool DialogShadingVisible
    {
        get { return DialogShadingVisibleProperty.GetValue(); }
        set { DialogShadingVisibleProperty.SetValue(IsActive && value); }
    }

    public Property<GameObject> ScrollBlockerProperty
    {
        get { return _privateScrollBlockerProperty; }
    }
    public GameObject ScrollBlocker
    {
        get { return ScrollBlockerProperty.GetValue(); }
        set { ScrollBlockerProperty.SetValue(value); }
    }

    public Property<int> AnimationEffectHeightProperty
    {
        get { return _privateAnimationEffectHeightProperty; }
    }
    public int AnimationEffectHeight
    {
        get { return AnimationEffectHeightProperty.GetValue(); }
        set { AnimationEffectHeightProperty.SetValue(value); }
    }

    public Property<int> AnimationEffectWidthProperty
    {
        get { return _privateAnimationEffectWidthProperty; }
    }
    public int AnimationEffectWidth
    {
        get { return AnimationEffectWidthProperty.GetValue(); }
        set
        {
            // Widths above 99% of the screen shrink by 10 pixels: with Screen.width 1000 the limit
            // is 990, so 1000 stores 990 and 990 is stored unchanged.
            if (value > (int)(Screen.width * 0.99f))
                AnimationEffectWidthProperty.SetValue(value - 10);
            else
                AnimationEffectWidthProperty.SetValue(value);
        }
    }

    public Property<string> ContinueCaptionProperty
    {
        get { return _privateContinueCaptionProperty; }
    }
    public string ContinueCaption
    {
        get { return ContinueCaptionProperty.GetValue(); }
        set { ContinueCaptionProperty.SetValue(value); }
    }

    public Property<string> DescriptionTextProperty
    {
        get { return _privateDescriptionTextProperty; }
    }
    public string DescriptionText
    {
        get { return DescriptionTextProperty.GetValue(); }
        set { DescriptionTextProperty.SetValue(value); }
    }

    public bool IsActive
    {
        get { return _IsActive; }
        set
        {
            // Element flags set while inactive are stored as false, so IsActive has to be set true
            // before them.
            _IsActive = value;
            Visible = value;
        }
    }

    public override void Init()
    {
        base.Init();
        if (Spot != null)
            _spotTex = Spot.GetComponent<UITexture>();
        IsActive = false;

        // A 1920-pixel-wide screen gives 384.
        ArrowWidth = (int)(0.2f * Screen.width);
        // A placeholder routine, so the first StopCoroutine in AnimateText gets an enumerator
        // rather than null.
        textAnimateRoutine = AnimateTextRoutine(string.Empty);
    }

    #region Get getters

    /// <summary>
    /// Center (X, Y) and half extents (Width, Height) of the highlighted rectangle in viewport
    /// units; only SetPosition writes them.
    /// </summary>
    private float Width = 0;
    private float Height = 0;
    private float X = 0;
    private float Y = 0;

    #endregion

    /// <summary>
    /// Screen point of the accepted press, reused on release so the release is aimed at the same
    /// spot.
    /// </summary>
    private Vector3 pressStartPos;
    /// <summary>
    /// True only between an accepted press inside the rectangle and its release.
    /// </summary>
    private bool pressing = false;

    public void ScrollBlockerPressStart()
    {
        // On mobile, with no touch there is no point to test, so nothing happens.
        if (Application.isMobilePlatform)
            if (Input.touchCount < 1)
                return;

        Vector3 clickPosition = Vector3.zero;
        if (Application.isMobilePlatform)
            clickPosition = Input.GetTouch(0).position;
        else
            clickPosition = Input.mousePosition;

        Vector3 clickPos = Ngui.Camera.ScreenToViewportPoint(clickPosition);
        // Viewport bounds test: with X 0.5 and Width 0.1 (from a width of 0.2), x from 0.4 to 0.6
        // passes. A press outside also clears pressing, so the matching release sends nothing.
        if (clickPos.x > X + Width || clickPos.x < X - Width ||
            clickPos.y > Y + Height || clickPos.y < Y - Height)
        {
            pressing = false;
            return;
        }

        pressStartPos = clickPosition;
        pressing = true;

        SendMessageToObject(clickPosition, "OnPress", true);
    }

    public void ScrollBlockerPressEnd()
    {
        if (!pressing)
            return;

        pressing = false;
        // The release goes to the press start position, not to where the pointer is now.
        SendMessageToObject(pressStartPos, "OnPress", false);
    }

    public void ScrollBlockerClick()
    {
        if (Application.isMobilePlatform)
            if (Input.touchCount < 1)
                return;

        Vector3 clickPosition = Vector3.zero;
        if (Application.isMobilePlatform)
            clickPosition = Input.GetTouch(0).position;
        else
            clickPosition = Input.mousePosition;
        
        // This is the same rectangle test as for a press; clicks outside are dropped.
        Vector3 clickPos = Ngui.Camera.ScreenToViewportPoint(clickPosition);
        if (clickPos.x > X + Width || clickPos.x < X - Width || 
            clickPos.y > Y + Height || clickPos.y < Y - Height)
            return;
       
        SendMessageToObject(clickPosition, "OnClick");
    }

    public void TutorialDialogClick()
    {
        // The running reveal checks this flag on its next step and jumps to the full text.
        _forceStopTextAnimation = true;
    }

    public void DialogContinueClick()
    {
        // The click sound plays even when no action is set.
        SoundManager.Instance.PlaySoundByName("click_base", "");
        if (DialogContinueAction != null)
            DialogContinueAction.Invoke();
    }

    public void AnimateText(string text)
    {
        // Cleared first so no stale text shows while the previous routine is stopped.
        DescriptionText = string.Empty;

        // The routine was started on TutorialManager, and Unity stops a coroutine only through the
        // MonoBehaviour that started it.
        TutorialManager.Instance.StopCoroutine(textAnimateRoutine);
        // Null or empty text shows the next button at once, with no animation.
        if (string.IsNullOrEmpty(text))
        {
            ShowNextButton();
            return;
        }

        textAnimateRoutine = AnimateTextRoutine(text);
        // Reset before starting so an earlier skip does not end this reveal straight away.
        _forceStopTextAnimation = false;
        TutorialManager.Instance.StartCoroutine(textAnimateRoutine);
    }

    private bool _forceStopTextAnimation = false;
    private IEnumerator AnimateTextRoutine(string text)
    {
        // Each step moves the "[a]" marker past one more character: "Hi" goes "[a]Hi", then
        // "H[a]i", then "Hi" with the next button shown. Steps are 0.025 s apart, about 40
        // characters a second.
        DescriptionText = "[a]" + text;
        for (int i = 1; i <= text.Length; ++i)
        {
            // A skip writes the full text, shows the button and ends the routine.
            if (_forceStopTextAnimation == true)
            {
                DescriptionText = text;
                ShowNextButton();
                yield break;
            }
            if (i == text.Length)
            {
                DescriptionText = text;
                ShowNextButton();
            }
            else
                DescriptionText = text.Substring(0, i) + "[a]" + text.Substring(i, text.Length - i);

            yield return new WaitForSeconds(0.025f);
        }
    }

    private void ShowNextButton()
    {
        // Acts through Ngui.gui.InputBlockerPanel, and only when the dialog is visible and the
        // button exists and is inactive.
        if (Ngui.gui.InputBlockerPanel.TutorialDialogVisible)
            if (Ngui.gui.InputBlockerPanel.NextButtonGameObject != null)
                if (!Ngui.gui.InputBlockerPanel.NextButtonGameObject.activeSelf)
                {
                    Ngui.gui.InputBlockerPanel.NextButtonGameObject.SetActive(true);
                    var animation = Ngui.gui.InputBlockerPanel.NextButtonGameObject.GetComponent<TweenAlpha>();
                    if (animation != null)
                        animation.tweenFactor = 1;
                }
    }

    /// <summary>
    /// Target of the last accepted OnClick; with lastTime it is used to drop repeats.
    /// </summary>
    private GameObject _cachedTargetObject;
    private void SendMessageToObject(Vector3 clickPosition, string methodName, object value = null)
    {
        GameObject gameObjectToClick = null;
        if (TargetObject != null) //if we know object, just send message
            gameObjectToClick = TargetObject;
        else //need to find object first
        {
            // Unity's == reports a destroyed object as null while Equals still sees the reference,
            // so a TargetObject that was destroyed makes the call do nothing.
            if (!Equals(TargetObject, null))
                return;

            Ray ray = new Ray();
            // The blocker's own collider is switched off so the raycast reaches what lies under
            // it; it is switched back on at the end.
            ScrollBlocker.GetComponent<Collider>().enabled = false;

            ray = Ngui.Camera.ScreenPointToRay(clickPosition);
            RaycastHit[] raycastHits = Physics.RaycastAll(ray, float.PositiveInfinity); //collider based
            if (raycastHits != null && raycastHits.Length > 0)
            {
                // Among hits that carry a UIWidget, the highest raycastDepth wins; on a tie the
                // first one found is kept.
                int maxDepth = int.MinValue;
                UIWidget maxWidget = null;

                foreach (RaycastHit raycastHit in raycastHits)
                {
                    UIWidget tempWidget = raycastHit.collider.gameObject.GetComponent<UIWidget>();
                    if (tempWidget != null)
                    {
                        if (tempWidget.raycastDepth > maxDepth)
                        {
                            maxDepth = tempWidget.raycastDepth;
                            maxWidget = tempWidget;
                        }
                    }
                }

                if (maxWidget != null)
                    gameObjectToClick = maxWidget.gameObject;
            }

            if (gameObjectToClick == null)
            {
                // Fallback when no widget was hit: a 2D raycast along the main camera's ray,
                // projected onto the x-y plane.
                ray = Camera.main.ScreenPointToRay(clickPosition);
                RaycastHit2D hit2D = Physics2D.Raycast(new Vector2(ray.origin.x, ray.origin.y),
                    new Vector2(ray.direction.x, ray.direction.y), float.PositiveInfinity); //collider2D based
                if (hit2D.collider != null)
                {
                    gameObjectToClick = hit2D.collider.gameObject;
                }
            }
        }

        if (string.Equals(methodName, "OnClick"))
        {
            // Passes when the target differs from the last accepted one or more than 2 seconds
            // have gone by. On one button, clicks at 0 s and 1.5 s pass only the first, and a
            // click at 2.5 s passes again, because lastTime moves only on accepted clicks.
            if (_cachedTargetObject != gameObjectToClick || (DateTime.Now - lastTime).TotalSeconds > 2)
            {
                lastTime = DateTime.Now;
                _cachedTargetObject = gameObjectToClick;
                if (FakeAction == null && gameObjectToClick != null)
                    gameObjectToClick.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
                if (FakeAction == null && AdditionalAction != null)
                    AdditionalAction();
                if (FakeAction != null)
                    FakeAction();
            }
        }
        else
        {
            // OnPress messages skip the repeat check.
            if (gameObjectToClick != null)
                gameObjectToClick.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        ScrollBlocker.GetComponent<Collider>().enabled = true;
    }

    public void HideElements()
    {
        // TutorialDialogVisible false also makes the bottom panel visible again.
        SpotVisible = false;
        DialogShadingVisible = false;
        TutorialDialogVisible = false;
        BlockerVisible = false;
        ArrowVisible = false;
        RectEffectVisible = false;
        RoundEffectVisible = false;
    }

    public void ClearActions()
    {
        // Only the dialog action is cleared; FakeAction, AdditionalAction and TargetObject keep
        // their values.
        DialogContinueAction = null;
    }

    public void SetPosition(Vector4 pos)
    {
        // x and y give the center; z and w give the full width and height.
        SetPosition(pos.x, pos.y, pos.z, pos.w);
    }

    public void SetPosition(float x, float y, float width, float height)
    {
        X = x;
        Y = y;
        // Halved here and stored as half extents.
        Width = width/2;
        Height = height/2;
    }

    public void UpdateArrowPosition()
    {
        // The viewport center becomes screen pixels, used as Arrow's local position; the sprite
        // then copies Arrow's world position and rotation.
        Vector3 pos = Ngui.Camera.ViewportToScreenPoint(new Vector3(X, Y, 0));
        Arrow.gameObject.transform.localPosition = pos;
        ArrowSpriteGameObject.transform.position = Arrow.gameObject.transform.position;
        // A target in the upper half of the viewport turns the arrow 180 degrees about z; in the
        // lower half it has no rotation.
        if (Y > 0.5f)
        {
            Arrow.gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            Arrow.gameObject.transform.localEulerAngles = Vector3.zero;
        }
        ArrowSpriteGameObject.transform.rotation = Arrow.gameObject.transform.rotation;
    }

    public void UpdateArrowPosition(Vector3 direction)
    {
        Vector3 pos = Ngui.Camera.ViewportToScreenPoint(new Vector3(X, Y, 0));
        Arrow.gameObject.transform.localPosition = pos;
        ArrowSpriteGameObject.transform.position = Arrow.gameObject.transform.position;
        // direction is used as Euler angles in degrees, not as a vector.
        Arrow.gameObject.transform.localEulerAngles = direction;
        ArrowSpriteGameObject.transform.rotation = Arrow.gameObject.transform.rotation;
    }

    public void UpdateAnimationEffectPosition()
    {
        Vector3 pos = Ngui.Camera.ViewportToScreenPoint(new Vector3(X, Y, 0));
        AnimationEffect.gameObject.transform.localPosition = pos; 
        // Half extents are doubled back to full size: Width 0.1 on a 1920-pixel screen gives 384,
        // which then passes through the width setter's near-full-screen check.
        AnimationEffectWidth = (int)((float)Screen.width * (2 * Width));
        AnimationEffectHeight = (int)((float)Screen.height * (2 * Height));
    }

    public void UpdateSpotPosition()
    {
        // The previous material is destroyed so repeated calls do not pile up materials.
        if (_dynamicSpotMaterial != null)
        {
            Destroy(_dynamicSpotMaterial);
        }

        // A half width above 0.45 means wider than 90% of the viewport; such a rectangle gets the
        // list-selection shader with its center and half extents.
        if (Width > 0.45f)
        {
            _dynamicSpotMaterial = new Material(Shader.Find("Custom/TutorialListSelectionShader"));
            _dynamicSpotMaterial.SetFloat("_U", X);
            _dynamicSpotMaterial.SetFloat("_V", Y);
            _dynamicSpotMaterial.SetFloat("_W", Width);
            _dynamicSpotMaterial.SetFloat("_H", Height);
        }
        else
        {
            _dynamicSpotMaterial = new Material(Shader.Find("Custom/TutorialSpotShader"));

            // a is the larger half extent and b the smaller one.
            float a = Mathf.Max(Height, Width);
            float b = Mathf.Min(Height, Width);

            // A zero extent puts both points at the center with distance 0 and returns early.
            if (a == 0f || b == 0f)
            {
                _dynamicSpotMaterial.SetFloat("_U1", X);
                _dynamicSpotMaterial.SetFloat("_V1", Y);
                _dynamicSpotMaterial.SetFloat("_U2", X);
                _dynamicSpotMaterial.SetFloat("_V2", Y);
                _dynamicSpotMaterial.SetFloat("_D", 0);
                _spotTex.material = _dynamicSpotMaterial;
                return;
            }

            bool horizontal = Width > Height;
            // Scaling both by √2 gives an ellipse through the rectangle's corners, since
            // (a/(√2a))² + (b/(√2b))² = 1.
            a *= Mathf.Sqrt(2);
            b *= Mathf.Sqrt(2);

            // d is the major axis length, the constant sum of the distances to the two foci.
            float d = 2 * a;

            // dh is the focal distance sqrt(a² − b²). For Width 0.2 and Height 0.1: a 0.283, b
            // 0.141, d 0.566, dh 0.245, so the foci sit at X ± 0.245.
            float h1 = Mathf.Sqrt(1 - (b * b) / (a * a));
            float dh = a * h1;
            float x1 = X;
            float y1 = Y;
            float x2 = x1;
            float y2 = y1;
            // The foci lie along the longer side; equal width and height count as vertical, where
            // dh is 0 and both foci coincide.
            if (horizontal)
            {
                x1 -= dh;
                x2 += dh;
            }
            else
            {
                y1 -= dh;
                y2 += dh;
            }

            _dynamicSpotMaterial.SetFloat("_U1", x1);
            _dynamicSpotMaterial.SetFloat("_V1", y1);
            _dynamicSpotMaterial.SetFloat("_U2", x2);
            _dynamicSpotMaterial.SetFloat("_V2", y2);
            _dynamicSpotMaterial.SetFloat("_D", d);
        }
        _spotTex.material = _dynamicSpotMaterial;
    }
}
