/*
 * Runs the second mini-game: it picks the evidence set and decoration whose GameObject names match
 * Progress.game.thief, wires each evidence item to the magnifier and to CheckWin, and starts the
 * music, a start sound and a countdown timer. Each found item either plays the next praise
 * sequence or, once all are found, stops the timer and begins the ending chain. That chain shows
 * the preloader, swaps in the preview, hides the preloader, waits for the character, then shows
 * the win panel. A hint points at a random unfound item after idle time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FenveFen;
using DG.Tweening;

public class ViewMiniGames_2 : MonoBehaviour {
    public MessageView message;

    public Timer timer;

    public Text txtCountTraceFinded;
    public Text txtCountTracetotal;

    private List<ItemEvidenceMain> itemEvidences = new List<ItemEvidenceMain>();

    private AudioClip start;
    private AudioClip end;

    [SerializeField]
    public List<ListEvidences> ListsEvidences = new List<ListEvidences>();
    public LupaMain lypa;
    public List<GameObject> fanElemens = new List<GameObject>();

    public GameObject Tutorial;
    AudioClip music;

    public float timeLeftHint;
    public Spine.Unity.SkeletonAnimation Hint;
    public float timeShowHint = 15;

    private List<AudioClip> WinEvidebces = new List<AudioClip>();
    private bool showHint;
    private SFXManagerItemBase_PlayOnce tmp;
    


    [Header("Preview o_O")]
    public GameObject preview;
    public Preloader preloader;
    public FinishShowMini_2 finishShowMini_2;
    private int countTrace;

    private bool finis;
    public static bool playSoundWinFinded = true;
    private SFXManagerItemBase_PlaySequence gs;
    public List<GameObject> offGameObjects = new List<GameObject>();

    private bool one = true;
    private void Start() {
        music = AudioConfig.instance.GetMusic("Loop 10 song_2");
        WinEvidebces = AudioConfig.instance.GetSound(new List<string>() { "p-39", "p-40", "p-41" });
        start = AudioConfig.instance.GetSound("p-35");
        end = AudioConfig.instance.GetSound("p-43");
        EndFinish = AudioConfig.instance.GetGameSound("P_16");

        var s = SFXManager.Instance.PlayLoopAudio(PlayAudioType.Music, music);
        s.SetVolumePercentage(70);

        int num = -1;
    
        for (int i = 0; i < ListsEvidences.Count; i++) {
            if (ListsEvidences[i].gameObject.name == Progress.game.thief) {
                num = i;
                break;
            }
        }

        for (int i = 0; i < fanElemens.Count; i++) {
            if (fanElemens[i].gameObject.name == Progress.game.thief) {
                fanElemens[i].gameObject.SetActive(true);
                break;
            }
        }
      
        itemEvidences = ListsEvidences[num].itemEvidences;
        ListsEvidences[num].gameObject.SetActive(true);
        countTrace = ListsEvidences[num].itemEvidences.Count;
        txtCountTracetotal.text = countTrace.ToString();

        foreach (var item in ListsEvidences[num].itemEvidences) {
            item.OnFinish += CheckWin;
            item.OnFinded += Finded;
            item.lypa = lypa;
            item.Init(Progress.game.thief);
            item.gameObject.SetActive(true);
        }


        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, start);
        timeLeftHint = timeShowHint;
        // The time limit comes from the second entry of the mini-game config.
        timer.Init(MiniGamesConfic.instance.Minigames[1].MaxTime);
        timer.StartTimer();
        timer.OnTimerFinish += TimerFinish;
       
    }

    /// <summary>
    /// Unsubscribes the same handlers Start attached, so a disabled view stops receiving item and
    /// timer events.
    /// </summary>
    private void OnDisable() {
        foreach (var item in itemEvidences) {
            item.OnFinish -= CheckWin;
            item.OnFinded -= Finded;
        }
        timer.OnTimerFinish -= TimerFinish;
    }

    private void OnBtnBackClick() {
        GameManager.instance.LoadScene(myScene.startingPoint_1);
    }
    /// <summary>
    /// Any find restarts the hint countdown.
    /// </summary>
    private void Finded() {
        timeLeftHint = timeShowHint; 
    }
    /// <summary>
    /// Recounts finished items on every call, so items set to Finish by EndGame are counted too.
    /// </summary>
    private void CheckWin() {
        timeLeftHint = timeShowHint;
        int count = 0;
        foreach (var item in itemEvidences) {
            if (item.stan==ItemEvidenceMain.Stan.Finish) {
                count++;
            }
        }

        txtCountTraceFinded.text = count.ToString();
            if (count == countTrace) {
            SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, EndFinish);
            if (tmp != null) {
                tmp.AudioPlayEnded += Tmp_AudioPlayEnded;
            }
            
            EndShow();
            timer.StopTimer();
            
        } else {
            PlaySoundWinFindet();
        }
    }


    /// <summary>
    /// Marks every item finished and makes its footprints fully opaque, then lets CheckWin take the
    /// win path.
    /// </summary>
    public void EndGame() {
        foreach (var item in itemEvidences) {
            item.stan = ItemEvidenceMain.Stan.Finish;
            foreach (var f in item.footprint) {
                f.color = new Color(f.color.r, f.color.g, f.color.b, 1f);
            }

        }
        CheckWin();
    }


    public AudioClip EndFinish { get; private set; }
    // Update is called once per frame
    void Update() {
        // Once the ending starts, neither the E key nor the hint countdown runs.
        if (finis) {
            return;
        }
        // Holding E ends the game once; one blocks repeats on later frames.
        if (Input.GetKey(KeyCode.E) && one) {
            one = false;
            EndGame();
        }
        // Counts down only after the second mini-game's tutorial is marked done.
        if (timeLeftHint >= 0) {
            if ( Progress.tutorial.isTutorialMiniGame2) {
                timeLeftHint -= Time.deltaTime;
            }
            
        } else if (!showHint) {

            ShowHint();
        }
    }

    private void HideHint() {

        Hint.gameObject.SetActive(false);
        showHint = false;
        timeLeftHint = timeShowHint;
    }

    /// <summary>
    /// HideHint is scheduled before a target is chosen, so the countdown restarts after 2.2 seconds
    /// even when no unfinished item is found.
    /// </summary>
    private void ShowHint() {
        Invoke("HideHint", 2.2f);
        showHint = true;

        int num = 0;
        // i runs from 0 to 25 and is incremented inside the body, so up to 26 random picks are
        // tried; on the 23rd pick the indices of unfinished items are logged.
        for (int i = 0; i <= 25; ) {
            if (++i==23) {
                for (int u = 0; u < itemEvidences.Count; u++) {
                    if (itemEvidences[u].stan!=ItemEvidenceMain.Stan.Finish) {
                        Debug.Log(u);
                    }

                }
            }
            num = UnityEngine.Random.Range(0, itemEvidences.Count);
            if (itemEvidences[num].stan != ItemEvidenceMain.Stan.Finish) {
                Hint.transform.position = itemEvidences[num].transform.position;
                Utils.SetSpineAnimation(Hint, "MagnifyTut", string.Empty, true, 0, 0);
                Hint.gameObject.SetActive(true);
                break;
            }
        }
        
    }

    private int inx;
    private void OnBtnBackMenu() {
        GameManager.instance.LoadScene(myScene.startingPoint_1);
    }

    /// <summary>
    /// A static flag lets only one praise sequence play at a time and also blocks LupaMain's found
    /// clip; each sequence is one of three clips in turn followed by p-118, e.g. inx 2 plays the
    /// third clip and wraps to 0.
    /// </summary>
    public void PlaySoundWinFindet() {
        if (playSoundWinFinded) {
            var a = new AudioClip[] { WinEvidebces[inx++], AudioConfig.instance.GetSound("p-118") };
            playSoundWinFinded = false;
            gs = SFXManager.Instance.PlayAudioSequence(PlayAudioType.Sound, a);
            gs.AudioPlayEnded += A_AudioPlayEnded;
  
            if (inx > WinEvidebces.Count - 1) {
                inx = 0;
            }
        }
    }

    private void A_AudioPlayEnded() {
        playSoundWinFinded = true;
        gs.AudioPlayEnded -= A_AudioPlayEnded;
    }

    private void Tmp_AudioPlayEnded() {
        tmp.AudioPlayEnded -= Tmp_AudioPlayEnded;
    }


    private void EndShow() {
        
            finishMiniGame_2();
        
    }

    /// <summary>
    /// finis stops Update, and the ending chain starts 3.5 seconds later.
    /// </summary>
    private void finishMiniGame_2() {
        finis = true;
        Invoke("ShowPre",3.5f);
    }

    /// <summary>
    /// Each step subscribes the next handler, which removes itself on its first call, so every step
    /// runs once per ending.
    /// </summary>
    private void ShowPre() {
        preloader.ShowPreloader();
        Preloader.OnPreloaderShow += ShowPreloader;
    }

    private void ShowPreloader() {
        Preloader.OnPreloaderShow -= ShowPreloader;
        preview.SetActive(true);
        foreach (var item in offGameObjects) {
            item.SetActive(false);
        }
        preloader.HidePreloader();
        Preloader.OnPreloaderHide += HidePreloader;
    }

    private void HidePreloader() {
        Preloader.OnPreloaderHide -= HidePreloader;
        Character.OnСhangeStanCharacter(StanCharacter.IdleAndCloud);
        Character.OnCharacterReady += CharacterReady;
    }

    private void CharacterReady() {
        Character.OnCharacterReady -= CharacterReady;
        // The win panel gets the timer's total time, while a timeout passes 0.
        message.ShowPanelWin(2, timer.totalTime);
        Progress.miniGames.NextMiniGames();
    }

    /// <summary>
    /// Running out of time still shows the win panel, with time 0, and advances to the next
    /// mini-game.
    /// </summary>
    private void TimerFinish(float t) {
        MakedPhotoItemsActivator.OnStop();
        message.ShowPanelWin(2,0);
        Progress.miniGames.NextMiniGames();

    }

   
}
