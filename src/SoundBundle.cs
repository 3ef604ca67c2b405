/*
 * An asset that maps string IDs to audio clips, with lookup by ID returning the first match.
 */
using System;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "SoundBundle", menuName = "TeltaVio/Storage/SoundBundle")]
public class SoundBundle : ScriptableObject
{
    [Serializable]
    public struct Reference
    {
        public string id;
        public AudioClip clip;
    }

    public Reference[] clipRefs;

    public Reference GetAudioClipReference(string id)
    {
        Reference clipRef = new Reference();

        try {
            // First throws when no ID matches, or when clipRefs is null. The catch logs an error
            // and returns a default Reference whose id and clip are null.
            clipRef = clipRefs.First(rf => { return rf.id == id; });
        } catch {
            Debug.LogError("AudioClip with id \"" + id + "\" doesn't exist.");
        }

        return clipRef;
    }
}
