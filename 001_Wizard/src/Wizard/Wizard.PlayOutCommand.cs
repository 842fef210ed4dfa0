/*
 * Four play-out commands: attack, evolve, play and turn end.
 */
namespace Wizard
{
	public enum PlayOutCommand
	{
		ATTACK,
		EVOLVE,
		PLAY,
		TURNEND
	}
}
