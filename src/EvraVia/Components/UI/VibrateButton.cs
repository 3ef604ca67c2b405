/*
 * Swaps a button icon between on and off sprites; with automaticSync set, it matches the player's
 * stored vibrate setting at Start and follows setting changes while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TeltaVio.Utilities;

namespace EvraVia.Components.UI
{
	[RequireComponent(typeof(Button))]
	public class VibrateButton : MonoBehaviour
	{
		/* Public Properties */
		public Image icon;
		public Sprite onSprite;
		public Sprite offSprite;
		public float animationDuration;
		public bool automaticSync;

		/* Unity Lifecycle */
		private void Start()
		{
			if (automaticSync)
			{
				var isOn = Singleton<Player>.Instance.VibrateOn;
				Toggle(isOn, animated: false);
			}
		}

		private void OnEnable()
		{
			Player.OnVibrateSettingDidChange += OnVibrateSettingDidChange;
		}

		private void OnDisable()
		{
			Player.OnVibrateSettingDidChange -= OnVibrateSettingDidChange;
		}

		/* Public Methods */
		public void Toggle(bool isOn, bool animated = true)
		{
			if (animated)
			{
				// Cancelling first keeps an earlier fade from overlapping this one. With
				// animationDuration 0.4, the icon fades out over 0.2 seconds, swaps sprite, then
				// fades back in over 0.2 seconds.
				LeanTween.cancel(icon.gameObject);
				LTSeq sequence = LeanTween.sequence();
				sequence.append(LeanTween.alpha(icon.rectTransform, 0f, animationDuration / 2));
				sequence.append(() => icon.sprite = isOn ? onSprite : offSprite);
				sequence.append(LeanTween.alpha(icon.rectTransform, 1f, animationDuration / 2));
			}
			else
			{
				icon.sprite = isOn ? onSprite : offSprite;
			}
		}

		/* Event Handlers */
		private void OnVibrateSettingDidChange(bool enabled)
		{
			if (!automaticSync)
			{
				return;
			}

			Toggle(enabled);
		}
	}
}
