/*
 * Sets the text of a TextMeshPro label to a given title.
 */
using UnityEngine;
using TMPro;
using TeltaVio.Utilities;

namespace EvraVia.Components.UI
{
	public class TitleHeader : MonoBehaviour
	{
		/* Public Properties */
		public TextMeshProUGUI label;

		/* Public Methods */
		public void SetTitle(string title)
		{
			label.text = title;
		}
	}
}
