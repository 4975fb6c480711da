/// <summary>
/// Dialog that reads the assault from its Data and shows an attention caption above an
/// AssaultStartControl for it.
/// </summary>
public class AssaultStartDialog : global::DynamicDialog {
    public const string ASSAULT_DATA_KEY = "assaultData";
	private global::AssaultData _assaultData;

	protected AssaultStartDialog(string prefab, Point p)
		: base(prefab, p)
	{
	}

	public AssaultStartDialog()
		: this("EmptyDialogWithShading", null)
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// Same key string as ASSAULT_DATA_KEY.
		this._assaultData = this.Data.Get<global::AssaultData>("assaultData");
		this.AddChild(new global::DialogCaptionControl(global::Language.Message.Attention, null, 570), -1);
		this.AddChild(new global::AssaultStartControl(this._assaultData), -1);
	}
}
