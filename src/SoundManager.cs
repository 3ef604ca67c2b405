/*
 * Plays effects and looping music from a bundle loaded from Resources, on two AudioSources added
 * to its own object. Effects are skipped while sound is off; music keeps playing muted, and
 * ToggleMute flips the player's setting, fades the music and notifies OnMuteChanged.
 */
using TeltaVio.Utilities;
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    public delegate void MuteEvent(bool mute);

    public static event MuteEvent OnMuteChanged;

    protected SoundManager() : base() {}

    private SoundBundle mBundle;
    private AudioSource mEffectsSource;
    private AudioSource mMusicSource;
    /// <summary>
    /// Target volume for music; the mute fade returns to it rather than to the source's volume,
    /// which the tween keeps changing.
    /// </summary>
    private float mMusicVolume = 1f;

    private void Awake()
    {
        mBundle = Resources.Load<SoundBundle>("Bundles/Sounds");
        mEffectsSource = gameObject.AddComponent<AudioSource>();
        mMusicSource = gameObject.AddComponent<AudioSource>();
        mMusicSource.loop = true;
        mMusicSource.mute = !Player.Instance.SoundOn;
    }

    public void Warmup() {}

    public void Play(string id, float volume = 1f)
    {
        if (!Player.Instance.SoundOn) return;

        var clip = mBundle.GetAudioClipReference(id).clip;
        if (clip != null) mEffectsSource.PlayOneShot(clip, volume);
    }

    public void PlayBackgroundMusic(string id, float volume)
    {
        var clip = mBundle.GetAudioClipReference(id).clip;
        SetVolumeBackgroundMusic(volume);

        // Requesting the track already playing only sets its volume; the track doesn't restart.
        if (mMusicSource.clip == clip && mMusicSource.isPlaying) return;

        mMusicSource.clip = clip;
        mMusicSource.Play();
    }

    public void SetVolumeBackgroundMusic(float volume)
    {
        mMusicVolume = volume;
        mMusicSource.volume = volume;
    }

    public void ToggleMute(bool animated, float duration)
    {
        // Holds the old setting: true means sound was on and is now being muted.
        var mute = Player.Instance.SoundOn;
        Player.Instance.SoundOn = !mute;

        // The music fades out before it is muted, or fades in once unmuted.
        mMusicSource.mute = false;
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, mute ? mMusicVolume : 0f, mute ? 0f : mMusicVolume, animated ? duration : 0f)
            .setOnUpdate((float value) => { mMusicSource.volume = value; })
            .setOnComplete(() => {
                mMusicSource.mute = mute;
                mMusicSource.volume = mMusicVolume;
            });

        // Listeners get true when sound has just been muted.
        if (OnMuteChanged != null) OnMuteChanged(mute);
    }
}
