/*
 * Plays the end-of-chase scene for the thief named in Progress.game.thief. Awake activates that
 * thief's object, takes its skeleton, reads whether it was caught, and activates the DogWin or
 * DogFail police object. Start then sets the thief's Spine animation and runs one timed coroutine
 * chosen by thief and outcome. Each coroutine drives the Character state-change event, changes
 * police animations or skins, and finally activates the win or fail message. When that message
 * raises OnNeedDeactivate, EndGame advances the mini-games and loads the Office scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using FenveFen;
using Spine;

public class ThiefsEnd : MonoBehaviour
{
    /// <summary>
    /// Starts as an empty delegate so invoking it with no subscribers does nothing; each enabled
    /// instance adds AnimationPlay.
    /// </summary>
    public static System.Action OnPlayAnim = () => {

    };

    public UiOffenderCaughtMessage winMessage;
    public UiOffenderCaughtMessage FailMessage;
    public List<GameObject> thiefs;
    public List<GameObject> polismen;

    /// <summary>
    /// Skeleton of the active thief, set in Awake and used by Play, EvenyEnd and the win and fail
    /// branches.
    /// </summary>
    SkeletonAnimation anim;

    public SkeletonAnimation animPolismenWin;
    public SkeletonAnimation animPolismenFail;
    public GameObject GreenSmoke;

    /// <summary>
    /// True when the current thief is marked Caught in progress; it selects every win or fail
    /// branch.
    /// </summary>
    bool win;

    void OnEnable()
    {
        // Both messages end in EndGame, so whichever one is shown closes the scene.
        winMessage.OnNeedDeactivate += WinMessage_OnNeedDeactivate;
        FailMessage.OnNeedDeactivate += FailMessage_OnNeedDeactivate;
        OnPlayAnim += AnimationPlay;
    }

    void OnDisable()
    {
        // Mirrors OnEnable so a disabled instance no longer reacts to the messages or the static
        // event.
        FailMessage.OnNeedDeactivate -= FailMessage_OnNeedDeactivate;
        winMessage.OnNeedDeactivate -= WinMessage_OnNeedDeactivate;
        OnPlayAnim -= AnimationPlay;
    }

    void Awake()
    {
        // The thiefs list must hold an object named exactly as Progress.game.thief, or Find
        // returns null here.
        thiefs.Find((i) => i.gameObject.name == Progress.game.thief).SetActive(true);
        
        if (anim == null)
        {
            // Looks up the same object as above and is only reached while anim is still unset.
            anim = thiefs.Find((i)=> i.gameObject.name == Progress.game.thief).GetComponent<SkeletonAnimation>();
        }
        win = Progress.thiefs.GetThief(Progress.game.thief).Caught;

        if (win)
        {
            // Police objects are found by the literal names DogWin and DogFail; Format just joins
            // the two parts.
            polismen.Find((i) => i.gameObject.name == string.Format("{0}{1}", "Dog", "Win")).SetActive(true);
        }
        else
        {
            polismen.Find((i) => i.gameObject.name == string.Format("{0}{1}", "Dog", "Fail")).SetActive(true);
        }
    }

    void Start()
    {
        // Runs in Start so that Awake has already set anim and win.
        Play();
    }

    public void AnimationPlay()
    {
    }

    void Play()
    {
        // EvenyEnd receives every Spine event from the thief's animation state and reacts by event
        // name.
        anim.state.Event += EvenyEnd; 

        if (win)
        {
            // A value outside these five cases starts no coroutine, so this component activates no
            // message.
            switch (Utils.GetCurrentThiefs())
            {
                case Thief.Clown:
                    {
                        Utils.SetSpineAnimation(anim, "Cath", "IdleSitting", false, 0, 0);
                        StartCoroutine(PlayWinClown());
                    }

                    break;
                case Thief.Raccoon:
                    {
                        // The Raccoon win is the only case that keeps the thief's current
                        // animation instead of setting one.
                        StartCoroutine(PlayWinRaccoon());
                    }

                    break;
                case Thief.Batman:
                    {
                        Utils.SetSpineAnimation(anim, "Cath", string.Empty, false, 0, 0);
                        StartCoroutine(PlayWinCat());
                    }

                    break;
                case Thief.Giraffe:
                    {
                        Utils.SetSpineAnimation(anim, "Cath", "Idle", false, 0, 0);
                        StartCoroutine(PlayWinGiraffe());
                    }

                    break;
                case Thief.Dog:
                    {
                        Utils.SetSpineAnimation(anim, "Cath", string.Empty, false, 0, 0);
                        StartCoroutine(PlayWinDog());
                    }

                    break;
            }
        }
        else
        {
            switch (Utils.GetCurrentThiefs())
            {
                case Thief.Clown:
                    {
                        Utils.SetSpineAnimation(anim, "Escape", "Idle", false, 0, 0);
                        StartCoroutine(PlayFailClown());
                    }
                    break;
                case Thief.Raccoon:
                    {
                        Utils.SetSpineAnimation(anim, "Escape", string.Empty, false, 0, 0);
                        StartCoroutine(PlayFailRaccoon());
                    }
                    break;
                case Thief.Batman:
                    {
                        Utils.SetSpineAnimation(anim, "Escape", string.Empty, false, 0, 0);
                        StartCoroutine(PlayFailCat());
                    }
                    break;
                case Thief.Giraffe:
                    {
                        Utils.SetSpineAnimation(anim, "Escape", "Hypnosis", false, 0, 0);
                        StartCoroutine(PlayFailGiraffe());
                    }
                    break;
                case Thief.Dog:
                    {
                        Utils.SetSpineAnimation(anim, "Escape", string.Empty, false, 0, 0);
                        StartCoroutine(PlayFailDog());
                    }
                    break;
            }
        }

    }

    void EvenyEnd(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // Names are compared exactly, and unlisted events are ignored.
        if(e.data.name == "EscapeStopAnim")
        {
            thiefs.Find((i) => i.gameObject.name == Progress.game.thief).SetActive(false);
        }
        else if(e.data.name == "CatchStopAnim")
        {
            // Fires for every thief, but only Batman and Dog also switch the thief's animation.
            Character.OnСhangeStanCharacter.Invoke(StanCharacter.Happy);
            
            switch (Utils.GetCurrentThiefs())
            {
                case Thief.Clown:
                    break;
                case Thief.Raccoon:
                    break;
                case Thief.Batman:
                    {
                        Utils.SetSpineAnimation(anim, "IdleCatchMove", string.Empty, false, 0, 0);
                    }
                    break;
                case Thief.Giraffe:
                    break;
                case Thief.Dog:
                    {
                        Utils.SetSpineAnimation(anim, "Idle", string.Empty, false, 0, 0);
                    }
                    break;
            }
        }
        else if (e.data.name == "BoomSound")
        {
            SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetGameSound("Р_37"));
        }
    }

    /// <summary>
    /// Dog fail: the walk starts at once, the fail jump at 3.5 s and the message at 9 s.
    /// </summary>
    IEnumerator PlayFailDog()
    {
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.IdleToWalk);
        yield return new WaitForSeconds(3.5f);
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.JumpFail);
        yield return new WaitForSeconds(5.5f);
        FailMessage.Activate();
    }

    /// <summary>
    /// Dog win: at 0.5 s the winning police skeleton gets the Awl skin and the throw starts. Idle
    /// and the message follow at 4.3 s.
    /// </summary>
    IEnumerator PlayWinDog()
    {
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.IdleToWalk);
        yield return new WaitForSeconds(0.5f);
        animPolismenWin.Skeleton.SetSkin(animPolismenWin.Skeleton.data.FindSkin("Awl"));
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.Throw);
        yield return new WaitForSeconds(3.8f);
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.idle);
        winMessage.Activate();
    }

    /// <summary>
    /// Clown fail: walk at 0.3 s, idle at 1.9 s, green smoke at 2.6 s, sad police at 3.1 s, message
    /// at 5.6 s.
    /// </summary>
    IEnumerator PlayFailClown()
    {
        yield return new WaitForSeconds(0.3f);
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.IdleToWalk);
        yield return new WaitForSeconds(1.6f);
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.idle);
        yield return new WaitForSeconds(0.7f);
        GreenSmoke.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        Utils.SetSpineAnimation(animPolismenFail, "VsPandaSad", string.Empty, false, 0, 0);
        yield return new WaitForSeconds(2.5f);
        FailMessage.Activate();
    }

    /// <summary>
    /// Clown win: the first two waits add up to 2.3 s before the smoke, then happy police at 2.7 s
    /// and the message at 5.2 s.
    /// </summary>
    IEnumerator PlayWinClown()
    {
        yield return new WaitForSeconds(0.3f);

        yield return new WaitForSeconds(2f);
        GreenSmoke.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        Utils.SetSpineAnimation(animPolismenWin, "VsPandaHappy", string.Empty, false, 0, 0);
        yield return new WaitForSeconds(2.5f);
        winMessage.Activate();
    }

    /// <summary>
    /// Giraffe fail: walk at 0.3 s, idle at 2.3 s, sad police at 4.3 s, message at 7.8 s.
    /// </summary>
    IEnumerator PlayFailGiraffe()
    {
        yield return new WaitForSeconds(0.3f);
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.IdleToWalk);
        yield return new WaitForSeconds(2f);
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.idle);
        yield return new WaitForSeconds(2f);
        Utils.SetSpineAnimation(animPolismenFail, "VsGiraffeSad", string.Empty, false, 0, 0);
        yield return new WaitForSeconds(3.5f);
        FailMessage.Activate();
    }

    /// <summary>
    /// Giraffe win: walk at 0.3 s, idle at 0.8 s, happy police at 3.2 s, message at 9.7 s.
    /// </summary>
    IEnumerator PlayWinGiraffe()
    {
        yield return new WaitForSeconds(0.3f);
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.IdleToWalk);
        yield return new WaitForSeconds(0.5f);
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.idle);
        yield return new WaitForSeconds(2.4f);
        Utils.SetSpineAnimation(animPolismenWin, "VsGiraffeHappy", "Idle", false, 0, 0);
        yield return new WaitForSeconds(6.5f);
        winMessage.Activate();
    }

    /// <summary>
    /// Cat fail: walk at once, fail jump at 4 s, message at 9.5 s.
    /// </summary>
    IEnumerator PlayFailCat()
    {
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.IdleToWalk);
        yield return new WaitForSeconds(4f);
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.JumpFail);
        yield return new WaitForSeconds(5.5f);
        FailMessage.Activate();
    }

    /// <summary>
    /// Cat win: the Grid skin and the throw start at once; idle and the message follow at 4.7 s.
    /// </summary>
    IEnumerator PlayWinCat()
    {
        animPolismenWin.Skeleton.SetSkin(animPolismenWin.Skeleton.data.FindSkin("Grid"));
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.Throw);
        yield return new WaitForSeconds(4.7f);
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.idle);
        winMessage.Activate();
    }

    /// <summary>
    /// Raccoon fail: idle at 3.5 s, sad police at 3.7 s, message at 9.2 s.
    /// </summary>
    IEnumerator PlayFailRaccoon()
    {
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.IdleToWalk);
        yield return new WaitForSeconds(3.5f);
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.idle);
        yield return new WaitForSeconds(0.2f);
        Utils.SetSpineAnimation(animPolismenFail, "VsRacconSad", "Idle", false, 0, 0);
        yield return new WaitForSeconds(5.5f);
        FailMessage.Activate();
    }

    /// <summary>
    /// Raccoon win: idle at 2 s, happy police at 3.5 s, message at 5 s.
    /// </summary>
    IEnumerator PlayWinRaccoon()
    {
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.IdleToWalk);
        yield return new WaitForSeconds(2f);
        Character.OnСhangeStanCharacter.Invoke(StanCharacter.idle);
        yield return new WaitForSeconds(1.5f);
        Utils.SetSpineAnimation(animPolismenWin, "Happy", "Idle", false, 0, 0);
        yield return new WaitForSeconds(1.5f);
        winMessage.Activate();
    }

    private void FailMessage_OnNeedDeactivate()
    {
        EndGame();
    }

    private void WinMessage_OnNeedDeactivate()
    {
        EndGame();
    }

    /// <summary>
    /// Spends one Silver when the count is above 0 and refreshes the star panel; otherwise returns
    /// false with no change.
    /// </summary>
    bool IsLype()
    {
        if(Progress.shop.Silver.count > 0)
        {
            Progress.shop.Silver.count--;
            PanelLype.OnUpdateStars();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Advances the mini-game sequence first. Without a SceneLoader instance it loads Office by its
    /// enum name, otherwise it goes through the loader.
    /// </summary>
    void EndGame()
    {
        Progress.miniGames.NextMiniGames();

        if (SceneLoader.Instance == null)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(FenveFen.Scenes.Office.ToString());
        }
        else
        {
            SceneLoader.Instance.SwitchToScene(FenveFen.Scenes.Office);
        }
    }
}
