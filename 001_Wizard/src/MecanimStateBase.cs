using UnityEngine;

/// <summary>
/// One screen of a MecanimSceneBase; its Animator, if any, plays the screen's opening.
/// </summary>
public class MecanimStateBase : MonoBehaviour
{
}
