/*
 * Container control from the "Mail/Report/Block/ReportMonsterDetailedContainer" prefab. It holds a
 * bound message text, a flag for whether that message exists, and a "childs" content area for
 * nested report blocks; nothing here sets the message or the flag.
 */
using System;
using EZData;
using UnityEngine;

public class ReportMonsterDetailedContainer : DynamicControl
{
    readonly Property<String> _privateMessageProperty = new Property<String>();
    
    public Property<String> MessageProperty
    {
        get { return _privateMessageProperty; }
    }

    public String Message
    {
        get { return MessageProperty.GetValue(); }
        set { MessageProperty.SetValue(value); }
    }

    readonly Property<Boolean> _privateMessageExistsProperty = new Property<Boolean>();
    
    public Property<Boolean> MessageExistsProperty
    {
        get { return _privateMessageExistsProperty; }
    }

    public Boolean MessageExists
    {
        get { return MessageExistsProperty.GetValue(); }
        set { MessageExistsProperty.SetValue(value); }
    }

    public override Transform ContentTransform
    {
        get {
            // Nested blocks attach under "childs"; Find returns null if the prefab lacks that
            // child.
            return Instance.transform.Find("childs");
        }
    }

    public ReportMonsterDetailedContainer() : base ("Mail/Report/Block/ReportMonsterDetailedContainer")
    {
    }
}
