/*
 * Start returns early when the static _obj, shared by all instances, is set.
 */
using UnityEngine;

public class VideoHostingInitializer : MonoBehaviour
{
    static private GameObject _obj;

    void Start()
    {
        if(null != _obj)
        {
            return;
        }
    }
}
