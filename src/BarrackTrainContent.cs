/*
 * Abstract barrack tab body that reports training progress to its tab through ProgressStarted and
 * ProgressFinished. It subscribes to the units manager's queue changes in the constructor and
 * unsubscribes in Clean. An Add update starts progress and a Remove update stops it. Subclasses
 * supply the top border and the separator placed around the icon and progress blocks.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public abstract class BarrackTrainContent : DynamicControl, ITabProgressContent
{
    protected BarrackTrainingUnitIconBlock _unitIconBlock;

    public BarrackTrainContent() : base("EmptyControlWithBackground")
    {
        var city = CoreBase.Game.User.CurrentCity;
        // This runs before anyone can subscribe, so for a queue that already has units only
        // IsProgressActive is set; ProgressStarted is still null and is not raised.
        if (city.UnitsQueue.Count != 0)
        {
            StartProgress();
        }

        CoreBase.Game.UnitsManager.QueueChanged += UnitsManagerOnQueueChanged;
    }

    #region Tab Progress

    public event EmptyHandler ProgressStarted;
    public event EmptyHandler ProgressFinished;

    public bool IsProgressActive { get; private set; }

    #endregion

    #region IDisposable

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.UnitsManager.QueueChanged -= UnitsManagerOnQueueChanged;
    }

    #endregion

    protected abstract void AddTopBorder();
    protected virtual void AddBottomBorder()
    {
        AddChild(new SpacingControl(0, 14));
    }
    protected abstract void AddSeparator();

    #region Control implementation

    /// <summary>
    /// Layout from the top: subclass border, empty-queue message, unit icon, subclass separator,
    /// progress block, bottom border.
    /// </summary>
    protected override void CreateControls()
    {
        IsFlexibleHeight = IsFlexibleWidth = true;
        base.CreateControls();

        AddTopBorder();
        AddChild(new BarrackMessageBlock(Language.Barracks_Dialog.NoForcesToTrain));
        AddChild(_unitIconBlock = IoCSetup.Resolve<BarrackTrainingUnitIconBlock>());
        AddSeparator();
        AddChild(IoCSetup.Resolve<BarrackTrainingProgressBlock>());
        AddBottomBorder();
    }

    #endregion

    #region StartStop

    protected void StartProgress()
    {
        IsProgressActive = true;

        // IsProgressActive is updated even when nobody listens, so a listener that subscribes
        // later can read the current state. The icon is reset only when there is a listener.
        if (ProgressStarted == null)
        {
            return;
        }
        
        if (_unitIconBlock != null)
        {
            _unitIconBlock.ResetImage();
        }

        ProgressStarted();
    }

    protected void StopProgress()
    {
        IsProgressActive = false;

        if (ProgressFinished == null)
        {
            return;
        }

        if (_unitIconBlock != null)
        {
            _unitIconBlock.ResetImage();
        }

        ProgressFinished();
    }

    #endregion

    #region Internal callbacks

    /// <summary>
    /// Only Add and Remove change the progress state; other update types are ignored, and the city
    /// id and list arguments are not used.
    /// </summary>
    private void UnitsManagerOnQueueChanged(UpdateTypes v1, int v2, List<string> v3)
    {
        switch (v1)
        {
            case UpdateTypes.Add:
                StartProgress();
                break;

            case UpdateTypes.Remove:
                StopProgress();
                break;
        }
    }

    #endregion
}
