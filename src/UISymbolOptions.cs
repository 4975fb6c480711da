/*
 * Bit flags for text symbol styles that can be combined with bitwise OR.
 */
using System;

[Flags]
public enum UISymbolOptions
{
    None        = 0,
    Underline   = 4,
    Strike      = 8,
    Monospaced  = 16,
    Sub         = 32,
    Sup         = 64,
    Bold        = 256,
    Italic      = 512
}
