/*
 * Contract a game mode implements: chance, time mode, starting countdown.
 */
using App.Models;

namespace App.Controllers.Logic
{
	public interface GameModeCoordinator
	{
		bool AllowChance ();

		TimeMode.Type GetTimeMode ();

		float GetInitialCountdownTime ();
	}
}
