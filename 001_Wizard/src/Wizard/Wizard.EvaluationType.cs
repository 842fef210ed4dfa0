/*
 * Three evaluation kinds: FULL, SELF_TURN and SIMPLE, valued 0 to 2.
 */
namespace Wizard
{
	public enum EvaluationType
	{
		FULL,
		SELF_TURN,
		SIMPLE
	}
}
