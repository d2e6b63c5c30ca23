/*
 * Plays looping menu music and one-shot effect clips through two AudioSources, reading
 * Globals.isSoundOn and the volumes at the moment of each call. Awake adds any source left
 * unassigned, so the play methods find both set.
 */
using UnityEngine;

namespace Mivarel
{
    public enum SoundStatus
    {
        IsOff, IsOn
    }

    /// <summary>
    /// Menu music and effect sounds, after Globals' sound switch and volumes.
    /// </summary>
    public class SoundManager : GenericMonoBehaviourSingleton<SoundManager>
    {
        public AudioSource menuBGSource;
        public AudioSource effectsSource;
        public AudioClip buttonSound;
        public AudioClip squadPlacementSound;

        void Awake()
        {
            if (menuBGSource == null)
                menuBGSource = gameObject.AddComponent<AudioSource>();
            if (effectsSource == null)
                effectsSource = gameObject.AddComponent<AudioSource>();
        }

        public void PlayMenuBGSound()
        {
            // Sound off only blocks starting the music; music already playing goes on until
            // StopMenuBGSound is called.
            if (!Globals.isSoundOn)
                return;
            menuBGSource.loop = true;
            menuBGSource.volume = Globals.gameBGVolume;
            menuBGSource.Play();
        }

        public void StopMenuBGSound()
        {
            menuBGSource.Stop();
        }

        public void UpdateMenuBgVolume()
        {
            // A volume change in Globals reaches music already playing only through this call.
            menuBGSource.volume = Globals.gameBGVolume;
        }

        public void PlayButtonSound()
        {
            PlayEffect(buttonSound);
        }

        public void PlaySquadPlacmentSound()
        {
            PlayEffect(squadPlacementSound);
        }

        void PlayEffect(AudioClip clip)
        {
            // With sound off the effect is dropped, not kept for later.
            if (Globals.isSoundOn)
                effectsSource.PlayOneShot(clip, Globals.gameEffectsVolume);
        }
    }
}
