/*
 * Awake deactivates the object tagged GuiHelpCamera if one is found. Start, when no object tagged
 * Core is found, waits one frame and then begins additively loading the Main scene.
 */
using System.Collections;

using UnityEngine;

public class CoreLoader : MonoBehaviour
{
    private void Awake()
    {
        var cameraGui = GameObject.FindGameObjectWithTag("GuiHelpCamera");
        if (cameraGui)
        {
            cameraGui.SetActive(false);
        }
    }

    private void Start()
    {
        var core = GameObject.FindGameObjectWithTag("Core");
        if (core) return;

        StartCoroutine(LoadCoreScene());
    }

    private IEnumerator LoadCoreScene()
    {
        yield return null;

        Application.LoadLevelAdditiveAsync("Main");
    }
}
