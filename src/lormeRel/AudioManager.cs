using System.Collections.Generic;
using UnityEngine;

namespace lormeRel {
    /// <summary>
    /// Plays sound effects and background music on a given AudioSource, honouring the sound and
    /// music switches in Global. Clips named by string come from Resources "audios/" and are
    /// kept once loaded.
    /// </summary>
    public static class AudioManager {
        static Dictionary<string, AudioClip> mClips = new Dictionary<string, AudioClip>();

        public static void addClip(string clipName) {
            if (!mClips.ContainsKey(clipName) || mClips[clipName] == null) {
                mClips[clipName] = Resources.Load<AudioClip>("audios/" + clipName);
            }
        }

        // One-shots, so effects that overlap do not cut each other off.
        public static void playAudio(AudioSource source, AudioClip clip) {
            if (Global.mSoundEnable && source != null && clip != null) {
                source.PlayOneShot(clip);
            }
        }

        public static void playAudio(AudioSource source, string clipName) {
            if (string.IsNullOrEmpty(clipName)) {
                return;
            }
            addClip(clipName);
            playAudio(source, mClips[clipName]);
        }

        public static void playMusic(AudioSource source) {
            if (Global.mMusicEnable && source != null && source.clip != null) {
                source.loop = true;
                source.Play();
            }
        }

        public static void playMusic(AudioSource source, string musicName) {
            if (source == null) {
                return;
            }
            addClip(musicName);
            source.clip = mClips[musicName];
            playMusic(source);
        }

        public static void stopMusic(AudioSource source) {
            if (source != null) {
                source.Stop();
            }
        }
    }
}
