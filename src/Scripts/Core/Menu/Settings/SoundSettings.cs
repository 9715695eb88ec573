/*
 * Keeps a two-state sound switch stored in PlayerPrefs under "sndState" and mirrors it to the
 * global AudioListener volume and a localized label. Start moves an EnumGenerator cursor until it
 * matches the stored state, so the next GetNext call yields the other state. Both buttons call the
 * same ChangeState, which is a toggle because the enum has only two values.
 */
using VallaTra.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Settings
{
    public class SoundSettings : MonoBehaviour
    {
        [SerializeField] private Button moveRightButton;
        [SerializeField] private Button moveLeftButton;
        [SerializeField] private Text textCurrentState;

        private enum SoundState
        {
            On,
            Off
        }

        private EnumGenerator<SoundState> soundEnumerator;
        private SoundState currentSoundState;

        private SoundState CurrentSoundState
        {
            // When the key is absent, the default "On" is parsed. Enum.Parse throws if the stored
            // string is not a SoundState name.
            get { return (SoundState)Enum.Parse(typeof(SoundState), PlayerPrefs.GetString("sndState", SoundState.On.ToString())); }
            set { PlayerPrefs.SetString("sndState", value.ToString()); }
        }

        void Start()
        {
            soundEnumerator = new EnumGenerator<SoundState>();
            // With a stored Off, the first GetNext returns On and the second returns Off, so the
            // loop ends and the next click produces On.
            while (soundEnumerator.GetNext() != CurrentSoundState) { }
            SetStateText(CurrentSoundState);
            SetAudioSettings(CurrentSoundState);
            moveRightButton.onClick.AddListener(() => { ChangeState(); });
            moveLeftButton.onClick.AddListener(() => { ChangeState(); });
        }

        private void SetStateText(SoundState currentSoundState)
        {
            textCurrentState.text = Singleton<LocalizationService>.Instance.GetTextByKey(currentSoundState.ToString());
        }

        private void ChangeState()
        {
            // The setter writes PlayerPrefs first, so the volume and label below read back the
            // value just saved.
            CurrentSoundState = soundEnumerator.GetNext();
            SetAudioSettings(CurrentSoundState);
            SetStateText(CurrentSoundState);
        }

        private void SetAudioSettings(SoundState state)
        {
            // On maps to full volume 1 and Off to 0. This mutes the listener but does not pause
            // audio sources.
            int volume = state == SoundState.On ? 1 : 0;
            AudioListener.volume = volume;
        }
    }
}
