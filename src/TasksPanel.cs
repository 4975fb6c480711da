/// <summary>
/// Captioned panel that hosts a TasksContent child and sets DontCleanPanel.
/// </summary>
public class TasksPanel : CaptionPanel
{
    protected override void CreateControls()
    {
        base.CreateControls();

        DontCleanPanel = true;

        Caption = Language.Tasks_Dialog.Win_Name;

        AddChild(new TasksContent());
    }
}
