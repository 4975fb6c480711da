/*
 * Lays out a captioned grid of resource counts; subclasses only supply the Resources list.
 * CreateControls hides the block when that list is null or empty. Otherwise it packs
 * ResourcesListItem controls into centred horizontal rows of at most four.
 */
using System;
using System.Collections.Generic;
using Data;
using static Language;
using Braredex.Vikings.Server.API;

public abstract class ResourcesListBaseBlock : DynamicControl
{
    private readonly EZData.Property<string> _privateCaptionProperty = new EZData.Property<string>();

    /// <summary>
    /// A null or empty prefab falls back to the common resources list prefab.
    /// </summary>
    protected ResourcesListBaseBlock(string prefab = null)
        : base(!string.IsNullOrEmpty(prefab) ? prefab : "Common/ResourcesList")
    {
    }

    public class ResourceData
    {
        public Braredex.Vikings.Server.API.Dictionary.ResourceType Type;
        public int Count;
    }

    protected abstract List<ResourceData> Resources { get; }

    public EZData.Property<string> CaptionProperty
    {
        get
        {
            return this._privateCaptionProperty;
        }
    }

    public string Caption
    {
        get
        {
            return this.CaptionProperty.GetValue();
        }
        set
        {
            this.CaptionProperty.SetValue(value);
        }
    }

    public override UnityEngine.Transform ContentTransform
    {
        get
        {
            // Children are placed under the prefab's "content" child.
            return Instance.transform.Find("content");
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        this.Caption = CommandCenter_MarchMoreDetailed_Screen.Resources;

        var resources = this.Resources;
        if (resources == null || resources.Count == 0)
        {
            this.Visible = false;
            return;
        }

        DynamicControl inner = null;
        foreach (var item in resources)
        {
            // Starts a new row for the first item and whenever the current row already holds four,
            // so six resources give rows of four and two.
            if (inner == null || inner.ChildCount == 4)
            {
                inner = new HorizontalLayout( HorizontalAnchor.Center );
                this.AddChild( inner );
            }

            inner.AddChild(new ResourcesListItem( item ) );
        }
    }
}
