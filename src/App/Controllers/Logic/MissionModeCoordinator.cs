/*
 * Mission mode settings: no chance, with time mode and starting countdown read from the Mission
 * stored in the game config's metadata.
 */
using EvraVia.Models;
using App.Models;

namespace App.Controllers.Logic
{
	public class MissionModeCoordinator : GameModeCoordinator
	{
		/* Variables */
		private Mission mMission;

		/* Constructor */
		public MissionModeCoordinator (GameConfig config)
		{
			// The Mission is read once here and used by both time getters.
			mMission = config.Metadata[GameConfig.MetadataKey.Mission] as Mission;
		}

		/* Public Methods */
		public bool AllowChance ()
		{
			return false;
		}

		public TimeMode.Type GetTimeMode ()
		{
			return mMission.timeMode.type;
		}

		public float GetInitialCountdownTime ()
		{
			return mMission.timeMode.limit;
		}
	}
}
