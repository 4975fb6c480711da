/*
 * Dialog block showing one fixed localized text about placing a town at this spot. Its background
 * height is measured from the rendered label every time PreferableSize is read.
 */
using EZData;
using UnityEngine;

public class WonderLocationTextBlock : DialogControl
{
    #region Properties
    readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string> ();
    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }
    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }
    #endregion

    /// <summary>
    /// Проперти с размерами фона диалога
    /// </summary>
    public override Point PreferableSize
    {
        get
        {

            // Measures the child named "Label" with NGUIMath and truncates its height to an int,
            // so 57.8 becomes 57. The height is passed as "lHeight" before the base size is
            // computed.
            Transform textLabelTransform = Instance.transform.Find("Label");
            Bounds textBounds = NGUIMath.CalculateRelativeWidgetBounds(textLabelTransform);
            var height = (int)textBounds.size.y;

            _preferableSizeController.SetParameter("lHeight", height);

            return base.PreferableSize;
        }
    }

    public WonderLocationTextBlock() : base("World/WonderLocationTextBlock")
	{
	}

    protected override void CreateControls()
    {
        // The text is assigned before base.CreateControls runs, unlike the other blocks, which
        // call the base first.
        Text = Language.Locations_Dialog.YouCanPlaceYourTownHereButRememberIfAnEnemyAttackIsSuccessfulTownWillBeRelocatedToARandomSpotOnGlobalMap;

        base.CreateControls();
    }
}
