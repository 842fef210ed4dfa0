// Stand-in for NGUI's NGUITools: helpers to add children and components and to find objects.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// A copy of the prefab (or a new empty object when it is null) as a child of the parent, at
    /// the parent's origin with no rotation and a scale of one, on the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
        if (prefab != null) go.name = prefab.name;
        if (parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static GameObject AddChild(GameObject parent)
    {
        return AddChild(parent, null);
    }

    /// <summary>
    /// The component of type T on the object, added if it has none.
    /// </summary>
    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        return comp;
    }

    /// <summary>
    /// The nearest component of type T on the object or above it.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        return trans != null ? FindInParents<T>(trans.gameObject) : null;
    }

    /// <summary>
    /// Destroys every child of the transform.
    /// </summary>
    public static void DestroyChildren(this Transform t)
    {
        for (int i = t.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(t.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// The camera that draws the layer: the first enabled camera whose culling mask holds it.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        if (Camera.main != null && (Camera.main.cullingMask & mask) != 0) return Camera.main;
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam != null && cam.enabled && (cam.cullingMask & mask) != 0) return cam;
        }
        return null;
    }

    public static void SetActive(GameObject go, bool state)
    {
        SetActive(go, state, true);
    }

    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go != null && go.activeSelf != state) go.SetActive(state);
    }
}
