/*
 * Serializable pair of a time and a rotation frequency.
 */
using System;

namespace App.Models
{
	[Serializable]
	public class RotationKeyframe
	{
		public float time;
		public float frequency;
	}
}
