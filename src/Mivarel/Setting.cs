/*
 * Each time it is enabled, loads the effects and music volumes (default 0.5) and the sound on/off
 * state from PlayerPrefs into its sliders, its icon and Globals. The slider handlers copy values
 * into Globals and PlayerPrefs. SoundOnOff toggles Globals.isSoundOn, swaps the icon, starts or
 * stops menu music and saves the new state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mivarel
{
    public class Setting : MonoBehaviour
    {
        public Sprite sound_On, sound_Off;
        public Image sound;
        public Slider music_Slider, fx_Slider;

        private void OnEnable()
        {
            fx_Slider.value = PlayerPrefs.GetFloat("FXSLIDERVOLUME", 0.5f);
            music_Slider.value = PlayerPrefs.GetFloat("BGSLIDERVOLUME", 0.5f);
            int soundStatus = PlayerPrefs.GetInt("SOUNDSTATUS", (int)SoundStatus.IsOn);
            if (soundStatus == (int)SoundStatus.IsOn)
            {
                sound.sprite = sound_On;
                Globals.isSoundOn = true;
            }
            else
            {
                sound.sprite = sound_Off;
                Globals.isSoundOn = false;
            }
        }
        void OnDisable()
        {
            // Closing the panel hides the status bar through FKManager.
            FKManager.Instance.HideStatusBar();
        }

		public void SetFxSliderVolume()
		{
            Globals.gameEffectsVolume = fx_Slider.value;
            PlayerPrefs.SetFloat("FXSLIDERVOLUME", fx_Slider.value);
        }
        /// <summary>
        /// Unlike the effects slider, this also calls UpdateMenuBgVolume so the music change is
        /// heard at once.
        /// </summary>
        public void SetBgSliderVolume()
		{
            Globals.gameBGVolume = music_Slider.value;
            SoundManager.Instance.UpdateMenuBgVolume();
            PlayerPrefs.SetFloat("BGSLIDERVOLUME", music_Slider.value);
        }
        public void SoundOnOff()
        {
            if (Globals.isSoundOn)
            {
                Globals.isSoundOn = false;
                sound.sprite = sound_Off;
                SoundManager.Instance.StopMenuBGSound();
                PlayerPrefs.SetInt("SOUNDSTATUS", (int)SoundStatus.IsOff);
            }
            else
            {
                SoundManager.Instance.PlayButtonSound();
                Globals.isSoundOn = true;
                sound.sprite = sound_On;
                SoundManager.Instance.PlayMenuBGSound();
                PlayerPrefs.SetInt("SOUNDSTATUS", (int)SoundStatus.IsOn);
            }
            // Only the toggle flushes PlayerPrefs to disk here; the slider handlers just set
            // values.
            PlayerPrefs.Save();
        }
        #region Video Player
        /// <summary>
        /// Plays the button sound, then asks FKManager to play the tutorial video.
        /// </summary>
        public void PlayVideoTutorials()
        {
            SoundManager.Instance.PlayButtonSound();
            FKManager.Instance.PlayMivarelVideo();
        }
        #endregion
    }
}
