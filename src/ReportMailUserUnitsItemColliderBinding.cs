/*
 * Mirrors a bound boolean onto the enabled state of the BoxCollider on the same GameObject,
 * switching whether it takes clicks.
 */
using UnityEngine;

[System.Serializable]
public class ReportMailUserUnitsItemColliderBinding: NguiBooleanBinding
{	
    protected override void ApplyNewValue(bool newValue)
    {	      
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        // A GameObject without a BoxCollider ignores the value.
        if (collider == null)
            return;
        collider.enabled = newValue;
    }
}
