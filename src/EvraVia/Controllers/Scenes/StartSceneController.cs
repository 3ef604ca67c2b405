/*
 * Warms up the app manager in Awake, records the screen, and then sends the player to Home if the
 * tutorial has been seen, or to Tutorial otherwise.
 */
using UnityEngine;
using EvraVia.Appendix;
using UnityEngine.SceneManagement;
using EvraVia.Components.UI;
using TeltaVio.Utilities;

namespace EvraVia.Controllers.Scenes
{
    public class StartSceneController : MonoBehaviour
    {
        #region Unity loop

        private void Awake()
        {
            // Warmup runs in Awake, which comes before Start, so it finishes before TutorialSeen
            // is read.
            Singleton<AppManager>.Instance.Warmup();
        }

        private void Start()
        {
            EvraVia.Appendix.Analytics.TrackScreen("Start");

            if (Singleton<Player>.Instance.TutorialSeen)
            {
                SceneManager.LoadScene("Home");   
            } 
            else 
            {
                SceneManager.LoadScene("Tutorial");
            }
        }

        #endregion
    }
}
