using System;
using UnityEngine;

namespace App.Models
{
	/// <summary>
	/// type decides whether limit applies once per level or is refreshed after each pattern.
	/// </summary>
	[Serializable]
	public class TimeMode
	{
		public enum Type
		{			
			// Timer is global for the game level
			Global,

			// After completing patterns, time is refreshed
			BonusAfterEveryPattern
		}

		public Type type;
		public float limit;
	}
}
