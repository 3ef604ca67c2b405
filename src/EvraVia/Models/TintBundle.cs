/*
 * Asset holding a list of Tint entries for editing in Unity.
 */
using UnityEngine;

namespace EvraVia.Models
{
	[CreateAssetMenu(fileName = "NewTintBundle", menuName = "EvraVia/TintBundle", order = 1)]
	public class TintBundle : ScriptableObject
	{
		public Tint[] tints;
	}
}
