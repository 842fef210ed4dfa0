using UnityEngine;

/// <summary>
/// A scene made of screens (MecanimStateBase), one shown at a time. Changing the screen hides
/// the one shown and shows the next, whose Animator gets the "open" trigger unless the change is
/// immediate.
/// </summary>
public class MecanimSceneBase : MonoBehaviour
{
	private const string OPEN_TRIGGER = "open";

	private MecanimStateBase _currentState;

	/// <summary>
	/// The screen already shown is left as it is unless isForce.
	/// </summary>
	public void ChangeState(MecanimStateBase nextState, bool isImmediate, bool isForce)
	{
		if (nextState == null || (nextState == _currentState && !isForce))
		{
			return;
		}
		if (_currentState != null && _currentState != nextState)
		{
			_currentState.gameObject.SetActive(false);
		}
		_currentState = nextState;
		nextState.gameObject.SetActive(true);
		var animator = nextState.GetComponent<Animator>();
		if (animator != null && !isImmediate)
		{
			animator.SetTrigger(OPEN_TRIGGER);
		}
	}
}
