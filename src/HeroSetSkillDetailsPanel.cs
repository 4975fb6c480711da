/// <summary>
/// Caption panel titled with the skill's name taken from Data.SkillId, holding a
/// HeroSetSkillDetailsContent resolved through IoCSetup.
/// </summary>
public class HeroSetSkillDetailsPanel : CaptionPanel
{
	protected override void CreateControls()
	{
		base.CreateControls();

		IsFlexibleHeight = IsFlexibleWidth = true;
		Caption = Language.Hero_Skills.Name[Data.SkillId];

		AddChild(IoCSetup.Resolve<HeroSetSkillDetailsContent>());
	}
}
