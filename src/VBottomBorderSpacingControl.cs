using UnityEngine;

public class VBottomBorderSpacingControl : VBorderSpacingControl
{
    public VBottomBorderSpacingControl(int height = 12) : base(height) { }
}
