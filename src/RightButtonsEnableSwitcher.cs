/*
 * Shows this object only while the panel manager reports the scene visible, checking again
 * whenever a panel opens or closes.
 */
using UnityEngine;

public class RightButtonsEnableSwitcher : MonoBehaviour
{
    void Start()
    {
        PanelManager.Instance.PanelOpened += this.Switch;
        PanelManager.Instance.PanelClosed += this.Switch;
    }

    void Switch(DynamicControl panel)
    {
        if (PanelManager.Instance.IsSceneVisible)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
