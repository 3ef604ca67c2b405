/*
 * Shows a time value on a ScorePanel. When animating, it flashes the background to another color
 * and back, using a different color and a tick sound at 3 seconds or less.
 */
using EvraVia.Appendix;
using TeltaVio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace TeltaVio.Components.UI
{
	public class TimeBar : MonoBehaviour
	{
		/* Public Properties */
		public ScorePanel timeLabel;
		public Image background;

		/* Variables */
		private int previousTime;

		/* Public Methods */
		public void SetTime(int time, bool colorAnimation = true)
		{
			timeLabel.SetScore(time);

			if (!colorAnimation)
			{
				// previousTime is not updated on this path, so updates without animation do not
				// count toward the drop check.
				return;
			}

			if (time <= 3)
			{
				// The tick plays only when the time fell since the last animated call: 4 then 3
				// plays it, 3 then 3 does not, and a first call at 3 does not, because
				// previousTime starts at 0.
				if (previousTime > time)
				{
					Singleton<SoundManager>.Instance.Play("tick_time_limit");
				}

				LeanTween.value(gameObject, ColorProvider.LightGrayColor, new Color(254 / 255f, 77 / 255f, 75 / 255f), 0.25f).setOnUpdate((Color value) => {
					background.color = value;
				})
				.setOnComplete(() => {
					LeanTween.value(gameObject, ColorProvider.LowTimeColor, ColorProvider.LightGrayColor, 0.25f).setOnUpdate((Color value) => {
						background.color = value;
					});
				});
			}
			else
			{
				LeanTween.value(gameObject, ColorProvider.LightGrayColor, new Color(147 / 255f, 147 / 255f, 147 / 255f), 0.25f).setOnUpdate((Color value) => {
					background.color = value;
				})
				.setOnComplete(() => {
					LeanTween.value(gameObject, new Color(147 / 255f, 147 / 255f, 147 / 255f), ColorProvider.LightGrayColor, 0.25f).setOnUpdate((Color value) => {
						background.color = value;
					});
				});
			}

			previousTime = time;
		}
	}
}
