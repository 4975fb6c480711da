/*
 * Row for one skill requirement: on creation it looks up the required skill in the dictionary,
 * writes the skill's name and required level to Text, and sets IconImage when the skill has an
 * icon.
 */
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class HeroSkillRequirementItem : BaseBlock
{
    #region Fields

    /// <summary>
    /// Supplied by the constructor and read only in CreateControls.
    /// </summary>
    private readonly DictionaryInfo.HeroSkillRequirement _requirement;

    private readonly EZData.Property<Texture2D> _privateIconImageProperty = new EZData.Property<Texture2D>();

    private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();

    #endregion

    #region Ctor

    public HeroSkillRequirementItem(DictionaryInfo.HeroSkillRequirement requirement)
        : base("Hero/HeroSkillRequirementItem")
    {
        _requirement = requirement;
    }

    #endregion

    #region Inherited Properties

    public Property<Texture2D> IconImageProperty
    {
        get { return this._privateIconImageProperty; }
    }

    public Texture2D IconImage
    {
        get { return this.IconImageProperty.GetValue(); }
        set { this.IconImageProperty.SetValue(value); }
    }

    public Property<string> TextProperty
    {
        get { return this._privateTextProperty; }
    }

    public string Text
    {
        get { return this.TextProperty.GetValue(); }
        set { this.TextProperty.SetValue(value); }
    }

    #endregion

    #region Inherited Methods

    protected override void CreateControls()
    {
        base.CreateControls();

        var reqSkill = CoreBase.Game.Dictionary.HeroSkills[_requirement.SkillId];
        // Example: a required skill at level 3 gives "<name> (3 <level word>)", with the name and
        // the level word taken from localized strings.
        Text = string.Format("{0} ({1} {2})", Language.Hero_Skills.Name[_requirement.SkillId].Value, _requirement.Level, Language.PalaceWarrior_AnySkill_Screen.Level);

        if (reqSkill.Icon != null)
        {
            SetImage(IconImageProperty, reqSkill.Icon);
        }
    }

    #endregion
}
