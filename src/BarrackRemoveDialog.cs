/*
 * Shaded dialog shell that adds no controls of its own.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class BarrackRemoveDialog : DynamicDialog
{
    public BarrackRemoveDialog() :
        base("EmptyDialogWithShading")
    {
    }
}
