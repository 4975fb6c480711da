using UnityEngine;

/// <summary>One ground or decor tile of a kingdom map block: its renderer takes the tile's atlas material
/// and its transform the tile's scale.</summary>
public class KingdomTile : MonoBehaviour
{
    public Renderer TileRenderer;

    public void SetMaterial(Material material)
    {
        if (TileRenderer == null)
            TileRenderer = GetComponent<Renderer>();
        if (TileRenderer != null)
            TileRenderer.sharedMaterial = material;
    }

    public void SetScale(Vector2 scale)
    {
        transform.localScale = new Vector3(scale.x, scale.y, transform.localScale.z);
    }
}
