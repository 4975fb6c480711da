/*
 * Event arguments that carry one error message, readable from outside and settable only here.
 */
using System;

public class HSErrorEventArgs : EventArgs
{
    public HSErrorEventArgs(string msg)
    {
        this.Message = msg;
    }
    public string Message { get; private set; }
}
