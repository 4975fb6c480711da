/*
 * Panel for one hero skill: it captions itself with the skill's localized name, calls the empty
 * virtual TopBorder hook, then adds the details content resolved through IoCSetup.
 */
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class HeroSkillDetailsPanel : CaptionPanel
{
    #region Fields

    private int SkillId;
    
    #endregion
    
    #region Inherited Methods

    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleHeight = IsFlexibleWidth = true;
        SkillId = Data.SkillId;

        Caption = Language.Hero_Skills.Name[SkillId];

        TopBorder();

        AddChild(IoCSetup.Resolve<HeroSkillDetailsContent>());
    }

    protected virtual void TopBorder()
    {
    }

    #endregion
}
