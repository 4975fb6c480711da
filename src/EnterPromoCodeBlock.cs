/*
 * A promo-code entry box. The typed code is bound through PromoInputProperty, and CanSubmit and
 * CanPaste are recomputed every frame to enable the submit and paste controls. Creation hooks
 * keyboard-visibility and application-focus events, which Clean unhooks. It also starts a one-shot
 * clipboard read whose result is cached in _cachedClipboardData. Regaining application focus
 * repeats that read, so a code copied in another app can be offered for pasting. Activate sends
 * the non-empty code to the server.
 */
using System;
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

[Dynamic("Promocode/EnterPromocodeBlock")]
public class EnterPromocodeBlock : DynamicControl
{
	private UIInputEx _input;
	/// <summary>
	/// Last clipboard text returned by CheckPasteHandler; null until the first paste request
	/// answers.
	/// </summary>
	string _cachedClipboardData;

	private readonly EZData.Property<String> _privatePromoInputProperty = new EZData.Property<String>();
	public Property<String> PromoInputProperty
	{
		get { return _privatePromoInputProperty; }
	}

	public String PromoInput
	{
		get { return PromoInputProperty.GetValue(); }
		set { PromoInputProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateCanSubmitProperty = new EZData.Property<bool>();
	public Property<bool> CanSubmitProperty
	{
		get { return _privateCanSubmitProperty; }
	}

	public bool CanSubmit
	{
		get { return CanSubmitProperty.GetValue(); }
		set { CanSubmitProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateCanPasteProperty = new EZData.Property<bool>();
	public Property<bool> CanPasteProperty
	{
		get { return _privateCanPasteProperty; }
	}

	public bool CanPaste
	{
		get { return CanPasteProperty.GetValue(); }
		set { CanPasteProperty.SetValue(value); }
	}

	public EnterPromocodeBlock()
		: base("Promocode/EnterPromocodeBlock")
	{ }

	protected override void CreateControls()
	{
		base.CreateControls();

		// Takes the first UIInputEx found under the instantiated prefab; KeyboardVisibilityHandler
		// relies on it.
		_input = Instance.GetComponentInChildren<UIInputEx>();
		KeyboardWrapper.Instance.VisibleChanged += KeyboardVisibilityHandler;
		CoreBase.Game.ApplicationFocus += ApplicationFocusHandler;

		CheckPaste();
	}

	/// <summary>
	/// When the on-screen keyboard hides, the input is explicitly deselected.
	/// </summary>
	void KeyboardVisibilityHandler(bool v)
	{
		if (v == false)
			_input.OnDeselectEvent(false);
	}

	public override void Clean()
	{
		base.Clean();
		_input = null;
		KeyboardWrapper.Instance.VisibleChanged -= KeyboardVisibilityHandler;
		CoreBase.Game.ApplicationFocus -= ApplicationFocusHandler;
	}

	/// <summary>
	/// Flags are derived every frame rather than on change. For example, with clipboard "ABC" and
	/// an empty input, CanSubmit is false and CanPaste is true. Once any text is typed, CanPaste
	/// turns false.
	/// </summary>
	protected override void FrameUpdate()
	{
		base.FrameUpdate();

		CanSubmit = !String.IsNullOrEmpty(PromoInput);
		CanPaste = !String.IsNullOrEmpty(_cachedClipboardData) && String.IsNullOrEmpty(PromoInput);
	}

	/// <summary>
	/// Does nothing for an empty or null code; the server's answer is not handled here.
	/// </summary>
	public void Activate()
	{
		if (String.IsNullOrEmpty(PromoInput))
			return;

		CoreBase.Server.Game.SendPromoCode(PromoInput);
	}

	private void ApplicationFocusHandler(bool focus)
	{
		if (!focus)
			return;

		CheckPaste();
	}

	/// <summary>
	/// Subscribes before requesting, so a reply that arrives during RequestPaste is still caught.
	/// </summary>
	private void CheckPaste()
	{
		KeyboardWrapper.Instance.Paste += CheckPasteHandler;
		KeyboardWrapper.Instance.RequestPaste();
	}

	/// <summary>
	/// Unsubscribes itself, so each CheckPaste call caches exactly one reply.
	/// </summary>
	private void CheckPasteHandler(string data)
	{
		KeyboardWrapper.Instance.Paste -= CheckPasteHandler;
		_cachedClipboardData = data;
	}
}
