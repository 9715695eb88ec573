/*
 * Plays named sound effects through a fixed set of AudioSources. Clips are indexed by their asset
 * name in Start, so each name must be unique, since Dictionary.Add throws on a duplicate key. Play
 * uses the first idle source; if every source is busy, the sound is dropped.
 */
using VallaTra.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Sound
{
    public class SoundController : Singleton<SoundController>
    {
        [SerializeField]
        private AudioSource[] sources;
        [SerializeField]
        private AudioClip[] sounds;

        private Dictionary<string, AudioClip> soundDictionary;

        private void Start()
        {
            soundDictionary = new Dictionary<string, AudioClip>();
            for (int i = 0; i < sounds.Length; i++)
            {
                soundDictionary.Add(sounds[i].name, sounds[i]);
            }
        }

        public void Play(string sound, float volume = 1, float pitch = 1)
        {
            for (int i = 0; i < sources.Length; i++)
            {
                if (!sources[i].isPlaying)
                {
                    AudioClip clip;
                    soundDictionary.TryGetValue(sound, out clip);
                    if (clip != null)
                    {
                        // Pitch stays on the source and carries over to later sounds played on it.
                        sources[i].pitch = pitch;
                        sources[i].PlayOneShot(clip, volume);
                    }
                    // The search stops at the first idle source even if the name had no clip, so
                    // an unknown name plays nothing.
                    break;
                }
            }
        }
    }
}
