/*
 * Abstract shaded dialog that reads unitId, count and isBarrackRemoved from Data, then lets the
 * subclass add the caption. It resolves a BarrackFullControl for that unit and count, and lets the
 * subclass place it. The description depends on isBarrackRemoved: either demolition is refused
 * during training, or the player is asked to speed training up.
 */
using Braredex.Vikings.Server.API.Dictionary;

public abstract class BarrackFullDialog : DynamicDialog
{
    private BarrackFullControl _content;
    private UnitId _unitId;
    private int _count;
    private bool _isBarrackRemoved;

    public BarrackFullDialog() : base("EmptyDialogWithShading")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _unitId = Data.Get<UnitId>("unitId");
        _count = Data.Get<int>("count");
        _isBarrackRemoved = Data.Get<bool>("isBarrackRemoved");

        AddCaption();

        _control = IoCSetup.Resolve<BarrackFullControl>(_unitId, _count);
        _control.DescriptionText = _isBarrackRemoved ? Language.Message.ImpossibleToDemolishBarracksDuringTrainingWarriorsSpeedUpTrainingProcess : Language.Message.AtThisMomentForcesAlreadyAreTrainedDoYouWantToSpeedUpProcess;
        AddMainControl();
    }

    protected abstract void AddCaption();

    protected abstract void AddMainControl();

    protected BarrackFullControl _control;
    protected DialogCaptionControl _caption;
}
