/*
 * Keeps a single particle background alive across scene loads, destroying any later copies, and
 * sizes its emitter shape to the device in Start.
 */
using UnityEngine;
using TeltaVio.Utilities;

namespace EvraVia.Components.UI
{
	[RequireComponent(typeof(ParticleSystem))]
	public class BackgroundScenery : MonoBehaviour
	{
		/* Public Properties */
		public static BackgroundScenery Instance;

		/* Variables */
		private ParticleSystem mParticleSystem;

		/* Unity Lifecycle */
		private void Awake()
		{
			if (Instance == null)
			{
				Instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else if (Instance != this)
			{
				Destroy(gameObject);
			}

			mParticleSystem = GetComponent<ParticleSystem>();
		}

		private void Start()
		{
			var main = mParticleSystem.shape;
			main.radius = Device.Height;
			// The shape radius equals the device height, and its centre sits one unit beyond half
			// the device width on the x axis.
			main.position = new Vector3(1f + (Device.Width / 2f), 0f, 0f);
		}
	}
}
