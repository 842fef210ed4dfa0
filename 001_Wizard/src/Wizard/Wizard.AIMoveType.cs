/*
 * Four AI move kinds: play, attack, evolve and turn end.
 */
namespace Wizard
{
	internal enum AIMoveType
	{
		Play,
		Attack,
		Evolve,
		TurnEnd
	}
}
