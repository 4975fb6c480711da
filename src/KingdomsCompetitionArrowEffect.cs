using UnityEngine;

/// <summary>
/// The arrow of the kingdoms battle on the kingdoms map: it starts at the player's kingdom and points
/// at the enemy kingdom, stretched to their distance. SetArrow answers false when the two points
/// coincide (no arrow to draw).
/// </summary>
public class KingdomsCompetitionArrowEffect : MonoBehaviour
{
    /// <summary>The arrow's length in world units at scale 1.</summary>
    public float BaseLength = 1f;

    public bool SetArrow(Vector3 from, Vector3 to)
    {
        Vector3 direction = to - from;
        direction.z = 0f;
        float length = direction.magnitude;
        if (length < 1E-05f || BaseLength <= 0f)
            return false;

        transform.localPosition = new Vector3(from.x, from.y, transform.localPosition.z);
        transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        transform.localScale = new Vector3(length / BaseLength, 1f, 1f);
        return true;
    }
}
