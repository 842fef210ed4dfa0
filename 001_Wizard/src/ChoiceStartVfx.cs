using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Empty MonoBehaviour; it holds no behaviour.
/// </summary>
public class ChoiceStartVfx : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
