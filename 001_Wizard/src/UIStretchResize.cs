/*
 * Once a UIStretch with a camera exists, scales its relativeSize by the camera's orthographic
 * size, enables it, then disables itself so this happens once.
 */
using UnityEngine;

public class UIStretchResize : MonoBehaviour {
    private void Update()
    {
        UIStretch uiStretch = GetComponent<UIStretch>();
        if(uiStretch && uiStretch.uiCamera)
        {
            uiStretch.relativeSize = uiStretch.relativeSize * uiStretch.uiCamera.orthographicSize;
            uiStretch.enabled = true;
            enabled = false;
        }
    }
}
