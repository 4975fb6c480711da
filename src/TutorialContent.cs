/*
 * Shows one tutorial message with a continue button. On each update it takes the text, the button
 * caption and a callback from the "text", "btnCaption" and "action" Data entries, and
 * ContinueClick raises ContinueClicked for every attached handler.
 */
using System;
using UnityEngine;

public class TutorialContent : DynamicControl
{
    public event Action ContinueClicked;

    public TutorialContent() : base("Tutorial/TutorialDialogControl")
    {

    }

    private readonly EZData.Property<string> _privateContinueCaptionProperty = new EZData.Property<string>();


    public EZData.Property<string> ContinueCaptionProperty
    {
        get { return _privateContinueCaptionProperty; }
    }


    public string ContinueCaption
    {
        get { return ContinueCaptionProperty.GetValue(); }
        set { ContinueCaptionProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateDescriptionTextProperty = new EZData.Property<string>();


    public EZData.Property<string> DescriptionTextProperty
    {
        get { return _privateDescriptionTextProperty; }
    }


    public string DescriptionText
    {
        get { return DescriptionTextProperty.GetValue(); }
        set { DescriptionTextProperty.SetValue(value); }
    }

    public virtual void ContinueClick()
    {
        // Nothing happens when no handler is attached.
        if (ContinueClicked != null)
        {
            ContinueClicked();
        }
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();

        DescriptionText = Data.Get<string>("text");
        ContinueCaption = Data.Get<string>("btnCaption");

        // A null action from Data adds no handler.
        ContinueClicked += Data.Get<Action>("action");
    }
}
