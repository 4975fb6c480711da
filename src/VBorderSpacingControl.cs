/*
 * Zero-width vertical spacer, 11 units tall unless given another height.
 */
using UnityEngine;

public class VBorderSpacingControl : SpacingControl
{
    public VBorderSpacingControl( int height = 11 ) : base( 0, height ) { }
}
