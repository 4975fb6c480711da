/*
 * Gives the barrack-full dialog an Attention caption 570 units wide and adds the base's main
 * control directly after it, without extra spacing.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

namespace Veltelix
{
    public class BarrackFullDialog : global::BarrackFullDialog
    {
        public BarrackFullDialog() : base() { }

        protected override void AddCaption()
        {
            _caption = new DialogCaptionControl(Language.Message.Attention, "DialogCaption", 570);
            AddChild(_caption);
        }

        protected override void AddMainControl()
        {
            AddChild(_control);
        }
    }
}
