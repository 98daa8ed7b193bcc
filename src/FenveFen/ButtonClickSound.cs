using UnityEngine;
using UnityEngine.UI;

namespace FenveFen
{
    /// <summary>
    /// Plays the click sound on a click of its Button or a change of its Toggle; silent while
    /// disabled (ToggleButton.SetToggle) or with no sound set.
    /// </summary>
    public class ButtonClickSound : MonoBehaviour
    {
        public AudioClip click_sound;

        void Awake()
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(Play);
            }
            Toggle toggle = GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.onValueChanged.AddListener((val) => { Play(); });
            }
        }

        void Play()
        {
            if (enabled && click_sound != null)
            {
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, click_sound, 0);
            }
        }
    }
}
