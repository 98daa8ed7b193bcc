/*
 * Runs the main menu: it plays looping menu music, plays a rotating set of voice clips on a timer,
 * and handles cheat and test buttons that edit the shared Progress state. OnEnable wires the
 * buttons and the language-change handler, and OnDisable removes them. The catch buttons each put
 * one thief up as the current target and clear its caught and object-available flags. Start begins
 * the music and later loads the voice clips that Update cycles through. Language changes reload
 * those clips.
 */
using System;
using FenveFen;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = System.Random;
using System.Collections;
using System.Collections.Generic;

public class MainMenuController : MonoBehaviour
{

    public  Button reset, ShowReverd;
    /// <summary>
    /// Hidden when a rewarded ad reports completion.
    /// </summary>
    public GameObject obj;


	[Header ("Catch")]
	public Button btnCatchDog, btnCatchCat, btnCatchClown, btnCatchGiraffe, btnCatchRaccoon, btn5MiniGame, resetProgress;
	public GameObject testButton;

	string BackMusic="GameBackground";
	public List<AudioClip> Sounds = new List<AudioClip>();

	private AudioClip musicMenu;

	/// <summary>
	/// Everything added here is removed in OnDisable, so disabling and re-enabling does not stack
	/// duplicate click handlers.
	/// </summary>
	void OnEnable()
	{
		reset.onClick.AddListener (Reset);


		btnCatchDog.onClick.AddListener ( OnbtnCatchDogClick );
		btnCatchCat.onClick.AddListener ( OnbtnCatchCatClick);
		btnCatchClown.onClick.AddListener ( OnbtnCatchClownClick );
		btnCatchGiraffe.onClick.AddListener ( OnbtnCatchGiraffeClick );
		btn5MiniGame.onClick.AddListener ( Start5MiniGame );
		Languages.OnLangChange += Languages_OnLangChange;
        btnCatchRaccoon.onClick.AddListener(OnbtnCatchRaccoonClick);

        resetProgress.onClick.AddListener (ResetProgress);


    }

	void OnDisable()
	{
		reset.onClick.RemoveAllListeners ();
		btnCatchDog.onClick.RemoveAllListeners ();
		btnCatchCat.onClick.RemoveAllListeners ();
		btnCatchClown.onClick.RemoveAllListeners ();
		btnCatchGiraffe.onClick.RemoveAllListeners ();
		Languages.OnLangChange -= Languages_OnLangChange;

		btn5MiniGame.onClick.RemoveAllListeners ( );
        btnCatchRaccoon.onClick.RemoveAllListeners();
        resetProgress.onClick.RemoveAllListeners ();
    }

	/// <summary>
	/// Clears AudioConfig's language-specific audio and reloads the same eight clips Start loads,
	/// so the rotation in Update continues in the new language.
	/// </summary>
	void Languages_OnLangChange (Languages.Language lang)
	{
		AudioConfig.instance.ClearLan ();
		Sounds = AudioConfig.instance.GetSound ( new List<string> { "p-1", "p-2", "p-3", "p-4", "p-102", "p-103", "p-104", "p-105" } );
	}

    /// <summary>
    /// Makes the raccoon the current thief at index 4 and sets ViewStartingPoint_1's static cheat
    /// flag. It also clears the raccoon's caught and object-available flags and turns the tutorials
    /// off.
    /// </summary>
    void OnbtnCatchRaccoonClick()
    {

        ViewStartingPoint_1.catchCheat = true;

        Progress.game.InxThiefs = 4;
        Progress.game.thief = Thief.Raccoon.ToString();

        Progress.thiefs.GetThief(Progress.game.thief).Caught = false;
        Progress.thiefs.GetThief(Progress.game.thief).ObjectAvailable = false;

        OffTutorial();
    }

    void OnbtnCatchClownClick()
	{

		ViewStartingPoint_1.catchCheat = true;

		Progress.game.InxThiefs = 2;
		Progress.game.thief = Thief.Clown.ToString();

		Progress.thiefs.GetThief(Progress.game.thief).Caught = false;
		Progress.thiefs.GetThief(Progress.game.thief).ObjectAvailable = false;

		OffTutorial();
  	}

	/// <summary>
	/// This button selects Thief.Batman at index 1.
	/// </summary>
	void OnbtnCatchCatClick()
	{

		ViewStartingPoint_1.catchCheat = true;

		Progress.game.InxThiefs = 1;
		Progress.game.thief = Thief.Batman.ToString();

		Progress.thiefs.GetThief(Progress.game.thief).Caught = false;
		Progress.thiefs.GetThief(Progress.game.thief).ObjectAvailable = false;

		OffTutorial();

  	}

	void OnbtnCatchDogClick()
  	{
		ViewStartingPoint_1.catchCheat = true;

		Progress.game.InxThiefs = 0;
		Progress.game.thief = Thief.Dog.ToString();

 		Progress.thiefs.GetThief(Progress.game.thief).Caught = false;
		Progress.thiefs.GetThief(Progress.game.thief).ObjectAvailable = false;
  	}

	void Start5MiniGame()
	{
			ManagerGoogle.Instance.EnableAdmob ();

	}

	/// <summary>
	/// Besides selecting the giraffe at index 3, this also enables Admob before turning the
	/// tutorials off.
	/// </summary>
	void OnbtnCatchGiraffeClick()
	{
		ViewStartingPoint_1.catchCheat = true;

		Progress.game.InxThiefs = 3;
		Progress.game.thief = Thief.Giraffe.ToString();

		Progress.thiefs.GetThief(Progress.game.thief).Caught = false;
		Progress.thiefs.GetThief(Progress.game.thief).ObjectAvailable = false;

		ManagerGoogle.Instance.EnableAdmob ();

		OffTutorial();
  	}

	public void SetGame(int n)
	{
		Progress.miniGames.CurentMiniGames = n;
	}

	/// <summary>
	/// Disables Admob, marks the five thieves and Gold as bought, and makes each thief's object
	/// available.
	/// </summary>
	public void SetLype(int n)
	{
		ManagerGoogle.Instance.DisableAdmob ();
		Progress.shop.Batman.Bought = true;
		Progress.shop.Clown.Bought = true;
		Progress.shop.Dog.Bought = true;
		Progress.shop.Giraffe.Bought = true;
		Progress.shop.Raccoon.Bought = true;

		Progress.thiefs.Batman.ObjectAvailable = true;
		Progress.thiefs.Clown.ObjectAvailable = true;
		Progress.thiefs.Dog.ObjectAvailable = true;
		Progress.thiefs.Giraffe.ObjectAvailable = true;
		Progress.thiefs.Raccoon.ObjectAvailable = true;

		Progress.shop.Gold.Bought = true;


	}



	/// <summary>
	/// Sets the six tutorial flags and isGift to true. OnTutorail sets the same seven back to
	/// false.
	/// </summary>
	public void OffTutorial()
	{
		Progress.tutorial.isTutorialMiniGame1 = true;
		Progress.tutorial.isTutorialMiniGame2 = true;
		Progress.tutorial.isTutorialOffice = true;
		Progress.tutorial.isTutorialMiniGame4 = true;
		Progress.tutorial.isTutorialPlayVideo = true;
		Progress.tutorial.isTutorialShopReal = true;

		Progress.game.isGift = true;
	}
	void OnTutorail()
	{
		Progress.tutorial.isTutorialMiniGame1 = false;
		Progress.tutorial.isTutorialMiniGame2 = false;
		Progress.tutorial.isTutorialOffice = false;
		Progress.tutorial.isTutorialMiniGame4 = false;
		Progress.game.isGift = false;
  		Progress.tutorial.isTutorialPlayVideo = false;
		Progress.tutorial.isTutorialShopReal = false;
	}

	/// <summary>
	/// obj is hidden later by AdsInterop_OnRewardedCompleted once the ad reports completion.
	/// </summary>
	void Showreward()
	{
		AdsInterop.ShowRewarded (false);
		AdsInterop.OnRewardedCompleted += AdsInterop_OnRewardedCompleted;
	}

	void AdsInterop_OnRewardedCompleted ()
	{
		obj.SetActive (false);
	}

	public void Quickstart()
    {
		// Check if we have scene loader
		if (FenveFen.SceneLoader.Instance == null)
		{
			// Load the level directly
			SceneManager.LoadScene(Scenes.startingPoint_1.ToString());
 		}
		else
		{
			//  STANDARD LEVEL LOADING WHERE WE HAVE A SCENE LOADER
			// Load the selected level
			SceneLoader.Instance.SwitchToScene(FenveFen.Scenes.startingPoint_1);

		}
   	}


	/// <summary>
	/// Counts taps in i. Because i starts at 0 and is pre-incremented, the 15th tap and every later
	/// one show testButton and clear OfficeView.firstPhaze.
	/// </summary>
	void Reset()
    {
		if ((++i) >= 15)
		{
			testButton.SetActive (true);
			OfficeView.firstPhaze = false;
		}
    }
	int i = 0;

    /// <summary>
    /// Runs as a coroutine: the menu music starts in the first frame, and the voice clips are
    /// loaded five frames later.
    /// </summary>
    IEnumerator Start()
    {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		musicMenu =  AudioConfig.instance.GetMusic ("song_4");
		

		SFXManagerItemBase_PlayLoop tmp = 	SFXManager.Instance.PlayLoopAudio(PlayAudioType.Music, musicMenu, 0f, 0.0f);
		// The music loop plays at 70 percent volume.
		tmp.SetVolumePercentage (70);


		// Starting the timer at half of delay (5 of 10 seconds) makes the first voice clip play
		// about 5 seconds in rather than 10.
		t = delay / 2;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;



		Sounds = AudioConfig.instance.GetSound ( new List<string> { "p-1", "p-2", "p-3", "p-4", "p-102", "p-103", "p-104", "p-105" } );
	
    }
	public void ResetProgress()
	{
		Progress.ResetProgress ();
	}
	/// <summary>
	/// Seconds since the last voice clip, checked against delay in Update.
	/// </summary>
	float t;
	float delay = 10f;
	/// <summary>
	/// Index in Sounds of the next clip to play.
	/// </summary>
	int inx = 0;

	/// <summary>
	/// Each time t passes delay, plays Sounds[inx] and advances inx, wrapping to 0 after the last
	/// clip. With the eight clips that gives p-1 through p-105, then it starts over. Sounds must
	/// hold at least one clip when the timer fires.
	/// </summary>
	void Update ()
	{
		t += Time.deltaTime;
		if (t > delay) {
			SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, Sounds[inx++],0f);
			if (inx > Sounds.Count-1) {
				inx = 0;
			}
			t = 0;
		}
	}

}
