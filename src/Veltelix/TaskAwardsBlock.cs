using System.Collections.Generic;
using Data;

namespace Veltelix
{
    /// <summary>
    /// A task's rewards under its row: each present the base lists, drawn as a TaskAwardBonusBlock.
    /// </summary>
    public class TaskAwardsBlock : global::TaskAwardsBlock
    {
        public TaskAwardsBlock(string taskId, List<PresentData> presents) : base(taskId, presents)
        {
        }

        protected override void AddAwardBonusBlock(PresentData data)
        {
            AddChild(new TaskAwardBonusBlock(data));
        }
    }
}
