/*
 * Empty fixed-size control that only takes up the given width and height in a layout and needs no
 * data binding.
 */
using UnityEngine;

public class SpacingControl : FixedSizeDynamicContent
{
    public SpacingControl( int width = 0, int height = 0 ) : this( new Point( width, height ) ) { }

    protected SpacingControl( Point size ) : base( "EmptyControl", size ) { RequireContextBinding = false; }
}
