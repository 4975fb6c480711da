/*
 * Draws a straight arrow between two local points and scrolls its texture along it to suggest
 * motion. Init rotates this object toward the end point, places it at the start, and stretches the
 * child Arrow to the full length. The renderer's material is copied once, then recoloured and
 * retiled on every Init. Update scrolls that copy each frame, and OnDestroy releases it.
 */
using UnityEngine;

public class ArrowHelper5 : MonoBehaviour
{
    public Transform Arrow;
    public MeshRenderer ArrowRenderer;

    public float Size = 0.01f;

    public float Speed = 0.1f;

    private Material material;

    public void Init(Vector3 startPosition, Vector3 endPosition, Color currentColor)
    {
        Vector3 downAxis = startPosition - endPosition;

        // Vector3.Angle is unsigned (0–180), so the sign comes from the x component. For example,
        // downAxis (1,0) gives +90 and downAxis (-1,0) gives -90.
        float angle = -Vector3.Angle(Vector3.down, downAxis);
        if (downAxis.x > 0)
        {
            angle = -angle;
        }

        transform.localEulerAngles = new Vector3(0, 0, angle);
        transform.localPosition = startPosition;

        float size = (startPosition - endPosition).magnitude;

        // The child is offset by half its length so that, once scaled, it spans from this object's
        // origin to the far end.
        Arrow.localPosition = new Vector3(0, size / 2, 0);
        Arrow.localScale = new Vector3(Size, size, 1);
        Arrow.localRotation = Quaternion.Euler(0, 0, 180);

        // Reading .material makes a per-renderer copy, so it is cached and reused on later Init
        // calls instead of copying again each time.
        if (material == null)
        {
            material = ArrowRenderer.material;
        }
        material.color = currentColor;
        // The texture repeats once per Size of length. For example, a length of 2 with Size 0.01
        // tiles it 200 times.
        material.mainTextureScale = new Vector2(1, size / Size);
    }

    void Update()
    {
        var offset = material.mainTextureOffset;
        offset.y += Speed * Time.deltaTime;
        // Wrapping keeps the offset in [0,1) for positive Speed, so it does not grow without
        // bound.
        offset.y %= 1;

        material.mainTextureOffset = offset;
    }

    void OnDestroy()
    {
        if (material != null)
        {
            Destroy(material);
        }
    }
}
