using UnityEngine;

/// <summary>
/// Add this camera script to have it resize its camera to always match the needed size.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Orthographic Camera")]
[ExecuteInEditMode]
public class UIOrthoCamera : MonoBehaviour
{
	Camera mCam;
	Transform mTrans;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		mTrans = transform;
		mCam.orthographic = true;
	}

	void Update ()
	{
		float bottom = mCam.rect.yMin * Screen.height;
		float top = mCam.rect.yMax * Screen.height;

		float result = (top - bottom) * 0.5f * mTrans.lossyScale.y;
		if (!Mathf.Approximately(mCam.orthographicSize, result))
		{
			mCam.orthographicSize = result;
		}
	}
}
