// Stand-in for CriWare's CriWareInitializer: the component that starts the sound and movie library;
// here that starts the CriAtomServer component and nothing else.
using UnityEngine;

public class CriWareInitializer : MonoBehaviour
{
    void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        CriAtomServer.CreateInstance();
    }
}
