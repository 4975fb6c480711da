using UnityEngine;

[System.Serializable]
public class NotificationWidgetPositionBinding : NguiBooleanBinding {
    /// <summary>
    /// Apply new value to NGUI object
    /// </summary>
    protected override void ApplyNewValue(bool newValue) {
        //передвигаем новую панельку
        gameObject.transform.localPosition = new Vector3(0, newValue ? 270 : 100, 0);
    }
}
