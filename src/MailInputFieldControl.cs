/// <summary>
/// Reuses the chat input field from the "ChatPanel/InputChat" prefab, but computes its preferred
/// height from base sizes supplied by a helper resolved through IoCSetup, falling back to 107 and
/// 62 when none resolves. The helper is resolved before base.CreateControls, because the base's
/// initial CheckState already reads PreferableSize.
/// </summary>
public class MailInputFieldControl : InputFieldControl {
	public MailInputFieldControl() : base("ChatPanel/InputChat") {
	}

	private IMailInputFieldControlHelper _helper;

	public override Point PreferableSize {
		get {
			var baseBackgroundHeight = _helper != null ? _helper.BackgroundBaseHeight() : 107;
			var baseInputFieldHeight = _helper != null ? _helper.InputFieldBaseHeight() : 62;
			// The height is the base background plus however much the background has grown past
			// the base input height, plus the scaled keyboard height. With no helper and a 92-high
			// background, this gives 107 + (92 - 62) = 137 plus the keyboard.
			var height = baseBackgroundHeight + (_background.height - baseInputFieldHeight) +
			             (int)(KeyboardWrapper.Instance.KeyboardHeight / PanelManager.Instance.Scale);
			return new Point(0, height, 0);
		}
	}

	protected override void CreateControls() {
		_helper = IoCSetup.Resolve<IMailInputFieldControlHelper>();
		base.CreateControls();
	}
}
