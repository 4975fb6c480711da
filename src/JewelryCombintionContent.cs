/*
 * Builds the jewel combination tab as a vertical stack of three child blocks: an info block, a
 * combination block and an elements block. A click in the elements block is passed to the
 * combination block, and the chosen jewel is highlighted. Each outcome event from the combination
 * block switches the info block to a matching state, sometimes with a PanelData payload. Add and
 * Remove notifications from the craft manager set IsProgressActive and raise ProgressStarted or
 * ProgressFinished. Every subscription made in CreateControls is undone in Clean.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class JewelryCombintionContent : VerticalDynamicContent, ITabProgressContent
{
	/// <summary>
	/// True between StartProgress and StopProgress. It is also set while controls are created if
	/// the jewel craft queue already holds entries.
	/// </summary>
	public bool IsProgressActive { get; private set; }
	public event EmptyHandler ProgressStarted;
    public event EmptyHandler ProgressFinished;

    /// <summary>
    /// The three blocks stay null until CreateControls runs, which is why Clean and VisibleChanged
    /// check them for null.
    /// </summary>
    public JewelryCombinationInfoBlock InfoBlock;

	public JewelryCombinationBlock CombinationBlock;

    public JewelryElementsBlock ElementsBlock;

    public JewelryCombintionContent() :
        base("EmptyControl", 768)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddTopBorder();
		// Children are appended in the order info, combination, elements. That order is the
		// vertical order on screen.
		AddChild(InfoBlock = new JewelryCombinationInfoBlock(), -1);
        AddChild(CombinationBlock = IoCSetup.Resolve<JewelryCombinationBlock>(),-1);
        AddChild(ElementsBlock = IoCSetup.Resolve<JewelryElementsBlock>(), -1);
        // Each handler attached here has a matching detach in Clean. The craft manager
        // subscription is global, so it keeps this control reachable until Clean runs.
        ElementsBlock.OnJewelClickEvent += ElementsBlockOnOnJewelClickEvent;
		CombinationBlock.ReadyToCompineEvent += ReadyToCompineEvent;
		CombinationBlock.NotEnoughtJewelsEvent += NotEnoughtJewelsEvent;
		CombinationBlock.MaxJewelClassEvent += MaxJewelClassEvent;
		CombinationBlock.BuildingLevelErrorEvent += BuildingLevelErrorEvent;
		CombinationBlock.ResultEvent += JewelResultEvent;
        CoreBase.Game.CraftManager.JewelCraftChanged += CraftManagerOnJewelCraftChanged;
	
        // The starting progress state comes from the queue, not from an event. ProgressStarted may
        // have no handlers yet, but IsProgressActive still records the state.
        if(CoreBase.Game.User.JewelCraftQueue.Count > 0)
        {           
            StartProgress();            
        }

		InfoBlock.SetState(JewelryCombinationInfoBlock.InfoState.CombineInfoBlock);
    }

	/// <summary>
	/// Empty hook that runs before the blocks are added, so a subclass can insert a top spacer.
	/// </summary>
	protected virtual void AddTopBorder()
	{
    }

    /// <summary>
    /// Public entry point with the same effect as a click in the elements block: it updates the
    /// combination inputs, then the highlight.
    /// </summary>
    public void SelectJewel(int type, MaterialClassType classtype, int count)
    {
        CombinationBlock.UpdateJewels(type, classtype, count);        
        ElementsBlock.HighlightChosenJewel(type, classtype);
    }

    /// <summary>
    /// The null checks let Clean run even if CreateControls never did. Handlers are detached before
    /// base.Clean tears the children down.
    /// </summary>
    public override void Clean()
    {
        if (ElementsBlock != null)
        {
            ElementsBlock.OnJewelClickEvent -= ElementsBlockOnOnJewelClickEvent;
        }
        if (CombinationBlock != null)
        {
            CombinationBlock.ReadyToCompineEvent -= ReadyToCompineEvent;
			CombinationBlock.NotEnoughtJewelsEvent -= NotEnoughtJewelsEvent;
			CombinationBlock.MaxJewelClassEvent -= MaxJewelClassEvent;
			CombinationBlock.BuildingLevelErrorEvent -= BuildingLevelErrorEvent;
			CombinationBlock.ResultEvent -= JewelResultEvent;
        }
        CoreBase.Game.CraftManager.JewelCraftChanged -= CraftManagerOnJewelCraftChanged;

        base.Clean();
    }

    /// <summary>
    /// Only Add and Remove change the progress state. Other update types and the data string are
    /// ignored.
    /// </summary>
    void CraftManagerOnJewelCraftChanged(UpdateTypes type, string data)
    {
        switch (type)
        {
            case UpdateTypes.Add:
                StartProgress();
                break;
            case UpdateTypes.Remove:
                StopProgress();
                break;
        }
    }

    /// <summary>
    /// Runs on every visibility change. A reset happens only when the control becomes visible while
    /// the info block shows some state other than the combine info, such as a result or an error.
    /// It then returns that block to combine info and clears the combination values and the jewel
    /// selection.
    /// </summary>
    protected override void VisibleChanged()
    {
        base.VisibleChanged();
		if (Visible && CombinationBlock != null && InfoBlock != null && InfoBlock.CurrentState != JewelryCombinationInfoBlock.InfoState.CombineInfoBlock)
		{
			InfoBlock.SetState(JewelryCombinationInfoBlock.InfoState.CombineInfoBlock);
            CombinationBlock.ResetValues();
            ElementsBlock.ResetJewels();
        }
        
    }    
 
    private void ElementsBlockOnOnJewelClickEvent(int type, MaterialClassType classType, int count)
    {
        CombinationBlock.UpdateJewels(type, classType, count);    
        ElementsBlock.HighlightChosenJewel(type, classType);
    }

	/// <summary>
	/// The Result state receives the class under "result" and the jewel type under "type".
	/// </summary>
	private void JewelResultEvent(int type, MaterialClassType classType)
	{
		PanelData data = new PanelData();
		data.Set("result", classType);
        data.Set("type", type);

        InfoBlock.SetState(JewelryCombinationInfoBlock.InfoState.Result, data);
	}

	/// <summary>
	/// Only the class is passed to the LevelError state. The type argument is not forwarded.
	/// </summary>
	private void BuildingLevelErrorEvent(int type, MaterialClassType classType)
	{
		PanelData data = new PanelData();
		data.Set("classType", classType);
		InfoBlock.SetState(JewelryCombinationInfoBlock.InfoState.LevelError, data);
    }

	/// <summary>
	/// The error states set here and below carry no payload.
	/// </summary>
	private void MaxJewelClassEvent(int type, MaterialClassType classType)
	{
		InfoBlock.SetState(JewelryCombinationInfoBlock.InfoState.MaxJewelError);
	}

	private void NotEnoughtJewelsEvent(int type, MaterialClassType classType)
	{
		InfoBlock.SetState(JewelryCombinationInfoBlock.InfoState.NotEnoughtJewelError);
	}

	/// <summary>
	/// ReadyToCombineBlock reads these three keys to build its view, so the key names must stay in
	/// step with it.
	/// </summary>
	private void ReadyToCompineEvent(int type, MaterialClassType jewels, MaterialClassType result)
	{
		PanelData data = new PanelData();
		data.Set("type", type);
		data.Set("jewels", jewels);
		data.Set("result", result);
		InfoBlock.SetState(JewelryCombinationInfoBlock.InfoState.ReadyToCombine, data);
	}

	/// <summary>
	/// The null check skips the invoke when nothing is subscribed. Calling this twice raises
	/// ProgressStarted twice.
	/// </summary>
	private void StartProgress()
    {
        IsProgressActive = true;
        if (ProgressStarted!=null)
        {
            ProgressStarted.Invoke();
        }
    }

    private void StopProgress()
    {
        IsProgressActive = false;
        if (ProgressFinished != null)
        {
            ProgressFinished.Invoke();
        }
    }
}
