/// <summary>
/// Block HospitalResurrectionTitleBlock
/// </summary>
public class HospitalResurrectionTitleBlock : DynamicControl
{
	/// <summary>
	/// Primary constructor, you should not instantiate this instance directly.
	/// Use <see cref="UiManager.CreateBlock{T}">UiManager.CreateBlock&lt;T&gt;</see>
	/// instead.
	/// </summary>
	public HospitalResurrectionTitleBlock()
		: base("BuildingsPanel/Hospital/HospitalResurrectionTitleBlock")
	{
	}
}
