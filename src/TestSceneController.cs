/*
 * Instantiates the overlay prefab under the canvas when the show button is clicked, then shows it.
 */
using UnityEngine;
using EvraVia;
using EvraVia.Controllers;
using EvraVia.Controllers.Overlays;

public class TestSceneController : MonoBehaviour
{
	public Canvas canvas;
	public CrossPromoInterstitialOverlay prefab;

	public TestSceneController()
	{
	}

	public void OnShowButtonDidClick()
	{
		// Parenting to the canvas transform puts the overlay in that UI, and each click adds
		// another instance.
		var overlay = Instantiate(prefab, canvas.transform);
		overlay.Show(delegate
		{
			Debug.Log("Overlay did show.");
		}, null);
	}
}
