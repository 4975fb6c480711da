/*
 * Draws geometry that other code builds: callers fill the public Geometry buffer, and OnFill
 * appends its vertices, UVs and colors to the widget's draw lists, using a shader that is looked
 * up once and cached.
 */
using UnityEngine;

public class UILabelBaseInputHelper : UIWidget
{
	private Shader mShader;
	private Texture mTexture;

	public UIGeometry Geometry = new UIGeometry();

	public override Texture mainTexture
	{
		get
		{
			return mTexture;
		}
		set
		{
			if (mTexture == value)
				return;
			mTexture = value;
			MarkAsChanged();
		}
	}

	public override Shader shader
	{
		get
		{
			if (mShader == null)
				mShader = Shader.Find("Unlit/Transparent Colored");
			return mShader;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Disabling drops the stored geometry, so it must be refilled before it is drawn again.
		Geometry.Clear();
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (Geometry.verts.size == 0)
			return;
		verts.AddRange(Geometry.verts);
		uvs.AddRange(Geometry.uvs);
		cols.AddRange(Geometry.cols);
	}
}
