/*
 * An empty OnGUI handler; this component draws nothing and keeps no state.
 */
using UnityEngine;
using Wizard;

public class NicoNicoOnGUI : MonoBehaviour
{
    void OnGUI()
    {
    }
}
