/*
 * Component that removes itself from its GameObject as soon as it wakes.
 */
using UnityEngine;

public class PaymentHack : MonoBehaviour {
    void Awake() {
        Destroy(this);
    }
}
