#define YSA_DEBUG
namespace RateMePlugin
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Purchasing;

	using FenveFen;
	
	[RequireComponent(typeof(AudioSource))]
	public class RateMeModule : MonoBehaviour
	{
		public const Scenes rate_scene = Scenes.RateMeScene;
		public static RateMeModule Instance;
		
		public bool scene_mode;
		
		public string ios_bundle_id = string.Empty;
		public string wp_bundle_id = string.Empty;
		
		public AudioClip snd_en;
		public AudioClip snd_fr;
		public AudioClip snd_pt;
		public AudioClip snd_ru;
		public AudioClip snd_sp;
		
		private int closed_val, negative_val, positive_val;
		
		private const float time_interval = 60f;
		private string closed_var = "RateMeModule:closed";
		private string negative_var = "RateMeModule:negative";
		private string positive_var = "RateMeModule:positive";
		
		private readonly string txt_en = "If you like to play with me, please rate me 5 Stars!";
		private readonly string txt_fr = "Si vous aimez jouer avec moi, se il vous plaît noter m'a 5 étoiles!";
		private readonly string txt_pt = "Se você gosta de jogar comigo, por favor classifique-me com 5 estrelas!";
		private readonly string txt_ru = "Если тебе понравилось со мной играть, пожалуйста поставь мне 5 звездочек!";
		private readonly string txt_sp = "Si te gusta jugar conmigo, por favor puntúame con 5 Estrellas!";
		
		private int negative_limit = 2;
		private int closed_limit = 3;
		
		private Scenes target_scene;
		private bool positive;
		private AudioSource src;
		private bool is_shown;
		private float last_time = -time_interval;
		
		private Dictionary<Languages.Language, LocalisedData> localised_data;
		
		public GameObject rate_me_panel;

		private string android_makret_app_url = "market://details?id=";
		private string ios_market_app_url = "itms-apps://itunes.apple.com/app/";
		private string wp_market_app_url = "ms-windows-store:navigate?appid=";
		
		private void InitialiseLocalisedData()
		{
			localised_data = new Dictionary<Languages.Language, LocalisedData>
			{
				{ Languages.Language.English, new LocalisedData(snd_en, txt_en) },
				{ Languages.Language.French, new LocalisedData(snd_fr, txt_fr) },
				{ Languages.Language.Portuguese, new LocalisedData(snd_pt, txt_pt) },
				{ Languages.Language.Russian, new LocalisedData(snd_ru, txt_ru) },
				{ Languages.Language.Spanish, new LocalisedData(snd_sp, txt_sp) }
			};
		}
		
		// MonoBehaviour methods and callbacks
		public void Awake()
		{
			if(Instance == null)
			{
				Instance = this;
				
				InitialiseLocalisedData();
				
				src = GetComponent<AudioSource>();
				if(src == null)
				{
					src = gameObject.AddComponent<AudioSource>();
				}
				
				DontDestroyOnLoad(gameObject);
				
				GetVariables();
			}
			else
			{
				Debug.LogWarning("RateMeModule: you have multiple instances of module in your scene");
				Destroy(gameObject);
			}
		}
		
		private Languages.Language GetLang()
		{
			Languages.Language gl = Languages.GetLanguage();
			switch(gl)
			{
				case Languages.Language.Russian:
				case Languages.Language.Ukrainian:
					gl = Languages.Language.Russian;
					break;
				default: break;
			}
			
			if(!localised_data.ContainsKey(gl))
			{
				gl = Languages.Language.English;
			}
			
			return gl;
		}
		
		public string GetLocalisedText()
		{
			return localised_data[GetLang()].txt;
		}
		
		public AudioClip GetLocalisedAudio()
		{
			return localised_data[GetLang()].audio;
		}
		
		private void GetVariables()
		{
			closed_val = GetVal(closed_var);
			negative_val = GetVal(negative_var);
			positive_val = GetVal(positive_var);
		}

		// playerprefs
		private int GetVal(string var)
		{
			return PlayerPrefs.GetInt(var, 0);
		}

		// playerprefs
		private void SetVal(string var, int val)
		{
			PlayerPrefs.SetInt(var, val);
			PlayerPrefs.Save();
		}

		public void OnDisable()
		{
			RateButtonScript.OnRateClicked -= OnRateClicked;
			CloseButton.OnClose -= OnClosed;
			StarScript.OnStarClicked -= OnStarClicked;
		}

		public void OnEnable()
		{
			RateButtonScript.OnRateClicked += OnRateClicked;
			CloseButton.OnClose += OnClosed;
			StarScript.OnStarClicked += OnStarClicked;
		}
		
		private void OnStarClicked(bool _positive, float x)
		{
			Debug.Log("OnStarClicked " + _positive);
			positive = _positive;
			if(positive)
			{
				OnRateClicked();
			}
		}

		private void OnClosed()
		{
			if(positive)
			{
				OnRateClicked();
			}
			else
			{
				closed_val += 1;
				SetVal(closed_var, closed_val);
				ShowDialogue(false);
			}
		}
		
		private void OnRateClicked()
		{
			if(positive)
			{
				positive_val += 1;
				SetVal(positive_var, positive_val);
				
				RateApplication();
			}
			else
			{
				negative_val += 1;
				SetVal(negative_var, negative_val);
			}
			
			ShowDialogue(false);
		}
		
		private void SaveTargetScene(Scenes scene)
		{
			target_scene = scene;
		}
		
		[ContextMenu("ForseShowDialogue")]
		private void ForseShow()
		{
			ShowDialogue(true, true);
		}
		
		public bool ShowDialogue(bool show = true, bool forse = false)
		{
			bool return_val = false;
			
			if(forse || !show || CanShow(Time.time))
			{
				if(show)
				{
					positive = false;
				}
				
				if(IsVisible())
				{
					last_time = Time.time;
				}
					
				is_shown = show;
				
				if(scene_mode)
				{
					if(show)
					{
						Scenes current_scene = SceneLoader.Instance.GetTargetScene();
						if(current_scene != Scenes.RateMeScene)
						{
							// save target scene to go to after rate dialogue
							SaveTargetScene(current_scene);
							// set target scene to rate_me_scene;
							SceneLoader.Instance.SetTargetScene(Scenes.RateMeScene);
							// go next with selected transition to rate_me_scene.
							return_val = true;
						}
						else
						{
							Debug.LogError("RateMeModule: Do not call transition to RateMeScene directly! Use RateMeModule.Instance.ShowDialogue() before normal transition to the scene you need. RateMeModule will override transition order itself");
						}
					}
					else
					{
						if(SceneLoader.Instance.GetCurrentScene() == Scenes.RateMeScene)
						{
							SceneLoader.Instance.SwitchToScene(target_scene);
							return_val = true;
						}
					}
				}
				
				if(!scene_mode)
				{
					ActivatePanel(show);
					return_val = true;
				}
				
				if(!show)
				{
					PlaySound(false);
				}
			}
			
			return return_val;
		}

		
		public void PlaySound(bool play)
		{
			if(play)
			{
				bool mute = !GameSettings.IsSoundsEnabled();
				
				src.clip = GetLocalisedAudio();
				src.mute = mute;
				src.Play();
			}
			else
			{
				src.Stop();
			}
		}

		public void PuauseAudio(bool pause)
		{
			if(pause)
			{
				src.Pause();
			}
			else
			{
				src.UnPause();
			}
		}

		// self activation
		private void ActivatePanel(bool show)
		{
			if(rate_me_panel != null)
			{
				rate_me_panel.SetActive(show);
			}
			else
			{
				Debug.LogError("RateMeModule: rate_me_panel not set");
			}
		}
		
		
		private bool CanShow(float t)
		{
			return IsOnline() && t - last_time >= time_interval && positive_val < 1 && negative_val < negative_limit && closed_val < closed_limit;
		}
		
		private bool IsOnline()
		{
			bool lan = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
			bool wan = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
			return lan || wan;
		}
		
		public bool IsVisible()
		{
			return is_shown;
		}
		
		public void RateApplication()
		{
			string app_alias = GetAppAlias();
			if(!string.IsNullOrEmpty(app_alias))
			{
				string url = GetAppMarketURL(app_alias);
				
				Debug.Log("RateMeDialogue: open URL=" + url);
				Application.OpenURL(url);
			}
			else
			{
				Debug.LogError("RateMeDialogue: package_name is empty");
			}
		}
		
		private string GetAppAlias()
		{
			string app_alias = string.Empty;
			#if UNITY_WP8 || UNITY_WINRT
				app_alias = wp_bundle_id;
			#elif UNITY_IPHONE
				app_alias = ios_bundle_id;
			#else
				app_alias = GetBundleID();
			#endif
			
			return app_alias;
		}
		
		private string GetAppMarketURL(string app_alias)
		{
			string url = string.Empty;
			#if UNITY_WP8 || UNITY_WINRT
				url = wp_market_app_url + app_alias;
			#elif UNITY_IPHONE
				url = ios_market_app_url + app_alias;
			#else
				url = android_makret_app_url + app_alias;
			#endif
			
			return url;
		}
		
		private static string GetBundleID()
		{
			return Application.bundleIdentifier;
		}
		
		public struct LocalisedData
		{
			public AudioClip audio;
			public string txt;
			
			public LocalisedData(AudioClip a, string t)
			{
				audio = a;
				txt = t;
			}
		}
	}
}
