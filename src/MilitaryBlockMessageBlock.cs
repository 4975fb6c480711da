/*
 * Message block for users without an alliance, built from the "Assault/MilitaryBlockMessageBlock"
 * prefab. Its button caption lives in a bindable string property filled in CreateControls, and
 * AllianceButtonClick opens the alliance panel and plays a sound.
 */
using UnityEngine;
public class MilitaryBlockMessageBlock : MessageBlock
{

	private readonly EZData.Property<string> _privateAllianceButtonCaptionProperty = new EZData.Property<string>();
	public EZData.Property<string> AllianceButtonCaptionProperty
	{
		get { return _privateAllianceButtonCaptionProperty; }
	}
	public string AllianceButtonCaption
	{
		get { return AllianceButtonCaptionProperty.GetValue(); }
		set { AllianceButtonCaptionProperty.SetValue(value); }
	}

	public void AllianceButtonClick()
	{
		PanelManager.Instance.OpenPanel(typeof(AlliancePanel));
		SoundManager.Instance.PlaySoundByName("alliance", string.Empty);
	}
	
	public MilitaryBlockMessageBlock(string text)
		:base(text, "Assault/MilitaryBlockMessageBlock")
	{
		
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		AllianceButtonCaption = Language.Common.Alliances;
	}
}
