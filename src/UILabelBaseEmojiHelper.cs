/*
 * Widget that draws prebuilt emoji geometry with the emoji set's material. It has no material when
 * no set is assigned.
 */
using UnityEngine;

public class UILabelBaseEmojiHelper : UIWidget
{
    public EmojiConfig EmojiSet;
    public UIGeometry Geometry = new UIGeometry ();
    public override Material material 
    {
        get
        {
            return EmojiSet!=null?EmojiSet.material:null;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Geometry.Clear();
    }

    /// <summary>
    /// Copies the stored geometry unchanged. Empty geometry adds nothing, and disabling the widget
    /// clears it.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        if (Geometry.verts.size == 0) return;
        verts.AddRange(Geometry.verts);
        uvs.AddRange(Geometry.uvs);
        cols.AddRange(Geometry.cols);
    }
}
