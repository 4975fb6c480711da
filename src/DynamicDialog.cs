/*
 * Base for dialog panels. It fits the panel's clip region into PanelManager's rectangles and
 * slides that region up while the on-screen keyboard shows for the active dialog. It also plays a
 * short scale pulse on the content. Each keyboard change restarts a coroutine that moves the clip
 * region's y toward a target every frame. Clean stops that coroutine, removes the keyboard
 * subscription made in CreateControls and destroys any running tween. CleanWithAnimation pulses
 * first and cleans afterwards.
 */
using System.Collections;
using EZData;
using UnityEngine;

public class DynamicDialog : DynamicPanel
{
    /// <summary>
    /// The running keyboard slide. While it is non-null, SetPositionAndRect keeps the current clip
    /// y instead of jumping to a computed one.
    /// </summary>
    private IEnumerator _keyboardChangeCoroutine;
    /// <summary>
    /// A zero component means that axis fills the chosen rect in SetPositionAndRect.
    /// </summary>
    protected Point _size;
    /// <summary>
    /// When true, layout uses FullRect even when no keyboard is shown.
    /// </summary>
    protected bool _useFullRect;
    private TweenScale _tweener;
    private bool _isClearingAnimation;

    public DynamicDialog(string prefabName = null, Point p = null) : base(prefabName)
    {
        // An empty prefab name becomes "EmptyDialog", and a null size becomes an empty Point,
        // which then fills the rect.
        if (string.IsNullOrEmpty(prefabName))
            PrefabName = "EmptyDialog";

        _size = p ?? new Point();
    }

    public override Transform ContentTransform
    {
        get
        {
            // Dialog prefabs may nest the background under "window" or keep it at the root. The
            // lookup tries the nested path first and returns null if neither exists.
            Transform content = Instance.transform.Find("window/background");
            if (!content)
                content = Instance.transform.Find("background");
            return content;
        }
    }

    public override PanelData Data
    {
        get { return _data; }
    }

    public override Point PreferableSize
    {
        get { return _size; }
    }

    public bool IsClearingAnimation
    {
        get { return _isClearingAnimation; }
    }

    public override void SetPositionAndRect(int x, int y, int w, int h, bool update = true)
    {
        if (!Instance)
            return;

        // The keyboard affects only the active panel; other dialogs keep PanelRect.
        bool keyboardVisible = PanelManager.Instance.ActivePanel == this && KeyboardWrapper.Instance.IsVisible;
        Rect rect = _useFullRect || keyboardVisible ? PanelManager.Instance.FullRect : PanelManager.Instance.PanelRect;

        Instance.transform.parent = PanelManager.Instance.PanelsRoot;
        Instance.transform.localPosition = new Vector3(x, 0);
        Instance.transform.localScale = Vector3.one;

        UIPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;

        Point size = new Point { X = PreferableSize.X, Y = PreferableSize.Y };

        // Example: a PreferableSize of (565, 0) in a rect 1024 wide and 768 high gives a clip size
        // of 565x768.
        if (size.X == 0)
            size.X = (int) rect.width;
        if (size.Y == 0)
            size.Y = (int) rect.height;

        // Example: with a rect height of 768, a keyboard height of 600 and a scale of 2, y1 =
        // -(768 - 300) / 2 = -234. Without a keyboard, y1 = -384 + yMin.
        float y1 = 0;
        if (_keyboardChangeCoroutine != null)
            y1 = UIPanel.baseClipRegion.y;
        else if (keyboardVisible)
            y1 = -(rect.height - KeyboardWrapper.Instance.KeyboardHeight / PanelManager.Instance.Scale) / 2;
        else
            y1 = -rect.height / 2 + rect.yMin;

        UIPanel.baseClipRegion = new Vector4(0, (int)y1, size.X, size.Y);
    }

    public override void Clean()
    {
        // The tween is removed before base.Clean, so its finish callback cannot run on a cleaned
        // dialog.
        if (_tweener != null)
        {
            Object.Destroy(_tweener);
            _tweener = null;
        }

        base.Clean();

        KeyboardWrapper.Instance.VisibleChanged -= KeyboardVisibleChangedHandler;

        if (_keyboardChangeCoroutine != null)
            PanelManager.Instance.StopCoroutine(_keyboardChangeCoroutine);
        _keyboardChangeCoroutine = null;
    }

    private void ForceClean()
    {
        if (_tweener != null)
        {
            Object.Destroy(_tweener);
            _tweener = null;
        }
        Clean();
    }

    public void CleanWithAnimation()
    {
        // The flag is set before the pulse, so callers can see that the dialog is closing during
        // the roughly 0.4 seconds before Clean.
        _isClearingAnimation = true;
        StartTween(ForceClean);
    }

    public void StartTween(System.Action action = null)
    {
        if (Instance == null)
            return;

        // Destroying the old tween keeps a single TweenScale on the content. Its pending callback,
        // and the action passed with it, are dropped.
        if (_tweener != null)
        {
            Object.Destroy(_tweener);
            _tweener = null;
        }

        // The content scales from 1 to 1.05 over 0.2 seconds, then FinishAnimation scales it back
        // over another 0.2 seconds and runs the action.
        _tweener = ContentTransform.gameObject.AddComponent<TweenScale>();
        _tweener.duration = 0.2f;
        _tweener.from = Vector3.one;
        _tweener.to = new Vector3(1.05f, 1.05f);
        _tweener.onFinished.Add(new EventDelegate(() =>
        {
            Object.Destroy(_tweener);
            _tweener = null;
            FinishAnimation(action);
        }));
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        KeyboardWrapper.Instance.VisibleChanged += KeyboardVisibleChangedHandler;
    }

    private void FinishAnimation(System.Action action = null)
    {
        _tweener = ContentTransform.gameObject.AddComponent<TweenScale>();
        _tweener.duration = 0.2f;
        _tweener.from = new Vector3(1.05f, 1.05f);
        _tweener.to = Vector3.one;
        _tweener.onFinished.Add(new EventDelegate(() =>
        {
            Object.Destroy(_tweener);
            _tweener = null;
            if (action != null)
                action();
        }));
    }

    private void KeyboardVisibleChangedHandler(bool v)
    {
        // Show events count only for the active panel, while hide events are always handled so the
        // region returns to its place.
        if (v && PanelManager.Instance.ActivePanel != this)
            return;

        if (_keyboardChangeCoroutine != null)
            PanelManager.Instance.StopCoroutine(_keyboardChangeCoroutine);
        // The field is assigned inside the call, so SetPositionAndRect sees the slide as running
        // from its first frame.
        PanelManager.Instance.StartCoroutine(_keyboardChangeCoroutine = KeyboardChangeCoroutine2(v));
    }
    
    private IEnumerator KeyboardChangeCoroutine1(bool keyboardVisible)
    {
        float moveSpeed = Screen.height / PanelManager.Instance.Scale;
        float targetY;
        if (keyboardVisible)
        {
            int keyboardCheck = 5;
            int keyboardHeight = 0;
            while (keyboardCheck != 0)
            {
                yield return null;

                int currentKeyboardHeight = KeyboardWrapper.Instance.KeyboardHeight;
                if (keyboardHeight != currentKeyboardHeight || keyboardHeight == 0)
                {
                    keyboardCheck = 5;
                    keyboardHeight = currentKeyboardHeight;
                }
                else
                    keyboardCheck--;
            }

            keyboardHeight = (int) (keyboardHeight / PanelManager.Instance.Scale);

            Rect rect = PanelManager.Instance.FullRect;
            targetY = (int) (-(rect.height - keyboardHeight)/2);
            moveSpeed = keyboardHeight*2;
        }
        else
        {
            Rect rect = PanelManager.Instance.PanelRect;
            targetY = (int) (-rect.height/2 + rect.yMin);
        }

        while (true)
        {
            Vector4 clipRegion = UIPanel.baseClipRegion;
            clipRegion.y = (int) Helper.Lerp(clipRegion.y, targetY, moveSpeed);
            UIPanel.baseClipRegion = clipRegion;

            if (Mathf.Approximately(clipRegion.y, targetY))
                break;

            yield return null;
        }

        _keyboardChangeCoroutine = null;
    }

    private IEnumerator KeyboardChangeCoroutine2(bool keyboardVisible)
    {
        // The keyboard height counts as settled after 10 frames in a row with the same non-zero
        // value. Any change, or a zero height, resets the countdown to 10.
        int keyboardCheck = 10;
        int keyboardHeight = 0;
        float moveSpeed = Screen.height/PanelManager.Instance.Scale;
        Rect rect = keyboardVisible ? PanelManager.Instance.FullRect : PanelManager.Instance.PanelRect;
        while (true)
        {
            yield return null;

            // The coroutine waits while the panel is not yet created and ends at once if cleaning
            // has begun or the instance is gone.
            if (!IsCreated)
                continue;
            if (IsCleaning || !Instance)
                yield break; // NOTE: Чистка прошла до завершения коро́утины

            if (keyboardVisible && keyboardCheck != 0)
            {
                int currentKeyboardHeight = KeyboardWrapper.Instance.KeyboardHeight;
                if (keyboardHeight != currentKeyboardHeight || keyboardHeight == 0)
                {
                    keyboardCheck = 10;
                    keyboardHeight = currentKeyboardHeight;
                }
                else
                    keyboardCheck--;
            }

            // The target is (-height + keyboardHeight / scale) / 2 with the keyboard shown.
            // Without it the target is (-height + 2 * yMin) / 2, the same value SetPositionAndRect
            // uses.
            float targetY = -rect.height;
            if (keyboardVisible)
                targetY += keyboardHeight / PanelManager.Instance.Scale;
            else
                targetY += rect.yMin * 2;
            targetY /= 2;

            Vector4 clipRegion = UIPanel.baseClipRegion;
            clipRegion.y = Helper.Lerp(clipRegion.y, targetY, moveSpeed);
            UIPanel.baseClipRegion = clipRegion;

            // The slide ends only when y matches the target and the height countdown has reached
            // zero.
            if (Mathf.Approximately(clipRegion.y, targetY) && keyboardCheck == 0)
                break;
        }

        // Clearing the field lets SetPositionAndRect compute y from the rects again.
        _keyboardChangeCoroutine = null;
    }
}
