/*
 * On Bind, looks up the delegate for Path in the context and keeps it; Unbind clears it.
 */
using System;

[System.Serializable]
public class NguiCommandBinding : NguiBinding
{
    protected Delegate _command;

    protected override void Unbind()
    {
        base.Unbind();
        _command = null;
    }

    protected override void Bind()
    {
        base.Bind();
        var tempContext = GetContext(Path);
        if (tempContext == null) {
            return;
        }


        _command = tempContext.FindCommand(Path, this);
    }

}
