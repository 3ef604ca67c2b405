using System;
using UnityEngine;

namespace EvraVia.Models
{
	/// <summary>
	/// Marker base for rules. RotateGameRule only carries which rotation behaviour to apply.
	/// </summary>
	public abstract class GameRule
	{
	}

	public class RotateGameRule : GameRule
	{
		public enum Type
		{
			// Rotation is random
			Random,

			// Next rotation can't be the same
			ForceRandom,

			// Resets orientation to 0 degrees
			Reset,

			// First performs one random rotation then resets rotation
			RotateAndReset
		}

		public RotateGameRule(Type type)
		{
			CurrentType =  type;
		}

		public Type CurrentType { get; }
	}
}
