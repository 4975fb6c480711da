/*
 * MonoBehaviour whose OpenBoostPanel forwards to PanelManager.OpenBoostPanel.
 */
using UnityEngine;

public class BoostPanelHelper : MonoBehaviour
{
    public void OpenBoostPanel()
    {
        PanelManager.OpenBoostPanel();
    }
}
