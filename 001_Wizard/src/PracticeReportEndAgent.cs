/*
 * A MonoBehaviour whose IsEnd flag turns true, one way, when Finished is called.
 */
using UnityEngine;

public class PracticeReportEndAgent : MonoBehaviour
{
    public bool IsEnd { get; private set; }
    public void Finished()
    {
        IsEnd = true;
    }
}
