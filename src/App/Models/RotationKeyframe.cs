using System;

namespace App.Models
{
	// From `time` seconds into a mission, the pattern grid turns every `frequency` seconds.
	[Serializable]
	public class RotationKeyframe
	{
		public float time;
		public float frequency;
	}
}
