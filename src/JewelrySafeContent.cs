/*
 * The Cache tab of the Jewelry: the player's jewels, one tile a kind and class with its count
 * (a warning when there are none); a tap shows the jewel's information.
 */
using Dialogs;
using JetBrains.Annotations;

[UsedImplicitly]
public class JewelrySafeContent : VerticalDynamicContent
{
    private JewelryElementsBlock _elementsBlock;

    public JewelrySafeContent() : base("EmptyControl", 768)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        _elementsBlock = AddChild<JewelryElementsBlock>();
        _elementsBlock.OnJewelClickEvent += JewelClickHandler;
    }

    public override void Clean()
    {
        if (_elementsBlock != null)
            _elementsBlock.OnJewelClickEvent -= JewelClickHandler;
        base.Clean();
    }

    private void JewelClickHandler(int type, MaterialClassType classType, int count)
    {
        var data = new PanelData();
        data.Set("state", JewelryInformationDialog.JewelryInformationState.Information);
        data.Set("class", classType);
        data.Set("count", count);
        data.Set("jewel", CoreBase.Game.Dictionary.Jewels[type]);
        PanelManager.Instance.OpenPanel(typeof(JewelryInformationDialog), data, -1f);
    }
}
