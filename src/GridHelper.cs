/*
 * Fades a grid renderer's material in and out through its "_Alpha" float. The renderer is enabled
 * before a fade-in and disabled when a fade-out ends. Show and Hide each stop any running fade
 * first, so only one coroutine drives the alpha at a time. Enabling or disabling the component
 * snaps the grid hidden.
 */
using UnityEngine;
using System.Collections;

public class GridHelper : MonoBehaviour 
{
	public Renderer Target;
	private Material mat;
	private int alphaId;

	void Awake()
	{
		mat = Target.material;
        mat.renderQueue = 1200;
  		alphaId = Shader.PropertyToID("_Alpha");
		mat.SetFloat(alphaId, 0);
	}

    void OnEnable()
    {
        Hide(true);
    }

	private float switchTime = 0.3f;

	private Coroutine currentCoroutine;

	public void Show()
	{
		if(currentCoroutine != null) StopCoroutine(currentCoroutine);
		Target.enabled = true;
		currentCoroutine = StartCoroutine(ShowCoroutine());
	}

    void OnDisable()
    {
        Hide(true);
    }

	public void Hide(bool force = false)
	{
		if(currentCoroutine != null) StopCoroutine(currentCoroutine);
		if(force)
		{
			mat.SetFloat(alphaId, 0);
			currentCoroutine = null;
			Target.enabled = false;
			return;
		}
		currentCoroutine = StartCoroutine(HideCoroutine());
	}

	private IEnumerator ShowCoroutine()
	{
		yield return null;
		float currentAlpha = mat.GetFloat(alphaId);
		while(currentAlpha < 1)
		{
			// The fade resumes from the current alpha at 1/switchTime per second, so a full fade
			// from 0 takes 0.3 s.
			currentAlpha += Time.deltaTime / switchTime;
			mat.SetFloat(alphaId, currentAlpha);
			yield return null;
		}
		mat.SetFloat(alphaId, 1);
	}


	private IEnumerator HideCoroutine()
	{
		yield return null;
		float currentAlpha = mat.GetFloat(alphaId);
		while(currentAlpha > 0)
		{
			currentAlpha -= Time.deltaTime / switchTime;
			mat.SetFloat(alphaId, currentAlpha);
			yield return null;
		}
		mat.SetFloat(alphaId, 0);
		Target.enabled = false;
	}
}
