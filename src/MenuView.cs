/*
 * Drives the main menu. Buttons are wired on enable and stripped on disable. Start hides the
 * preloader and loops the menu music at 70 percent. Every delay seconds, Update plays the next
 * clip from Sounds in turn. Play loads the Office scene, and reset clears the OfficeView phase
 * flag before resetting saved progress.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuView : MonoBehaviour
{
    [Header("Menu")]
    public Button btnPlay;

    public Button btnOpenSettings;
    [Header("Settings")]
    public GameObject SettingsPanel;

    public Button btnCloseSettings;
    public Button btnOnSound;
    public Button btnResetProgress;

    public Preloader preloader;

    AudioClip musicMenu;
    [Header("Sound")]
    public float delay = 10;
    public List<AudioClip> Sounds = new List<AudioClip>();

    /// <summary>
    /// Seconds since the last ambient clip. Start sets it to delay/2, so with the default 10 the
    /// first clip plays after 5 seconds.
    /// </summary>
    float t;

    int inx;

    private void OnEnable()
    {
        btnPlay.onClick.AddListener(OnBtnPlayClick);
        btnOpenSettings.onClick.AddListener(OnBtnOpenSettingsClick);
        btnCloseSettings.onClick.AddListener(OnBtnCloseSettingsClick);
        btnResetProgress.onClick.AddListener(OnBtnResetProgresClick);
    }

    private void OnBtnResetProgresClick()
    {
        OfficeView.firstPhaze = false;
        Progress.ResetProgress();
    }

    private void OnDisable()
    {
        // RemoveAllListeners also drops listeners added to these buttons elsewhere, not only the
        // ones from OnEnable.
        btnPlay.onClick.RemoveAllListeners();
        btnOpenSettings.onClick.RemoveAllListeners();
        btnCloseSettings.onClick.RemoveAllListeners();
        btnResetProgress.onClick.RemoveAllListeners();
    }

    private void Start()
    {
        preloader.HidePreloader();
        musicMenu = AudioConfig.instance.GetMusic("song_4");

        var musicMenuS = SFXManager.Instance.PlayLoopAudio(PlayAudioType.Music, musicMenu) ;
        musicMenuS.SetVolumePercentage(70);
        t = delay / 2;
    }

    private void OnBtnPlayClick()
    {
        GameManager.instance.LoadScene(myScene.Office);
    }

    private void OnBtnOpenSettingsClick()
    {
        ShowSettings(true);
    }

    private void OnBtnCloseSettingsClick()
    {
        ShowSettings(false);
    }

    private void ShowSettings(bool active)
    {
        SettingsPanel.SetActive(active);
    }

    private void Update()
    {
        t += Time.deltaTime;
        if (t > delay)
            {
            // Sounds needs at least one clip by the first time t passes delay. inx is read and
            // then advanced, so with 3 clips the order is 0, 1, 2, 0.
            SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, Sounds[inx++]);

            if (inx > Sounds.Count - 1) {
                inx = 0;
            }
            // Resetting to 0 rather than subtracting delay discards any overshoot from that frame.
            t = 0;
        }
    }
}
