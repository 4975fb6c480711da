/*
 * A task message block that passes all its arguments to the base unchanged and, in FillInfo,
 * titles its info block with a localized item name.
 */
using Braredex.Vikings.Server.API.Dictionary;

namespace Veltelix
{
    public class TaskMessageBlock : global::TaskMessageBlock
    {
        public TaskMessageBlock(TaskClass taskClass, string text, string prefabName, bool simple, string buttonText, bool isVip = false)
            : base(taskClass, text, prefabName, simple, buttonText, isVip)
        {
        }

        protected override void FillInfo()
        {
            // The title is looked up in Language.Items.Name by the dictionary item's id.
            InfoBlockTitle = Language.Items.Name[_dictionaryItem.Id];
        }
    }
}
