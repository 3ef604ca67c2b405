/*
 * Shows a VideoPlayer's output on the RawImage on the same object, preparing the video in Start,
 * with Play, Pause and Stop passed straight to the player.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace App.Components.UI
{
	[RequireComponent(typeof(RawImage), typeof(VideoPlayer))]
	public class VideoViewer : MonoBehaviour
	{
		/* Variables */
		private RawImage mTargetImage;
		private VideoPlayer mVideoPlayer;

		/* Unity Lifecycle */
		private void Awake()
		{
			mTargetImage = GetComponent<RawImage>();
			mVideoPlayer = GetComponent<VideoPlayer>();
		}

		private void Start()
		{
			mVideoPlayer.Prepare();
		}

		private void OnEnable()
		{
			// Unity runs OnEnable before Start, so this handler is attached before Prepare is
			// called.
			mVideoPlayer.prepareCompleted += OnVideoPlayerIsReady;
		}

		private void OnDisable()
		{
			mVideoPlayer.prepareCompleted -= OnVideoPlayerIsReady;
		}

		/* Public Methods */
		public void Play()
		{
			mVideoPlayer.Play();
		}

		public void Pause()
		{
			mVideoPlayer.Pause();
		}

		public void Stop()
		{
			mVideoPlayer.Stop();
		}

		/* Event Handlers */
		private void OnVideoPlayerIsReady(VideoPlayer source)
		{
			mTargetImage.texture = mVideoPlayer.texture;
		}
	}
}
