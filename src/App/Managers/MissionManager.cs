/*
 * Serves the mission list, loaded from the Bundles/Missions resource in Awake, and records
 * achieved missions in player-prefs storage, one boolean key per mission identifier. Index and
 * next-mission lookups search the bundle array with Array.IndexOf, so Awake must have run before
 * any member is used.
 */
using System;
using System.Linq;
using App.Models;
using TeltaVio.Storage;
using TeltaVio.Utilities;
using UnityEngine;

namespace App.Managers
{
    public class MissionManager : Singleton<MissionManager>
    {
        protected MissionManager() : base() {}

        private MissionBundle mBundle;
        private IDataStorage mStorage = new PlayerPrefsStorage();

        private void Awake()
        {
            mBundle = Resources.Load<MissionBundle>("Bundles/Missions");
        }

        public Mission[] AvailableMissions
        {
            get { return mBundle.missions; }
        }

        // 1-based, as the player sees it.
        public int? GetIndex(Mission mission)
        {
            int index = Array.IndexOf(mBundle.missions, mission);
            return index >= 0 ? index + 1 : (int?)null;
        }

        public Mission GetNextMission(Mission mission)
        {
            int index = Array.IndexOf(mBundle.missions, mission);
            // A mission not in the bundle gives null, and so does the last mission.
            return index >= 0 && index + 1 < mBundle.missions.Length ? mBundle.missions[index + 1] : null;
        }

        public bool HasBeenAchieved(Mission mission)
        {
            return mStorage.GetBool(GetStorageKey(mission), false);
        }

        public void Achieve(Mission mission)
        {
            mStorage.SetBool(GetStorageKey(mission), true);
            mStorage.Save();
        }

        public int AchievedMissionsCount
        {
            // Storage is read once for each mission in the bundle.
            get { return mBundle.missions.Count(HasBeenAchieved); }
        }

        private string GetStorageKey(Mission mission)
        {
            return "missions.achieved." + mission.identifier;
        }
    }
}
