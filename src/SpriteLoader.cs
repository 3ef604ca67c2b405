/*
 * Loads the GUI sprite bundle from Resources when the singleton wakes and looks sprites up by the
 * enum value's name. GetSprite therefore works only after Awake has run.
 */
using TeltaVio.Utilities;
using TeltaVio.Storage;
using UnityEngine;

public class SpriteLoader : Singleton<SpriteLoader>
{
  private SpriteBundle mGUIBundle;

	protected SpriteLoader() : base() {}

  private void Awake()
  {
    this.mGUIBundle = Resources.Load<SpriteBundle>("Bundles/GUI");
  }

	public static Sprite GetSprite(UIRuntimeElement element)
	{
		return Instance.mGUIBundle.GetSpriteReference(element.ToString()).sprite;
	}
}
