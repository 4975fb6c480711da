/*
 * Container for the main competition information, whose children are placed under the prefab's
 * "childs" transform and which stretches in both directions.
 */
using UnityEngine;

public class CompetitionMainInfoControl : DynamicControl
{
    #region Constructors

    public CompetitionMainInfoControl()
        : base("Competitions/CompetitionMainInfoControl")
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Children added to this control go under "childs" rather than the root.
    /// </summary>
    public override Transform ContentTransform
    {
        get { return Instance.transform.Find("childs"); }
    }

    #endregion
    #region Methods


    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleHeight = IsFlexibleWidth = true;
    }

    #endregion
}
