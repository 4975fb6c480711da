using Data;
using UnityEngine;


/// <summary>
/// компонент, офвечающий на отображение в нотификации иконки и количества приза
/// </summary>
public class NotificationPresentItem : MonoBehaviour {
    public UILabel ValueLabel;

    public void SetValue(string value) {
        ValueLabel.text = value;
    }
}
