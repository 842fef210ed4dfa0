/*
 * Remembers the transform's local scale the first time ScaleDefault is read, so later reads return
 * that first value even after the scale changes.
 */
using UnityEngine;

public class LabelScaleCache : MonoBehaviour
{
    private bool _isScaleCached;
    private Vector3 _scaleDefault = Vector3.one;

    public Vector3 ScaleDefault
    {
        get
        {
            CacheDefaultScaleIfNeeded();

            return _scaleDefault;
        }
    }

    private void CacheDefaultScaleIfNeeded()
    {
        if (_isScaleCached) return;

        _scaleDefault = transform.localScale;
        _isScaleCached = true;
    }
}
