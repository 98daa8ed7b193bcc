/*
 * Loads audio clips from Resources on first request and caches them by name in three static
 * dictionaries: voice clips per language, game sounds and music. The getters return a cached clip,
 * or call LoadSoundByName to store it and then read it back. Build each path as a root folder, an
 * optional subfolder and the name, and put voice clips under a folder named after the current
 * language. A name that Resources cannot load as an AudioClip is cached as null, so later requests
 * return null without loading again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioConfig
{

	static Dictionary<string,AudioClip> language_sounds;
	static Dictionary<string, AudioClip> nonlanguage_sounds;
	static Dictionary<string, AudioClip> musics;

	static AudioConfig _instance;

	/// <summary>
	/// Creates the three caches together with the instance on first read, so the static
	/// dictionaries stay null until some caller reads instance.
	/// </summary>
	public static AudioConfig instance
	{
		get	{ 
			if (_instance == null) 
			{
				nonlanguage_sounds = new Dictionary<string, AudioClip>();
				language_sounds = new Dictionary<string, AudioClip>();
				musics = new  Dictionary<string, AudioClip>();
				_instance = new AudioConfig ();
			}
			return _instance; 
		}
	}

	static string multilanguage_path = "Sounds/MultiLanguage/";
	static string nonlanguage_path = "Sounds/NonLanguage/";
	static string music_path = "Sounds/Music/";

	/// <summary>
	/// Empties only the voice cache, so each voice clip is loaded again from the current language's
	/// folder on its next request. Game sounds and music stay cached.
	/// </summary>
	public void ClearLan ()
	{
		language_sounds.Clear();	
	}

	public AudioClip GetMusic (string audioName)
	{
		if (musics != null && musics.ContainsKey(audioName))
		{
			return musics[audioName];
		}
		else
		{
			// Loads into musics with no subfolder; the lookup below then returns whatever was
			// stored.
			LoadSoundByName (audioName, true, string.Empty, true);
			return musics [audioName];
		}		
	}

	//Старый вариант, начитывает все в вашей локализации из переданного листа
	public AudioClip GetSound(string audioName)
	{	
		if (language_sounds != null && language_sounds.ContainsKey(audioName)) 
		{
			return language_sounds[audioName];
		} 
		else 
		{
			LoadSoundByName(audioName);
			return language_sounds[audioName];
		}		
	}
	
	/// <summary>
	/// Missing names are loaded before being added, so the result keeps the order of names and a
	/// repeated name reuses the first load.
	/// </summary>
	public List<AudioClip> GetSound(List<string> names)
	{
		List<AudioClip> sound = new List<AudioClip>();
		
		foreach (string n in names)
		{
			if (language_sounds != null && language_sounds.ContainsKey(n))
			{
				sound.Add(language_sounds[n]);
			}
			else
			{
				LoadSoundByName(n);
				sound.Add(language_sounds[n]);
			}
		}
		
		return sound;
	}

	public AudioClip GetGameSound(string audioName)
	{
		if (nonlanguage_sounds != null && nonlanguage_sounds.ContainsKey(audioName)) 
		{
			return nonlanguage_sounds[audioName];
		}
		else 
		{
			LoadSoundByName(audioName, false);
			return nonlanguage_sounds[audioName];
		}
	}

	public List<AudioClip> GetGameSound(List<string> names)
	{
		List<AudioClip> sound = new List<AudioClip>();
		
		foreach (string n in names)
		{
			if (nonlanguage_sounds != null && nonlanguage_sounds.ContainsKey(n))
			{
				sound.Add(nonlanguage_sounds[n]);
			}
			else
			{
				LoadSoundByName(n, false);
				sound.Add(nonlanguage_sounds[n]);
			}
		}
		
		return sound;
	}

	//Загружает аудиофайл по имени, music - флаг загрузки музыкального файла.

	public void LoadSoundByName(string name, bool multilanguage = true, string folder = "", bool music = false)
	{
		// The music flag takes precedence over multilanguage. Dictionary.Add throws if the name is
		// already cached, so callers must check ContainsKey first, as the getters here do.
		if (music) 
		{
			string path = GetPath(music_path, name, folder);
			AudioClip sound = Resources.Load (path) as AudioClip;			
			musics.Add (name, sound);
			return;
		} 

		if (multilanguage)
		{
		    // The language enum's text names the subfolder, giving for example
		    // Sounds/MultiLanguage/Russian/name. A value that prints as "0" uses Russian instead.
		    string lan = Languages.GetLanguage().ToString();
            if (lan == "0")
                lan = Languages.Language.Russian.ToString();
			string path = GetPath (multilanguage_path + lan + "/", name, folder);
			AudioClip sound = Resources.Load(path) as AudioClip;
			language_sounds.Add(name, sound);
		} 
		else 
		{
			string path = GetPath(nonlanguage_path, name, folder);
			AudioClip sound = Resources.Load(path) as AudioClip;
			nonlanguage_sounds.Add(name, sound);
		}
	}

	/// <summary>
	/// With root "Sounds/Music/", folder "Map" and name "theme" this returns
	/// "Sounds/Music/Map/theme"; an empty folder leaves out the middle part.
	/// </summary>
	private string GetPath(string root, string name, string folder)
	{
		string path = root;  
		
		if (folder != string.Empty)
		{
            path += folder + "/";
		}
		
		path += name;
		    
        return path;
	}

}
