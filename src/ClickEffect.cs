/*
 * Turns two objects on and off in response to press and hover callbacks: Effect shows while
 * pressed, and Hover depends on the hover state. The subclass can let a data context decide the
 * pressed state. It does this by calling the context's PressChanged(bool) through reflection;
 * Start looks the method up once and checks its signature.
 */
using UnityEngine;
using System.Reflection;

public class ClickEffect : MonoBehaviour
{
    public GameObject Effect;
    public GameObject Hover;
    protected bool _pressed;
    protected bool _hover;
    protected virtual void Start()
    {
        UpdateState();
    }

    void OnEnable()
    {
        // Enabling the object clears the pressed state, so an effect left on by a press that was
        // interrupted when the object was disabled is turned off.
        OnPress(false);
    }
	
    protected void UpdateState()
    {
        SetEffect(Effect, _pressed);
        // When Effect is set, Hover is active for pressed XOR hovered: hovering alone shows it,
        // pressing while hovered hides it, and pressing without hover shows it. Without Effect,
        // Hover simply follows the hover state.
        SetEffect(Hover, Effect ? _pressed ^ _hover : _hover);
    }

    private static void SetEffect(GameObject go, bool effect)
    {
        if (go == null)
            return;
        go.SetActive(effect);
    }

    protected virtual void OnHover(bool isOver)
    {
        _hover = isOver;
        UpdateState();
    }

    protected virtual void OnPress(bool isPressed)
    {
        _pressed = isPressed;
        UpdateState();
    }
}

public class ClickEffectBinding : ClickEffect
{
    private object _context;
    private MethodInfo _pressChanged;
    protected override void Start()
    {
        var ndc = gameObject.GetComponentInParent<NguiDataContext>();
        if (ndc)
        {
            _context = ndc.Context;
            var type = _context.GetType();
            _pressChanged = type.GetMethod("PressChanged", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            // A PressChanged that doesn't return bool, or doesn't take exactly one bool, is
            // dropped with a warning, and OnPress falls back to plain press tracking.
            if (_pressChanged != null && _pressChanged.ReturnType != typeof(bool))
            {
                Debug.LogWarningFormat("ClickEffectBinding: PressChanged return type is invalid: '{0}', '{1}'",
                                       _pressChanged.ReturnType.FullName, transform.name);
                _pressChanged = null;
            }
            if (_pressChanged != null)
            {
                var pi = _pressChanged.GetParameters();
                if (pi.Length != 1 || pi[0].ParameterType != typeof(bool))
                {
                    Debug.LogWarningFormat("ClickEffectBinding: PressChanged have invalid arguments: '{0}'",
                                           transform.name);
                    _pressChanged = null;
                }
            }
        }
        base.Start();
    }

    protected override void OnPress(bool isPressed)
    {
        if (_pressChanged == null)
        {
            _pressed = isPressed;
        }
        else
        {
            // The context's return value becomes the pressed state, so it can override or veto the
            // raw press.
            var o = _pressChanged.Invoke(_context, new object[] { isPressed });
            if (o is bool)
            {
                _pressed = (bool) o;
            }
            else
            {
                _pressed = isPressed;
            }
        }
        UpdateState();
    }
}
