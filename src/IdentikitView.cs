/*
 * Runs the identikit mini-game screen. On enable it wires the panel, witness and end-of-play
 * events, loads the audio and the target photo, and shows the tutorial until it is dismissed. Each
 * panel reports a chosen name through CheckWin, which plays right or wrong clips, updates the
 * witness and re-enables the unsolved panels. Four correct panels end the game: the matching Thief
 * value is looked up and the win animation is shown after a delay. The later end-of-play event
 * records progress and shows the win panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using System;

public class IdentikitView : IdentikitModel
{

    public List<ScrollPanelItem> PanelItems;
    public RawImage photoWin;
    public MessageView message;
    private string NameWin;
    public GameObject Tutorial;
    public GameObject Cloud;
    private AudioClip StartGame;
    private AudioClip WinGame;
    private AudioClip RightS;
    private AudioClip WrongS;
    private AudioClip End;
    private float time;
    private AudioClip music;
    private AtlasCreator.Atlas[] atlass;
    private Texture2D tex;
    private Texture2D texture;
    /// <summary>
    /// inx and inx1 are rotating positions into Wrong and Right, so repeated answers cycle through
    /// their clips instead of replaying one.
    /// </summary>
    private int inx;
    private int inx1;
    private SFXManagerItemBase_PlayOnce tmp;
    private static Action pendingAction;


    public List<RawImage> flaskis = new List<RawImage>();

    private List<string> photonames = new List<string>();
    private List<Photo> photos = new List<Photo>();
    private List<AudioClip> Right = new List<AudioClip>();
    private List<AudioClip> Wrong = new List<AudioClip>();

    private Rect reck = new Rect();
    private Thief th = Thief.None;
    /// <summary>
    /// Panel numbers already solved; its size decides the win, and Unblock uses it to keep solved
    /// panels disabled.
    /// </summary>
    private List<int> panelWinn = new List<int>();

    /// <summary>
    /// Starts as an empty delegate so callers such as PanelItem can invoke it without a null check.
    /// </summary>
    public static Action OnTutorialOff = () => { };
    /// <summary>
    /// Static, so it is shared by all instances and OnEnable does not reset it; once cleared,
    /// neither debug key in Update fires again.
    /// </summary>
    public static bool one = true;
    private void OnEnable()
    {
        // Every subscription here has a matching removal in OnDisable, so a re-enabled view does
        // not receive events twice.
        WantedTop.OnEndPlay += newFinish;
        OnTutorialOff += Tutorialoff;

        foreach (ScrollPanelItem item in PanelItems)
        {
            item.OnCheckWin += CheckWin;
            item.OnBlock += blockPanel;
        }

        Whitness.OnWhitnessReady += Ready;

        Init();
    }
    void Ready()
    {
        // Fired by the witness once it is ready; this puts the witness in its idle stance.
        Whitness.OnСhangeStanWhitness(StanCharacter.idle);
    }
    private void OnDisable()
    {
        WantedTop.OnEndPlay -= newFinish;
        OnTutorialOff -= Tutorialoff;
        Whitness.OnWhitnessReady -= Ready;

        foreach (ScrollPanelItem item in PanelItems)
        {
            item.OnCheckWin -= CheckWin;
            item.OnBlock -= blockPanel;
        }

    }
    void Tutorialoff()
    {
        Progress.tutorial.isTutorialMiniGame1 = true;
        Tutorial.SetActive(false);
    }
    private void Init()
    {

        music = AudioConfig.instance.GetMusic("Loop 17 song_3");
        StartGame = AudioConfig.instance.GetSound("p-23");
        WinGame = AudioConfig.instance.GetSound("p-30");
        Right = AudioConfig.instance.GetSound(new List<string> { "p-27", "p-28", "p-29" });
        Wrong = AudioConfig.instance.GetSound(new List<string> { "p-24", "p-25", "p-26" });
        RightS = AudioConfig.instance.GetGameSound("P_13");
        WrongS = AudioConfig.instance.GetGameSound("P_14_2");
        End = AudioConfig.instance.GetGameSound("P_16");
        SFXManagerItemBase_PlayLoop audio;
        audio = SFXManager.Instance.PlayLoopAudio(PlayAudioType.Music, music, 0, 0);
        audio.SetVolumePercentage(70);
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, StartGame, 0);
        photos.AddRange(MostWantedConfig.instance.photos);
        for (int i = 0; i < photos.Count; i++)
        {
            photonames.Add(photos[i].Name);
        }
        // Progress.game.thief must match a configured photo name; otherwise Find returns null and
        // reading .photo throws.
        NameWin = Progress.game.thief;

        photoWin.texture = MostWantedConfig.instance.photos.Find(p => p.Name == NameWin).photo;

        if (!Progress.tutorial.isTutorialMiniGame1)
        {
            Tutorial.SetActive(true);
        }
    }

    void CheckWin(string name, int panel)
    {
        if (name == NameWin)
        {
            panelWinn.Add(panel);
            Unblock();
            // The fourth correct panel ends the game; earlier ones play one clip from Right plus
            // the RightS effect.
            if (panelWinn.Count == 4)
            {
                tmp = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, WinGame, 0);
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, End, 0);
                finishMiniGame_1();
            }
            else
            {
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, Right[inx1++], 0);
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, RightS, 0);
                // With three clips inx1 runs 0, 1, 2 and wraps back to 0 after the third right
                // answer.
                if (inx1 > Right.Count-1)
                {
                    inx1 = 0;
                }
            }
            WhithessMiniGama1.OnWhitness(true);
        }
        else
        {
            WhithessMiniGama1.OnWhitness(false);
            SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, Wrong[inx++], 0);
            SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, WrongS, 0);
            if (inx > Wrong.Count-1)
            {
                inx = 0;
            }
        }


    }

    private void Tmp_AudioPlayEnded()
    {
        tmp.AudioPlayEnded -= Tmp_AudioPlayEnded;

        finishMiniGame_1();
    }

    void Update()
    {
        time += Time.deltaTime;
        // GetKey is true on every frame the key is held, so the one flag is what limits each
        // shortcut to a single trigger.
        if (Input.GetKey(KeyCode.E) && one)
        {
            one = false;
            finishMiniGame_1();
        }

        if (Input.GetKey(KeyCode.R) && one)
        {
            one = false;
            var values = System.Enum.GetValues(typeof(Thief));
            foreach (Thief item in values)
            {
                if (item.ToString() == Progress.game.thief)
                {
                    PopUpWanted.OnPlayAnimWin(item);
                }
            }
        }
    }

    void finishMiniGame_1()
    {
        Cloud.SetActive(false);
        var values = System.Enum.GetValues(typeof(Thief));
        foreach (Thief item in values)
        {
            // Matches the enum by its name string; if no Thief name equals the saved thief, th
            // keeps its old value and Show is never scheduled.
            if (item.ToString() == Progress.game.thief)
            {
                th = item;
                // Invoke finds Show by its name string, so renaming Show silently stops the popup
                // from appearing.
                Invoke("Show", 1.2f);
            }
        }

    }
    void Show()
    {
        PopUpWanted.OnPlayAnimWin(th);
    }
    /// <summary>
    /// Handler for WantedTop.OnEndPlay: advances to the next mini-game and passes 1 and the elapsed
    /// time to the win panel.
    /// </summary>
    void newFinish()
    {
        Progress.miniGames.NextMiniGames();
        message.ShowPanelWin(1, time);
    }
    void newFinish1(float time = 0)
    {
        Progress.miniGames.NextMiniGames();
        message.ShowPanelWin(1, 0);

    }
    /// <summary>
    /// block is 1-based: block 2 enables only PanelItems[1] and disables all others, so only one
    /// panel can be worked at a time.
    /// </summary>
    void blockPanel(int block)
    {
        for (int i = 0; i < PanelItems.Count; i++)
        {
            if (i != block - 1)
            {
                PanelItems[i].enabled = false;
            }
            else
            {
                PanelItems[i].enabled = true;
            }
        }

    }
    void Unblock()
    {
        // Solved panels, those whose index is in panelWinn, stay disabled; every other panel is
        // enabled again after a correct answer.
        foreach (ScrollPanelItem item in PanelItems)
        {
            if (panelWinn.FindIndex(i => i == item.index) == -1)
            {
                item.enabled = true;
            }
            else
            {
                item.enabled = false;
            }

        }
    }
}
