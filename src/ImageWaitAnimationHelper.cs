/*
 * A wait spinner over a picture that is still loading: StartAnimation puts the spinner (the
 * WaitControl prefab) on the texture, moved by offset, and StopAnimation takes it away.
 */
using UnityEngine;

public static class ImageWaitAnimationHelper
{
    private const string SpinnerPath = DynamicControl.ControlsPath + "Common/WaitControl";

    public class AnimationData
    {
        public UITexture Texture;
        public GameObject Spinner;
    }

    public static AnimationData StartAnimation(UITexture texture, Vector2 offset)
    {
        if (!texture)
            return null;
        var prefab = Resources.Load<GameObject>(SpinnerPath);
        var spinner = prefab ? (GameObject)Object.Instantiate(prefab) : new GameObject("WaitControl");
        spinner.transform.parent = texture.transform;
        spinner.transform.localPosition = new Vector3(offset.x, offset.y, 0f);
        spinner.transform.localScale = Vector3.one;
        return new AnimationData { Texture = texture, Spinner = spinner };
    }

    public static void StopAnimation(AnimationData data)
    {
        if (data == null || !data.Spinner)
            return;
        Object.Destroy(data.Spinner);
        data.Spinner = null;
    }
}
