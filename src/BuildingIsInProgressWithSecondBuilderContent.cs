/*
 * Lays out, top to bottom, a description, one or two running-job blocks, a spacer and a close
 * button for the current city. CreateControls builds the fixed top part, runs UpdatePanel and
 * subscribes to boost changes, so UpdatePanel reruns on each change until Clean unsubscribes.
 * UpdatePanel counts both queues. Exactly one job shows a single block with the or-text and the
 * hire-second-builder offer, unless an instant_construct boost exists; two or more jobs show two
 * blocks. No jobs, or that boost with one job, closes the panel three frames later. Blocks are
 * created once and reused, and the ones a layout does not need are cleaned and dropped.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class BuildingIsInProgressWithSecondBuilderContent : DynamicControl
{
	public BuildingIsInProgressWithSecondBuilderContent() : base(null)
	{
	}
    
    /// <summary>
    /// Layout hooks: this class adds a 6-unit top spacer and leaves the description spacing and
    /// bottom border empty, which overrides can fill.
    /// </summary>
    protected virtual void AddTopBorder()
    {
        AddChild(new VBorderSpacingControl(6), -1);
    }
    
    protected virtual void AddDescriptionSpacing()
    {
    }
    
    protected virtual void AddBottomBorder()
    {
    }

    /// <summary>
    /// Child controls kept across UpdatePanel calls, so each is created once and re-added rather
    /// than rebuilt.
    /// </summary>
    private BuildingInProcessBlock _firstBlock;
    private BuildingInProcessBlock _secondBlock;
    private HireSecondBuilderBlock _hireSecondBuilderBlock;
    private BuildingInProgressOrBlock _orBlock;
    private BuildingInProgressCloseButton _closeButton;
    private VBorderSpacingControl _spacing;
    private VBorderSpacingControl _twoBlocksSpacing;

    protected override void CreateControls()
    {
        base.CreateControls();
        _layoutType = LayoutType.Vertical;
        // The hooks run as top border, description, then description spacing, which matches their
        // order in the vertical layout, before UpdatePanel appends the job blocks.
        AddTopBorder();
        this.AddChild<BuildingInProgressDescription>();
        AddDescriptionSpacing();
        UpdatePanel();
        // The handler must be removed in Clean; otherwise the user manager keeps calling
        // UpdatePanel on this control.
        CoreBase.Game.UserManager.BoostChanged += UserManagerOnBoostChanged;
    }

    private void UserManagerOnBoostChanged(UpdateTypes type, List<BoostType> data)
    {
        UpdatePanel();
        Update();
    }

    public override void Clean()
    {
        CoreBase.Game.UserManager.BoostChanged -= UserManagerOnBoostChanged;
        base.Clean();
    }

    private void PanelClosedHandler(DynamicControl v)
    {
        UpdatePanel();
    }

    private void UpdatePanel()
    {
        var currentCity = CoreBase.Game.User.CurrentCity;
        if (currentCity.BuildingsQueue.Count == 0 && currentCity.DestroyQueue.Count == 0)
        {
            // With both queues empty, the panel closes after 3 frames, while the rest of this call
            // still re-adds the spacer and the close button.
            Helper.WaitFrame(3, () => { PanelManager.Back(); }, null);
        }
        
        // True for exactly one job in total, that is counts of (1, 0) or (0, 1); && binds tighter
        // than ||, so each pair is checked as a whole.
        if (currentCity.BuildingsQueue.Count == 1 && currentCity.DestroyQueue.Count == 0 
            || currentCity.BuildingsQueue.Count == 0 && currentCity.DestroyQueue.Count == 1)
        {
            BoostData boostData;
            
            // An existing instant_construct boost closes the panel instead of showing the single
            // job.
            if (!CoreBase.Game.User.Boosts.TryGetValue(BoostType.instant_construct, out boostData))
            {
                // Each loop takes at most one entry, and only one queue is non-empty here, so
                // exactly one block is shown.
                foreach (var queue in currentCity.BuildingsQueue)
                {
                    showOneInfoBlock(queue.Value);
                    break;
                }
                
                foreach (var destroy in currentCity.DestroyQueue)
                {
                    showOneInfoBlock(destroy.Value);
                    break;
                }
            }
          else
            {
                Helper.WaitFrame(3, () => { PanelManager.Back(); }, null);
            }
        }
        else if (currentCity.BuildingsQueue.Count > 1)
        {
            // Two or more construction jobs: only the first two enumerated are shown, whatever the
            // destroy queue holds.
            List<BuildingData> queueList = new List<BuildingData>();
            
            foreach (var queue in currentCity.BuildingsQueue)
            {
                queueList.Add(queue.Value);
            }
            
            showTwoInfoBlocks(queueList[0], queueList[1]);
        }
        else if (currentCity.BuildingsQueue.Count == 1 && currentCity.DestroyQueue.Count == 1)
        {
            // One job of each kind: the construction job goes first and the removal second.
            List<BuildingData> queueList = new List<BuildingData>();
            
            foreach (var queue in currentCity.BuildingsQueue)
            {
                queueList.Add(queue.Value);
            }
            
            foreach (var queue in currentCity.DestroyQueue)
            {
                queueList.Add(queue.Value);
            }
            
            showTwoInfoBlocks(queueList[0], queueList[1]);
        }
        else if (currentCity.DestroyQueue.Count > 1)
        {
            // Reached with at most one construction job; for example, counts of (1, 2) show the
            // first two removals and not the construction job.
            List<BuildingData> destroyList = new List<BuildingData>();
            
            foreach (var queue in currentCity.DestroyQueue)
            {
                destroyList.Add(queue.Value);
            }
            
            showTwoInfoBlocks(destroyList[0], destroyList[1]);
        }
        
        // The spacer and close button are created once and appended on every call, after whichever
        // blocks were added.
        if (_closeButton == null)
        {
            _closeButton = new BuildingInProgressCloseButton();
        }
        
        if (_spacing == null)
        {
            _spacing = new VBorderSpacingControl(16);
        }
        
        AddChild(_spacing, -1);
        AddChild(_closeButton, -1);
        AddBottomBorder();
    }
    
    /// <summary>
    /// Single-job layout: reuses or creates the first block, drops the second, and appends the
    /// or-text and hire block.
    /// </summary>
    private void showOneInfoBlock(BuildingData data)
    {
        if (_firstBlock == null)
        {
            _firstBlock = new BuildingInProcessBlock(data);
        }
        else
        {
            // UpdateData swaps the data but keeps the title and job kind the block was built with.
            _firstBlock.UpdateData(data);
        }
                
        AddChild(_firstBlock, -1);
        
        if (_secondBlock != null)
        {
            // Cleaned and nulled, so a later two-job layout creates a fresh second block.
            _secondBlock.Clean();
            _secondBlock = null;
        }
        
        if (_orBlock == null)
        {
            _orBlock = new BuildingInProgressOrBlock();
        }
        
        AddChild(_orBlock, -1);
        
        if (_hireSecondBuilderBlock == null)
        {
            _hireSecondBuilderBlock = new HireSecondBuilderBlock(); 
        }
        
        AddChild(_hireSecondBuilderBlock, -1);
    }
    
    /// <summary>
    /// Two-job layout: the hire offer and or-text are cleaned and nulled, and the two blocks are
    /// added with a 16-unit spacer between them.
    /// </summary>
    private void showTwoInfoBlocks(BuildingData data, BuildingData secondData)
    {
        if (_firstBlock == null)
        {
            _firstBlock = new BuildingInProcessBlock(data);
        }
        else
        {
            _firstBlock.UpdateData(data);
        }
        
        if (_secondBlock == null)
        {
            _secondBlock = new BuildingInProcessBlock(secondData);
        }
        else
        {
            _secondBlock.UpdateData(secondData);
        }
        
        if (_hireSecondBuilderBlock != null)
        {
            _hireSecondBuilderBlock.Clean();
            _hireSecondBuilderBlock = null;
        }
        
        if (_orBlock != null)
        {
            _orBlock.Clean();
            _orBlock = null;
        }
        
        AddChild(_firstBlock, -1);
        
        if (_twoBlocksSpacing == null)
        {
            _twoBlocksSpacing = new VBorderSpacingControl(16);
        }
        
        AddChild(_twoBlocksSpacing, -1);
        AddChild(_secondBlock, -1);
    }
}
