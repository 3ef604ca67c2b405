/*
 * Replay recording is not available here: every query and action returns false and does nothing
 * else.
 */
using TeltaVio.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReplayManager : Singleton<ReplayManager>
{
  public ReplayManager() : base() {}

  public bool IsAvailable()
  {
    return false;
  }

  public bool HasReadyPreview()
  {
    return false;
  }

  public bool StartRecording()
  {
    return false;
  }

  public bool StopRecording()
  {
    return false;
  }

  public bool ShowPreview()
  {
    return false;
  }

  public bool DiscardPreview()
  {
    return false;
  }
}
