// The engine's part for the main menu scene: builds its objects as the scene would, runs frames,
// opens and closes the settings, clicks Play and prints what the game did.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Deletes any earlier run's data folder so that nothing saved there carries over into this run.
string data = Path.Combine(Path.GetTempPath(), "game-example");
if (Directory.Exists(data))
    Directory.Delete(data, true);
Engine.Reset(data, "MainMenu");

// MenuView starts inactive and is turned on only after every field below is set, so its start-up
// code finds the buttons, panel and preloader already wired.
var menu = Add<MenuView>("MenuView", null, false);
menu.btnPlay = Add<Button>("Play", menu.transform);
menu.btnOpenSettings = Add<Button>("Settings", menu.transform);
// The settings panel starts hidden; the Settings and Close clicks further down show and hide it.
menu.SettingsPanel = Add<Transform>("SettingsPanel", menu.transform, false).gameObject;
menu.btnCloseSettings = Add<Button>("Close", menu.SettingsPanel.transform);
menu.btnOnSound = Add<Button>("Sound", menu.SettingsPanel.transform);
menu.btnResetProgress = Add<Button>("ResetProgress", menu.SettingsPanel.transform);
menu.preloader = Add<Preloader>("Preloader", menu.transform);
menu.preloader.cover = Add<Image>("Cover", menu.preloader.transform);
menu.Sounds = AudioConfig.instance.GetSound(new List<string> { "p-1", "p-2", "p-3" });
menu.gameObject.SetActive(true);

// Runs twelve seconds of frames so the looping music starts and the voice lines get played.
Engine.Run(12);
// Finds the music by its looping player; the printed volume should be 70% of SFXManager's music
// volume.
var music = UnityEngine.Object.FindObjectOfType<SFXManagerItemBase_PlayLoop>().GetComponent<AudioSource>();
Console.WriteLine($"After 12 s: music {music.clip.name} started {Engine.Played.Count(n => n == music.clip.name)} times"
    + $" at volume {music.volume:0.00} (70% of the music volume {SFXManager.Instance.GetMusicVolume():0.00})");
Console.WriteLine("Voice lines: " + string.Join(", ", Engine.Played.Where(n => n != music.clip.name)));
Console.WriteLine("Preloader shown: " + menu.preloader.gameObject.activeSelf);

menu.btnOpenSettings.onClick.Invoke();
Console.WriteLine("Settings shown after Settings: " + menu.SettingsPanel.activeSelf);
menu.btnCloseSettings.onClick.Invoke();
Console.WriteLine("Settings shown after Close: " + menu.SettingsPanel.activeSelf);

menu.btnPlay.onClick.Invoke();
// Play only asks for a load, and the new scene takes over at the end of a frame, so one more step
// runs before the scene name is read.
Engine.Step();
Console.WriteLine("Scene after Play: " + SceneManager.GetActiveScene().name);
Console.WriteLine("Errors: " + Engine.Errors.Count);

static T Add<T>(string name, Transform parent, bool active = true) where T : Component
{
    var go = new GameObject(name);
    go.SetActive(active);
    go.transform.SetParent(parent);
    // Every GameObject already has a Transform, so Add<Transform> returns that one instead of
    // adding a second.
    return go.GetComponent<T>() ?? go.AddComponent<T>();
}
