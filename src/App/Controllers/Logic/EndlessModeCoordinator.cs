/*
 * Endless mode settings: chance allowed, bonus time after each pattern, and a 20-second starting
 * countdown.
 */
using EvraVia.Models;
using App.Models;

namespace App.Controllers.Logic
{
	public class EndlessModeCoordinator : GameModeCoordinator
	{
		public bool AllowChance ()
		{
			return true;
		}

		public TimeMode.Type GetTimeMode ()
		{
			return TimeMode.Type.BonusAfterEveryPattern;
		}

		public float GetInitialCountdownTime ()
		{
			return 20f;
		}
	}
}
