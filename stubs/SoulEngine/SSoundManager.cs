// Replacement for the maker's SoulEngine framework (not available here): plays the looping music and one-shot sounds.
using System;
using UnityEngine;

namespace SoulEngine
{
    public class SSoundManager : UnitySingleton<SSoundManager>
    {
        public AudioSource LoopAudioSourc;

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
            LoopAudioSourc = gameObject.AddComponent<AudioSource>();
            LoopAudioSourc.loop = true;
        }

        public static AudioSource PlayLoopSound(string resPath)
        {
            var source = Instance.LoopAudioSourc;
            source.clip = Resources.Load<AudioClip>(resPath);
            source.Play();
            return source;
        }

        public static AudioSource PlaySound(string resPath)
        {
            var manager = Instance;
            var source = Array.Find(manager.GetComponents<AudioSource>(), s => s != manager.LoopAudioSourc && !s.isPlaying);
            if (source == null)
            {
                source = manager.gameObject.AddComponent<AudioSource>();
                source.mute = manager.LoopAudioSourc.mute;
            }
            source.clip = Resources.Load<AudioClip>(resPath);
            source.Play();
            return source;
        }

        public static void AllSoundActive(bool active)
        {
            foreach (var source in Instance.GetComponents<AudioSource>())
                source.mute = !active;
        }
    }
}
