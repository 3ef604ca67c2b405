/*
 * Mission assets hold a mission's settings and, once InitPatterns runs, its patterns read from a
 * JSON file named after identifier. InitPatterns first tries the Android packed path with a
 * blocking WWW read. If that read reports an error, it falls back to the StreamingAssets file.
 * Both paths parse the same PatternsData shape and fill patterns with newly built Pattern objects.
 */
using System;
using System.IO;
using EvraVia.Models;
using UnityEngine;

namespace App.Models
{
	[CreateAssetMenu(fileName = "NewMission", menuName = "9 Tiles/New Mission")]
	public class Mission : ScriptableObject
	{
		public string 			identifier;
		public Color 			tintColor;
		public TimeMode 		timeMode;
		public Pattern[]	 	patterns;
		public RotationKeyframe[] rotationKeyframes;

		/// <summary>
		/// Whichever branch succeeds replaces patterns rather than adding to it. If neither source
		/// can be read, the existing array is left unchanged and only an error is logged.
		/// </summary>
		public void InitPatterns() {
			string filePath = null;

			// Android Build
			filePath = "jar:file://" + Application.dataPath + "!/assets/MissionPatterns/" + identifier + ".json";

			// Check game studio file
			WWW reader = new WWW(filePath);
			while (! reader.isDone) { }

			if (String.IsNullOrEmpty(reader.error)) {
				string dataAsJson = reader.text;
				PatternsData jsonData = JsonUtility.FromJson<PatternsData> (dataAsJson);
				patterns = new Pattern[jsonData.patterns.Length];


				for (int i = 0; i < jsonData.patterns.Length; i++)
				{
					Pattern pattern = new Pattern();
					pattern.SetActivateTiles(jsonData.patterns[i]);

					patterns[i] = pattern;
				}
			}

			// Other behaviour
			else {
				// Check local file
				filePath = Application.streamingAssetsPath + "/MissionPatterns/" + identifier + ".json";
				if (File.Exists (filePath)) {
					string dataAsJson = File.ReadAllText (filePath);
					PatternsData jsonData = JsonUtility.FromJson<PatternsData> (dataAsJson);
					patterns = new Pattern[jsonData.patterns.Length];


					for (int i = 0; i < jsonData.patterns.Length; i++)
					{
						Pattern pattern = new Pattern();
						pattern.SetActivateTiles(jsonData.patterns[i]);

						patterns[i] = pattern;
					}
				} else {
					Debug.LogError ("Mission patterns of " + identifier + " can't be read: " + reader.error);
				}
			}

			reader.Dispose ();
		}
	}

	[Serializable]
	public class PatternsData
	{
		public PatternData[] patterns;
	}

	[Serializable]
	public class PatternData
	{
		public bool[] row1;
		public bool[] row2;
		public bool[] row3;
	}
}
