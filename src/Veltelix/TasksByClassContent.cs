/*
 * Sets task list spacing: nothing above the filled panel, and a 16-unit border spacer both in the
 * filled layout and when there are no tasks.
 */
using Braredex.Vikings.Server.API.Dictionary;

namespace Veltelix
{
    public class TasksByClassContent : global::TasksByClassContent
    {
        public TasksByClassContent(TaskClass taskClass) : base(taskClass)
        {
        }
        
        protected override void FillPanelTopSpacing()
        {
        }

        protected override void FillPanelSpacing()
        {
            AddChild(new VBorderSpacingControl(16));
        }

        protected override void EmptyTaskSpacing()
        {
            AddChild(new VBorderSpacingControl(16));
        }
    }
}
