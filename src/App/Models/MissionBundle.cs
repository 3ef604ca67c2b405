/*
 * Asset that groups Mission assets into one editable list.
 */
using UnityEngine;

namespace App.Models
{
	[CreateAssetMenu(fileName = "NewMissionBundle", menuName = "9 Tiles/New Mission Bundle")]
	public class MissionBundle : ScriptableObject
	{
		public Mission[] missions;
	}
}
