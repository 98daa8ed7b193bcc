/*
 * Runs the main menu with two voice clips for about 25 s, then checks the music, the voice order,
 * the settings panel, the progress reset and that Play loads Office.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void MenuPlaysMusicAndVoicesOpensSettingsAndPlayLoadsOffice()
    {
        var menu = Scene<MenuView>();
        menu.Sounds = new List<AudioClip> { AudioConfig.instance.GetSound("p-1"), AudioConfig.instance.GetSound("p-2") };
        menu.gameObject.SetActive(true);
        // For the first 4.9 s only song_4 is heard, and it is recorded more than three times.
        Engine.Run(4.9f);
        Assert.Equal("song_4", Assert.Single(Engine.Played.Distinct()));
        Assert.True(Engine.Played.Count > 3);
        var music = Object.FindObjectOfType<SFXManagerItemBase_PlayLoop>().GetComponent<AudioSource>();
        // The music plays at 0.7 times the music volume setting, checked to 4 decimals.
        Assert.Equal(SFXManager.Instance.GetMusicVolume() * 0.7f, music.volume, 4);
        Assert.False(menu.preloader.gameObject.activeSelf);
        Engine.Run(20.2f);
        // By about 25 s the two voices have cycled: p-1, p-2, then p-1 again.
        Assert.Equal(new[] { "p-1", "p-2", "p-1" }, Engine.Played.Where(n => n != "song_4"));
        menu.btnOpenSettings.onClick.Invoke();
        Assert.True(menu.SettingsPanel.activeSelf);
        menu.btnCloseSettings.onClick.Invoke();
        Assert.False(menu.SettingsPanel.activeSelf);
        // Both values are set first so the reset button's effect can be seen.
        Progress.game.stars = 5;
        OfficeView.firstPhaze = true;
        menu.btnResetProgress.onClick.Invoke();
        Assert.Equal(0, Progress.game.stars);
        Assert.False(OfficeView.firstPhaze);
        menu.btnPlay.onClick.Invoke();
        Engine.Step();
        Assert.Equal("Office", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }
}
