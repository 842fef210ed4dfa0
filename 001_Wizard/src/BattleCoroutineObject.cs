/*
 * Empty MonoBehaviour that BattleCoroutine attaches to a fallback host object for running
 * coroutines.
 */
using UnityEngine;

public class BattleCoroutineObject : MonoBehaviour {

}
