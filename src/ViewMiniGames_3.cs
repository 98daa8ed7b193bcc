/*
 * Runs the third mini-game's scene. On enable it picks the trace set for the current thief, wires
 * every trace to the lypa and the shared list, and starts the music and the intro lines. The
 * static OnChangePositionCamera action shows the preloader. When Preloader.OnPreloaderShow fires,
 * the camera and lypa jump to the chosen screen and the puppy to the next start point, and the
 * preloader hides half a second later. FinishMiniGame3.OnFinish, or holding E, plays the finish
 * sound and advances to the next mini-game six seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Spine.Unity;
using DG.Tweening;
using UnityEngine;

public class ViewMiniGames_3 : MonoBehaviour
{
	public static Action<positionCamera> OnChangePositionCamera = b => { };
	public static Action<int> OnChangePositionPolismen = b => { };
	public MovePuppy puppy;
	public LypaMiniGame3 lypa;
	public Preloader preloader;
	public MessageView message;
	public GameObject Hint;
    private AudioClip music;
    private AudioClip startS1;
    private AudioClip startS2;
    private SFXManagerItemBase_PlayOnce a;
    private List<AudioClip> Sounds;
    private float t;
    [HideInInspector]
    public List<Trace> traces = new List<Trace>();
    public List<ListTraces> listTrases = new List<ListTraces>();
    private bool startmusi;
    private float delay = 10f;
    private AudioClip finish;
    private SFXManagerItemBase_PlayOnce tmpsoundd;
    private positionCamera posCam = positionCamera.none;
	private int inx = -1;
	void OnEnable()
    {
		OnChangePositionCamera += ChangePositionCamera;
        OnChangePositionPolismen += ChangePositionPolismen;
        Preloader.OnPreloaderShow += ShowPreloader;
        FinishMiniGame3.OnFinish += finishMiniGames;
		// Only a set whose object name equals Progress.game.thief is activated. If several match,
		// the last one's traces are kept; if none match, traces is left unchanged.
		foreach (var item in listTrases)
		{
			if(item.gameObject.name==Progress.game.thief)
			{
				item.gameObject.SetActive(true);
				traces=item.Trases;
			}
		}
		for (int i = 0; i < traces.Count; i++)
        {
            traces[i].lypa = lypa;
            traces[i].index = i;
            traces[i].trases = traces;
            
        }
        puppy.traces = traces;
        
        music = AudioConfig.instance.GetMusic("Loop 22 song");
        
        finish = AudioConfig.instance.GetGameSound("P_16");
        startS1 = AudioConfig.instance.GetSound("p-45");
        startS2 = AudioConfig.instance.GetSound("p-46");
        Sounds = AudioConfig.instance.GetSound(new List<string>() { "p-1", "p-2", "p-3", "p-4", "p-102", "p-103", "p-104", "p-105" });
        SFXManagerItemBase_PlayLoop soundLoop = SFXManager.Instance.PlayLoopAudio(PlayAudioType.Music, music);
        soundLoop.SetVolumePercentage(70);
        a = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, startS1);
        // When the first intro line ends, its handler unsubscribes, plays the second line at 0.5
        // and turns on the random ambient lines.
        a.AudioPlayEnded += A_AudioPlayEnded;

        lypa.view = this;
		// Since t starts at 2, the first random line comes 8 s after startmusi turns on.
		t = 2;
    }

    private void A_AudioPlayEnded()
    {
        a.AudioPlayEnded -= A_AudioPlayEnded;
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, startS2,0.5f);
        startmusi = true;
    }

    IEnumerator Start()
    {
        Hint.SetActive(true);
        yield return new WaitForSeconds(2.2f);
        Hint.SetActive(false);
    }

	void OnDisable()
    {
        OnChangePositionCamera -= ChangePositionCamera;
        OnChangePositionPolismen -= ChangePositionPolismen;
        Preloader.OnPreloaderShow -= ShowPreloader;
        FinishMiniGame3.OnFinish -= finishMiniGames;
    }
   
    private void finishMiniGames()
    {
        // The ambient line that may still be playing is stopped before the finish sound.
        if (tmpsoundd != null)
            tmpsoundd.Dectivate();
       
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, finish);
        startmusi = false;
        // The E key can no longer finish the game a second time.
        one = false;
        // Finish is invoked by name after 6 s of scaled time.
        Invoke("Finish",6);
    }

    private bool one = true;
    private void Finish()
    {
        Progress.miniGames.NextMiniGames();
        message.ShowPanelWin(3, 2);
    }
    void Update()
    {
        if (startmusi)
        {
            t += Time.deltaTime;
            if (t > delay)
            {
                // Each pick draws from all eight clips, and the handle is kept so finishMiniGames
                // can stop it.
                tmpsoundd = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, Sounds[UnityEngine.Random.Range(0, Sounds.Count)]);
                // The integer Random.Range gives 0 to 4, so later lines come every 6 to 10
                // seconds.
                t = UnityEngine.Random.Range(0, 5);
            }
            
        }
        if(Input.GetKey(KeyCode.E))
        { 
            if(one)
            {
                one = false;
                finishMiniGames();
            }
        }
    }
    private void ShowPreloader()
    {
		// Up screens put the camera at y 8 and down screens at y 0. Columns sit at x 0 and 12.8,
		// and the lypa gets a matching offset inside each screen.
		switch (posCam)
		{
			case positionCamera.up_1:
			{
				Camera.main.transform.position=new Vector3(0, 8, -10);
				lypa.transform.position=new Vector3(4.57f, 5.24f, 0);
			}
			break;
			case positionCamera.up_2:
			{
				Camera.main.transform.position=new Vector3(12.8f, 8, -10);
				lypa.transform.position=new Vector3(17.06f, 5.24f,0 );
			}
			break;
			case positionCamera.Down_1:
			{
				Camera.main.transform.position=new Vector3(0, 0, -10);
				lypa.transform.position=new Vector3(4.57f, -2.8f,0 );

			}
			break;
			case positionCamera.Down_2:
			{
				Camera.main.transform.position=new Vector3(12.8f, 0, -10);
				lypa.transform.position=new Vector3(17.06f, -2.8f, 0);
			}
			break;
			default:
			break;
		}
		// The scan starts at the index set through OnChangePositionPolismen. It calls SetTrace on
		// each trace up to and including the first start point, where the puppy is placed.
		for (int i = inx; i < traces.Count; i++)
        {
            traces[i].SetTrace();
            if (traces[i].startPoint)
            {
                puppy.transform.position = traces[i].transform.position;
                break;
            }
        }
        // Hide runs half a second later. It clears MovePuppy's static MaxMove and move flags
        // before the preloader goes away.
        Invoke("Hide", 0.5f);
    }
    private void Hide()
    {
        MovePuppy.MaxMove = false;
        MovePuppy.move = false;
        preloader.HidePreloader();

    }
    private void ChangePositionPolismen(int index)
    {
        this.inx = index;
    }
    private void ChangePositionCamera(positionCamera pos)
    {
	    // This only records the target screen and shows the preloader; the camera moves later, in
	    // ShowPreloader.
	    posCam = pos;
	    this.preloader.gameObject.SetActive(true);
	    this.preloader.ShowPreloader();
    }
}
