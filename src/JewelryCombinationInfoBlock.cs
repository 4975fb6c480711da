/*
 * Hosts one state panel at a time in the combination info area. SetState records the requested
 * state, cleans and drops any previous panel, builds the panel for the new state and attaches it
 * as a child. Some panels are built through IoC resolution and some directly. The optional
 * PanelData goes only to the level-error, ready-to-combine and result panels.
 */
using EZData;

public class JewelryCombinationInfoBlock : DynamicControl
{
    public enum InfoState
    {
        LevelError,
        MaxJewelError,
        NotEnoughtJewelError,
        ReadyToCombine,
        CombineInfoBlock,
        Result
    }

    /// <summary>
    /// The panel currently attached for CurrentState, or null before the first SetState call.
    /// </summary>
    private DynamicControl _currentStateContent;

    public InfoState CurrentState;

    public JewelryCombinationInfoBlock() : base("BuildingsPanel/Jewelry/Combination/InfoControl/CombinationInfoControl") { }
    
    public void SetState(InfoState state, PanelData data = null)
    {
        CurrentState = state;

        // The old panel is cleaned and this control updated before the new one is built, so at
        // most one state panel is attached at a time.
        if(_currentStateContent != null)
        {
            _currentStateContent.Clean();
            _currentStateContent = null;
            Update();
        }

        switch (state)
        {
            case InfoState.CombineInfoBlock:
                _currentStateContent = new CombineInfoBlock();
                break;
            case InfoState.LevelError:
                _currentStateContent = IoCSetup.Resolve<LevelErrorBlock>(data);
                break;
            case InfoState.MaxJewelError:
                _currentStateContent = IoCSetup.Resolve<MaxJewelClassErrorBlock>();
                break;
            case InfoState.NotEnoughtJewelError:
                _currentStateContent = new NotEnoughtJewelsErrorBlock();
                break;
            case InfoState.ReadyToCombine:
                _currentStateContent = new ReadyToCombineBlock(data);
                break;
            case InfoState.Result:
                _currentStateContent = new CombineResultBlock(data);
                break;
            // For an unlisted state, the old panel has already been removed. The area stays empty
            // while CurrentState still holds the new value.
            default:
                return;
        }
        
        AddChild(_currentStateContent);
    }
}
