/*
 * Group control from the "Mail/Report/Block/ReportMonsterBonusGroup" prefab, holding a bound title
 * and a content area for bonus item rows.
 */
using System;
using EZData;
using UnityEngine;

public class ReportMonsterBonusGroup : DynamicControl
{
    readonly Property<String> _privateTitleProperty = new Property<String>();
    
    public Property<String> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public String Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

    public override Transform ContentTransform
    {
        get {
            // Children are parented under the prefab's "childs" transform; Find returns null if
            // that child is missing.
            return Instance.transform.Find("childs");
        }
    }
    
    public ReportMonsterBonusGroup() : base ("Mail/Report/Block/ReportMonsterBonusGroup")
    {
    }
}
