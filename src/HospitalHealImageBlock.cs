using EZData;

/// <summary>
/// Block HospitalHealImageBlock
/// </summary>
class HospitalHealImageBlock : DynamicControl
{
	/// <summary>
	/// Primary constructor, you should not instantiate this instance directly.
	/// Use <see cref="UiManager.CreateBlock{T}">UiManager.CreateBlock&lt;T&gt;</see>
	/// instead.
	/// </summary>
	public HospitalHealImageBlock()
		: base("BuildingsPanel/Hospital/HospitalHealImageBlock")
	{
	}
}
