/*
 * Spins the object at a constant rate around a base rotation and pulses its scale between MaxScale
 * and MinScale on a cosine curve. OnEnable resets both cycles, and Update advances them by frame
 * time.
 */
using UnityEngine;

public class RotatorScalerAnimation : MonoBehaviour
{
    public Vector3 DefaultRotation = Vector3.zero;
    public Vector3 RotationSpeed = Vector3.zero;

    public float ScalePeriod;
    public float MaxScale;
    public float MinScale;

    private float _scaleTime;
    private float _scaleDelta;
    private float _defscale;

    private Vector3 _currentRotation = Vector3.zero;

    void OnEnable()
    {
        // _scaleDelta is the half range and _defscale the midpoint. For example, Min 0.8 and Max
        // 1.2 give a delta of 0.2 and a midpoint of 1.0.
        _scaleDelta = (MaxScale - MinScale) * 0.5f;
        _defscale = MinScale + _scaleDelta;
        _scaleTime = 0f;
        _currentRotation = Vector3.zero;
        // This matches the curve at time 0, where the cosine is 1, so the first frame does not
        // jump.
        transform.localScale = Vector3.one * MaxScale;
        transform.localRotation = Quaternion.Euler(DefaultRotation);
    }

    void Update()
    {
        _currentRotation += RotationSpeed * Time.deltaTime;
        // Each axis is wrapped by one 360° step per frame, which keeps it near [-180,180] as long
        // as a frame adds less than 360°.
        if (_currentRotation.x > 180f)
        {
            _currentRotation.x -= 360f;
        }
        else if (_currentRotation.x < -180f)
        {
            _currentRotation.x += 360f;
        }

        if (_currentRotation.y > 180f)
        {
            _currentRotation.y -= 360f;
        }
        else if (_currentRotation.y < -180f)
        {
            _currentRotation.y += 360f;
        }

        if (_currentRotation.z > 180f)
        {
            _currentRotation.z -= 360f;
        }
        else if (_currentRotation.z < -180f)
        {
            _currentRotation.z += 360f;
        }

        _scaleTime += Time.deltaTime;
        // ScalePeriod must be positive, because the time is wrapped by it and then divided by it.
        if (_scaleTime > ScalePeriod)
        {
            _scaleTime -= ScalePeriod;
        }

        transform.localRotation = Quaternion.Euler(_currentRotation + DefaultRotation);
        // The scale is MaxScale at the start of each period and MinScale at its middle. With the
        // example values, a quarter period gives 1.0.
        transform.localScale = Vector3.one * (_defscale + Mathf.Cos(2 * Mathf.PI * (_scaleTime / ScalePeriod)) * _scaleDelta);
    }
}
