/*
 * Drives sound and music from a single toggle and hides the separate music toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMusic : MonoBehaviour {

    public Toggle soundTogle, musicTogle;

    void OnEnable()
    {
        musicTogle.gameObject.SetActive(false);
        soundTogle.onValueChanged.AddListener(OnValueSoundChange);
        // A toggle that is on means muted, so it shows the inverse of isSound. Because the
        // listener is already attached, a changed value fires the handler.
        soundTogle.isOn = !Progress.game.isSound;
    }

    void OnDisable()
    {
        soundTogle.onValueChanged.RemoveAllListeners();
    }

    void OnValueSoundChange(bool enable)
    {
        Debug.Log(!enable);
        Progress.game.isSound = !enable;
        SFXManager.Instance.TurnOffSounds(!enable);
        // Music follows the same toggle state as sound.
        OnValueMusicChange(enable);
    }

    void OnValueMusicChange(bool enable)
    {
        Debug.Log(!enable);
       Progress.game.isMusic = !enable;
        SFXManager.Instance.TurnOffMusic(!enable);
        AudioSource[] ads = FindObjectsOfType<AudioSource>();
        foreach (var I in ads)
        { I.mute = enable; }
    }
}
