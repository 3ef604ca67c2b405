/*
 * Singleton component that starts app-wide services and reacts to store and scene events. Start
 * caps the frame rate and activates Facebook. It then warms up the ads, store and sound managers
 * before social sign-in. OnEnable and OnDisable add and remove the same three handlers, so the
 * subscriptions stay paired.
 */
using System;
using EvraVia.Appendix;
using EvraVia.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using TeltaVio.Utilities;
using TeltaVio.Components.UX;
using Facebook.Unity;
using TeltaVio.Monetization;
using UnityEngine.Purchasing;

public class AppManager : Singleton<AppManager>
{
  protected AppManager() : base() {}

  public void Warmup()
  {
  }

  void Start()
  {
	  Application.targetFrameRate = 60;

	  // Facebook Access
	  FBActivateApp();

	  // Apple TV Configuration
	  this.SetupAppleTVConfiguration ();
	  
    // Core Services
    AdsManager.Instance.Warmup();
    StoreManager.Instance.Warmup();
    SoundManager.Instance.Warmup();

    // Social Network Authentication
    SocialManager.Instance.Authenticate();
  }

  void OnEnable()
  {
    // watch scene changes to refresh asynchronously the dynamic data
    SceneManager.activeSceneChanged += OnActiveSceneChanged;

    // purchase failed
    StoreManager.OnProductPurchaseFailed += OnProductPurchaseFailed;

    // purchase success
    StoreManager.OnProductPurchaseSucceed += OnProductPurchaseSucceed;
  }

  void OnDisable()
  {
    SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    StoreManager.OnProductPurchaseFailed -= OnProductPurchaseFailed;
    StoreManager.OnProductPurchaseSucceed -= OnProductPurchaseSucceed;
  }
  
  /// <summary>
  /// If the SDK is not initialized yet, activation is deferred to the Init callback, so it runs
  /// once initialization completes.
  /// </summary>
  private void FBActivateApp() {
    if (FB.IsInitialized) {
      FB.ActivateApp();
    } else {
      FB.Init( () => {
        FB.ActivateApp();
      });
    }
  }

  /// <summary>
  /// Unity passes false when the app returns to the foreground, so activation is repeated on each
  /// resume.
  /// </summary>
  void OnApplicationPause (bool pauseStatus) {
    if (!pauseStatus) {
      // Check the pauseStatus to see if we are in the foreground or background
      FBActivateApp ();
    }
  }
  
  private void SetupAppleTVConfiguration()
  {
  }

  void SetupAppleTVMenuButtonDependingOnActiveScene(Scene scene)
  {
  }

  // receivers

  void OnActiveSceneChanged(Scene previousScene, Scene activeScene)
  {
    SetupAppleTVMenuButtonDependingOnActiveScene(activeScene);
  }

  /// <summary>
  /// A user cancellation shows no error and only dismisses the loader. Any other reason shows the
  /// localized failure notice.
  /// </summary>
  void OnProductPurchaseFailed(Product product, PurchaseFailureReason reason)
  {
    if (reason != PurchaseFailureReason.UserCancelled)
    {
      AppHelpers.NotifyError(Localizer.String("ntf.purchase.failed"));
    }
    else
    {
      FeedbackHUD.Instance.DismissLoader();
    }
  }

  void OnProductPurchaseSucceed(Product product)
  {
    AppHelpers.NotifySuccess(Localizer.String("ntf.purchase.succeed"));
  }
}
