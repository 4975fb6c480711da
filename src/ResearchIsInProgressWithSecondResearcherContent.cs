/*
 * Vertical content built from the user's research queue: a description, then either one research
 * block with an "or" block and a hire block, or two research blocks separated by spacing, and
 * finally spacing and a close button. UpdatePanel chooses the layout from the queue count. It
 * reuses child controls across calls and cleans those the current layout drops. It runs again when
 * the free research accelerate boost changes. It goes back a few frames later when the queue is
 * empty, or when a single research is running and that boost exists. CreateControls subscribes to
 * BoostChanged, and Clean removes that subscription.
 */
using Data;
using System.Collections.Generic;
using Assets.Scripts.NGUIScripts;
using UnityEngine;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

public class ResearchIsInProgressWithSecondResearcherContent : DynamicControl
{
    private ResearchInProcessBlock _firstBlock;
    private ResearchInProcessBlock _secondBlock;
    private HireSecondResearcherBlock _hireSecondResearcherBlock;
    private ResearchInProgressOrBlock _orBlock;
    private ResearchInProgressCloseButton _closeButton;

    private VBorderSpacingControl _spacing;
    private VBorderSpacingControl _twoBlocksSpacing;

    /// <summary>
    /// Passes null as the layout name, unlike the other controls shown here.
    /// </summary>
    public ResearchIsInProgressWithSecondResearcherContent()
        : base(null)
    {
    }
    /// <summary>
    /// These three empty hooks let subclasses insert borders or spacing at fixed points in the
    /// vertical order.
    /// </summary>
    protected virtual void AddTopBorder() {}
    protected virtual void AddDescriptionSpacing() {}
    protected virtual void AddBottomBorder() {}

    protected override void CreateControls()
    {
        base.CreateControls();
        // Set after base.CreateControls and before any child is added.
        _layoutType = LayoutType.Vertical;

        AddTopBorder();

        AddChild<ResearchInProgressDesription>();

        AddDescriptionSpacing();

        UpdatePanel();

        CoreBase.Game.UserManager.BoostChanged += UserManagerOnBoostChanged;
    }

    /// <summary>
    /// Only a FreeResearchAccelerate entry triggers a rebuild, and the early return keeps a batch
    /// with several entries to a single rebuild.
    /// </summary>
    private void UserManagerOnBoostChanged(UpdateTypes type, List<BoostType> data)
    {
        foreach (BoostType boostType in data)
        {
            if (boostType == BoostType.FreeResearchAccelerate)
            {
                UpdatePanel();
                Update();
                return;
            }
        }
    }

    public override void Clean()
    {
        CoreBase.Game.UserManager.BoostChanged -= UserManagerOnBoostChanged;
        base.Clean();
    }

    private void UpdatePanel()
    {
        // An empty queue with the dialog open goes back three frames later. Execution continues,
        // so spacing and the close button are still added meanwhile.
        if (CoreBase.Game.User.ResearchQueue.Count == 0 && PanelManager.Instance.GetPanel<ResearchIsInProcessDialog>() != null)
        {
            Helper.WaitFrame(3,()=> PanelManager.Back());
        }
        
        if (CoreBase.Game.User.ResearchQueue.Count == 1)
        {
            BoostData boostData;

            // A missing boost gives the one-research layout. If the boost exists, the panel goes
            // back three frames later, and the return skips the spacing and close button.
            if (!CoreBase.Game.User.Boosts.TryGetValue(BoostType.FreeResearchAccelerate, out boostData))
            {
                // The loop only takes the first entry and stops.
                foreach (KeyValuePair<string, ResearchData> pair in CoreBase.Game.User.ResearchQueue)
                {
                    showOneInfoBlock(pair.Value);
                    break;
                }
            }
            else
            {
                Helper.WaitFrame(3, () => PanelManager.Back());
                return;
            }
        }
        else if (CoreBase.Game.User.ResearchQueue.Count > 1)
        {
            // Values are copied into a list so they can be indexed. The first two in enumeration
            // order are shown, so with three queued researches the third gets no block.
            List<ResearchData> researchQueue = new List<ResearchData>();
            
            foreach (var researchQueueItem in CoreBase.Game.User.ResearchQueue)
            {
                researchQueue.Add(researchQueueItem.Value);
            }
            
            showTwoInfoBlocks(researchQueue[0], researchQueue[1]);
        }

        // Created once and added again on each UpdatePanel call.
        if (_closeButton == null)
        {
            _closeButton = new ResearchInProgressCloseButton();
        }

        if (_spacing == null)
        {
            _spacing = new VBorderSpacingControl(16);
        }

        AddChild(_spacing);
        AddChild(_closeButton);

        AddBottomBorder();
    }

    private void showOneInfoBlock(ResearchData data)
    {
        if (_firstBlock == null)
        {
            _firstBlock = new ResearchInProcessBlock(data);
        }
        else
        {
            _firstBlock.UpdateData(data);
        }

        AddChild(_firstBlock);

        // When the queue drops to one, any second block left from a two-research layout is cleaned
        // and cleared.
        if (_secondBlock != null)
        {
            _secondBlock.Clean();
            _secondBlock = null;
        }

        if (_orBlock == null)
        {
            _orBlock = new ResearchInProgressOrBlock();
        }

        AddChild(_orBlock);

        if (_hireSecondResearcherBlock == null)
        {
            _hireSecondResearcherBlock = new HireSecondResearcherBlock();
        }

        AddChild(_hireSecondResearcherBlock);
    }

    private void showTwoInfoBlocks(ResearchData data, ResearchData secondData)
    {
        if (_firstBlock == null)
        {
            _firstBlock = new ResearchInProcessBlock(data);
        }
        else
        {
            _firstBlock.UpdateData(data);
        }

        if (_secondBlock == null)
        {
            _secondBlock = new ResearchInProcessBlock(secondData);
        }
        else
        {
            _secondBlock.UpdateData(secondData);
        }

        // The hire block belongs only to the one-research layout, so it is cleaned when two
        // researches run.
        if (_hireSecondResearcherBlock != null)
        {
            _hireSecondResearcherBlock.Clean();
            _hireSecondResearcherBlock = null;
        }

        AddChild(_firstBlock);

        if (_twoBlocksSpacing == null)
        {
            _twoBlocksSpacing = new VBorderSpacingControl(16);
        }

        AddChild(_twoBlocksSpacing);
        AddChild(_secondBlock);
    }
}
