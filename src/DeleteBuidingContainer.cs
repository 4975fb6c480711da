/*
 * Abstract fixed-size container on the modal dialog-back prefab whose CreateControls switches the
 * layout to horizontal before the base builds the controls.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public abstract class DeleteBuidingContainer : FixedSizeDynamicContent
{
    protected DeleteBuidingContainer(Point size) : base("EnemyPlayerPanel/Modal/DialogBack", size)
    {
    }

    protected override void CreateControls()
    {
        _layoutType = LayoutType.Horizontal;
        base.CreateControls();
    }
}
