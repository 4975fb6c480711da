/*
 * Shows an alliance crest as two textures, an emblem icon and a colored form, built from a
 * semicolon-separated crest string that subclasses pass to InitCrest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EZData;


public class AllianceItemWithCrest : DynamicControl
{
    #region Private properties
    private readonly Property<Texture2D> _privateFormTextureProperty = new Property<UnityEngine.Texture2D>();
    private readonly Property<Texture2D> _privateIconTextureProperty = new Property<UnityEngine.Texture2D>();
    #endregion

    #region Public properties
    public Property<Texture2D> FormTextureProperty { get { return _privateFormTextureProperty; } }
    public Texture2D FormTexture { get { return FormTextureProperty.GetValue(); } set { FormTextureProperty.SetValue(value); } }

    public Property<Texture2D> IconTextureProperty { get { return _privateIconTextureProperty; } }
    public Texture2D IconTexture { get { return IconTextureProperty.GetValue(); } set { IconTextureProperty.SetValue(value); } }

    #endregion

    #region Constructor

    public AllianceItemWithCrest(string prefabName = null)
        : base (prefabName)
    {

    }

    #endregion

    /// <summary>
    /// Expects four non-empty numeric parts: emblem, mosaic, color and color. Each zero-based part
    /// is shifted by one to form dictionary keys. For example, "2;0;5;1" looks up icon key 3, color
    /// key 6 and then form key 1 inside that color's forms. A null or empty string, any other part
    /// count or an empty part leaves the textures untouched. Non-numeric parts make Convert.ToInt32
    /// throw.
    /// </summary>
    protected void InitCrest(string crest)
    {
        if (string.IsNullOrEmpty(crest))
        {
            return;
        }
        string[] crests = crest.Split(';');
        //crests[0] - emblem
        //crests[1] - mosaic
        //crests[2] - color
        //crests[3] - color
        if (crests.Length != 4)
        {
            return;
        }
        string emblem = crests[0];
        string mosaic = crests[1];
        string color = crests[2];
        string color1 = crests[3];
        if (emblem.Length > 0 && mosaic.Length > 0 && color.Length > 0 && color1.Length > 0)
        {
            //Global emblem
            int emblemId = Convert.ToInt32(emblem) + 1;
            // Each missing key logs a warning and stops, so the icon can already be set while the
            // form texture is not.
            if (!CoreBase.Game.Dictionary.AllianceCrestsIcons.ContainsKey(emblemId))
            {
                CoreBase.LogWarning("Error - can't find icon key " + emblemId + " in crests collections!");
                return;
            }
            string icon = CoreBase.Game.Dictionary.AllianceCrestsIcons[emblemId].AssetId;
            SetImage(IconTextureProperty, icon);
            
            //Global color
            int colorId = Convert.ToInt32(color) + 1;
            if (!CoreBase.Game.Dictionary.AllianceCrestsColors.ContainsKey(colorId))
            {
                CoreBase.LogWarning("Error - can't find color key " + colorId + " in crests collections!");
                return;
            }

            CrestColor colorRow = (CrestColor)CoreBase.Game.Dictionary.AllianceCrestsColors[colorId];
            int formId = Convert.ToInt32(mosaic) + 1;
            // The form is looked up inside the chosen color row, so the same mosaic id gives a
            // different asset for each color.
            if(!colorRow.Forms.ContainsKey(formId))
            {
                CoreBase.LogWarning("Error - can't find form key " + formId + " in crests collections!");
                return;
            }
            string form = colorRow.Forms[formId].AssetId;
            SetImage(FormTextureProperty, form);
        }
    }
}
