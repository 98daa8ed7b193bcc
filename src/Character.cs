/*
 * Drives a Spine-animated character through named states broadcast on the static
 * OnСhangeStanCharacter action, and reports each state's end through OnCharacterReady.
 * СhangeStanCharacter picks an animation, sounds and optionally a timer; Spine events handled in
 * EvenAll and State_Event then set movement, start follow-up coroutines or signal readiness.
 * Update moves the character right while a walk or run state is active and move is set, and
 * signals readiness once it passes the camera's right edge. OnEnable loads audio and subscribes,
 * Awake measures the camera view, and Start attaches the Spine event handlers a couple of frames
 * later.
 */
using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class Character : MonoBehaviour
{
    /// <summary>
    /// Static, so every enabled Character subscribed in OnEnable reacts to each broadcast state,
    /// and RunWait's Run broadcast also reaches them all.
    /// </summary>
    public static Action<StanCharacter> OnСhangeStanCharacter = delegate { };
    /// <summary>
    /// Raised when a state finishes, from Spine events, timer, Update's off-screen check or the
    /// none state.
    /// </summary>
    public static Action OnCharacterReady = delegate { };
    public float speed = 1f;
    public SkeletonAnimation ani;

    StanCharacter currentStanCharacter;
    /// <summary>
    /// World-space width of the main camera view, set once in Awake and used by Update's off-screen
    /// test.
    /// </summary>
    float width;
    Camera cam;
    float height;
    /// <summary>
    /// Gates Update's movement; set by step events, StepSound, StartStep and the Run state, and
    /// never cleared in this class.
    /// </summary>
    bool move;
    /// <summary>
    /// Lets OnEnable tell a re-enable from the first enable, since Start sets it on its first run.
    /// </summary>
    bool started;

    AudioClip step;
    AudioClip write;
    public float TimeScaleWalk = 0.7f;
    #region TestBuild
    public SkeletonAnimation cloud;
    bool loopoffise = false;
    List<AudioClip> soundPreviewMiniGame1Phaza1 = new List<AudioClip>();
    AudioClip soundPreviewMiniGame1Phaza2 = null;
    AudioClip soundPreviewMiniGame1Phaza3 = null;
    AudioClip soundPreviewMiniGame1Phaza4 = null;
    AudioClip soundPreviewMiniGame2 = null;
    AudioClip soundendPreviewMiniGame2 = null;
    AudioClip soundStatPreviewMiniGame3 = null;
    AudioClip soundStatPreviewMiniGame4 = null;
    List<AudioClip> SoundsWhiste = new List<AudioClip>();
    #endregion

    void OnEnable()
    {
        step = AudioConfig.instance.GetGameSound("P_6");
        write = AudioConfig.instance.GetGameSound("P_7_2");
        soundPreviewMiniGame1Phaza1 = AudioConfig.instance.GetSound(new List<string> { "p-89", "p-90", "p-91", "p-92" });
        soundPreviewMiniGame1Phaza2 = AudioConfig.instance.GetSound("p-93");
        soundPreviewMiniGame1Phaza3 = AudioConfig.instance.GetSound("p-94");
        soundPreviewMiniGame1Phaza4 = AudioConfig.instance.GetSound("p-95");
        soundPreviewMiniGame2 = AudioConfig.instance.GetSound("p-97");
        soundendPreviewMiniGame2 = AudioConfig.instance.GetSound("p-98");
        soundStatPreviewMiniGame3 = AudioConfig.instance.GetSound("p-101");
        soundStatPreviewMiniGame4 = AudioConfig.instance.GetSound("p-108");
        SoundsWhiste = AudioConfig.instance.GetSound(new List<string> { "p-58", "p-59", "p-60" });
        OnСhangeStanCharacter += СhangeStanCharacter;
        // OnDisable drops the Spine event handlers, so an enable after Start subscribes them again.
        if (started)
            StartCoroutine(Start());
    }
    /// <summary>
    /// Waits two frames before subscribing, so Spine events fired in those first frames reach no
    /// handler here; cloud is switched on for the subscription and always left inactive afterwards,
    /// whatever its state before.
    /// </summary>
    System.Collections.IEnumerator Start()
    {
        started = true;
        yield return null;
        yield return null;
        if (ani != null)
        {
            ani.state.Event += EvenAll;
        }
        if (cloud != null)
        {
            cloud.gameObject.SetActive(true);
            cloud.state.Event += State_Event;
            cloud.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Dispatches on the Spine event name; TabletStopAnim matches but does nothing, and names not
    /// listed are ignored.
    /// </summary>
    void EvenAll(TrackEntry trackEntry, Spine.Event e)
    {

        if (e.data.name == "TabletStopAnim")
        {
        }
        else if (e.data.name == "LookMagnStopAnim")
        {
            OnCharacterReady.Invoke();
        }
        else if (e.data.name == "StepSound")
        {
            // Turning on move here lets Update start translating from the first footstep instead
            // of from the state change.
            move = true;
            SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, step, 0);
        }
        else if (e.data.name == "MagnChangePhotoStopAnim")
        {
            FenveFen.Utils.SetSpineAnimation(ani, "LookPhoto", string.Empty);
        }
        else if (e.data.name == "WhistleStopAnim")
        {
            StartCoroutine(RunWait());
        }
        else if (e.data.name == "LookPhotoStopAnim")
        {
            OnCharacterReady.Invoke();
        }
        else if(e.data.name == "LookMapScratchStopAnim")
        {
            loopoffise = true;
            // The loop runs until IdleToWalk clears loopoffise.
            StartCoroutine(loopOffise());
        }
    }
    /// <summary>
    /// Whistle ends by switching every listener to Run 0.4 seconds after the whistle animation's
    /// stop event.
    /// </summary>
    System.Collections.IEnumerator RunWait()
    {
        yield return new WaitForSeconds(0.4f);
        OnСhangeStanCharacter.Invoke(StanCharacter.Run);
    }
    /// <summary>
    /// Unsubscribes in the same order Start subscribed; cloud is briefly activated for the removal
    /// and always left inactive.
    /// </summary>
    void OnDisable()
    {
        if (ani != null)
        {
            ani.state.Event -= EvenAll;
        }
        OnСhangeStanCharacter -= СhangeStanCharacter;
        if (cloud != null)
        {
            cloud.gameObject.SetActive(true);
            cloud.state.Event -= State_Event;
            cloud.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each call resets timeScale to 1 first, so only IdleToWalk, IdleToWalkMagn and Run keep a
    /// slowed playback speed.
    /// </summary>
    void СhangeStanCharacter(StanCharacter stan)
    {
        currentStanCharacter = stan;
        ani.timeScale = 1f;
        switch (stan)
        {
            case StanCharacter.IdleAndCloud:
                FenveFen.Utils.SetSpineAnimation(ani, "Idle", string.Empty, true);
                // The timer signals readiness after about 3.5 seconds, while the cloud shows the
                // thief picked by GetSkin.
                StartCoroutine(timer(3.5f));
                cloud.gameObject.SetActive(true);
                GetSkin();
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, soundendPreviewMiniGame2, 0);
                break;

            case StanCharacter.idle:
                FenveFen.Utils.SetSpineAnimation(ani, "Idle", string.Empty);
                break;
            case StanCharacter.IdleToWalk:
                loopoffise = false;
                ani.timeScale = TimeScaleWalk;
                FenveFen.Utils.SetSpineAnimation(ani, "Walk", string.Empty, true);
                break;
            case StanCharacter.IdleToTalk:
                // Plays one of the four loaded phase-one clips at random, then P_8, then the
                // phase-three clip, as one sequence.
                SFXManager.Instance.PlayAudioSequence(PlayAudioType.Sound, new List<AudioClip>
                    { soundPreviewMiniGame1Phaza1[UnityEngine.Random.Range(0, soundPreviewMiniGame1Phaza1.Count)] ,
                        AudioConfig.instance.GetGameSound("P_8"),
                    soundPreviewMiniGame1Phaza3 }.ToArray(), 0, 0.2f);

                
                // Queued on track 0 behind whatever is playing, so Talk, Write and Tablet follow
                // one another; readiness comes from the 8.5 second timer, not from these
                // animations.
                ani.state.AddAnimation(0, "Talk", false, 0);
                ani.state.AddAnimation(0, "Write", false, 0);
                ani.state.AddAnimation(0, "Tablet", false, 0);
                StartCoroutine(timer(8.5f));
                break;
            case StanCharacter.none:
                // Signals readiness at once without touching the animation.
                OnCharacterReady.Invoke();
                break;
            case StanCharacter.IdleToLook:
                cloud.gameObject.SetActive(true);
                FenveFen.Utils.SetSpineAnimation(cloud, "Questions", string.Empty, true);
                FenveFen.Utils.SetSpineAnimation(ani, "LookMagn", string.Empty);
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, soundPreviewMiniGame2, 0);
                break;
            case StanCharacter.IdleToWalkMagn:
                // Walks slower than IdleToWalk's TimeScaleWalk; Update still waits for move before
                // translating.
                ani.timeScale = 0.45f;
                FenveFen.Utils.SetSpineAnimation(ani, "WalkMagn", string.Empty, true);
                break;
            case StanCharacter.IdleToPhoto:
                FenveFen.Utils.SetSpineAnimation(ani, "LookPhotoFull", string.Empty);
                StartCoroutine(timer(6f));
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, soundStatPreviewMiniGame4, 0);
                break;
            case StanCharacter.Whistle:
                FenveFen.Utils.SetSpineAnimation(ani, "Whistle", "Idle");
                // Plays Р_23 with an argument of 0.5, then a random whistle clip with 0, and
                // signals readiness after 5 seconds.
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetGameSound("Р_23"), 0.5f);
                StartCoroutine(timer(5f));
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, SoundsWhiste[UnityEngine.Random.Range(0, SoundsWhiste.Count)], 0f);
                break;
            case StanCharacter.LookMapScratch:
                FenveFen.Utils.SetSpineAnimation(ani, "LookMapScratch", string.Empty);
                break;
            case StanCharacter.WriteOffice:
                FenveFen.Utils.SetSpineAnimation(ani, "WriteOffice", "Idle");
                break;
            case StanCharacter.Reel:
                FenveFen.Utils.SetSpineAnimation(ani, "Reel", string.Empty);
                break;
            case StanCharacter.JumpFail:
                FenveFen.Utils.SetSpineAnimation(ani, "JumpFall", "Sitting");
                break;
            case StanCharacter.Happy:
                FenveFen.Utils.SetSpineAnimation(ani, "Happy", string.Empty);
                break;
            case StanCharacter.Throw:
                StartCoroutine(WaitThrow());
                // The throw sound is delayed 1.5 seconds by WaitThrow rather than played with the
                // animation.
                FenveFen.Utils.SetSpineAnimation(ani, "Throw", "Happy");
                break;
            case StanCharacter.WhistleNew:
                // Unlike Whistle, no timer is started; the following step is left to the
                // WhistleStopAnim event handled in EvenAll.
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetGameSound("Р_23"), 0.5f);
                FenveFen.Utils.SetSpineAnimation(ani, "Whistle", string.Empty);
                break;
            case StanCharacter.Run:
                ani.loop = true;
                FenveFen.Utils.SetSpineAnimation(ani, "Run", string.Empty);
                // Setting move here makes Update translate at once, without waiting for a step
                // event.
                move = true;
                ani.timeScale = 0.7f;
                break;
            default:
                break;
        }
    }
    System.Collections.IEnumerator WaitThrow()
    {
        yield return new WaitForSeconds(1.5f);
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetGameSound("P_40"),0);
    }
    /// <summary>
    /// Width is derived from the orthographic size: with size 5 and aspect 16/9, height is 10 and
    /// width about 17.78. Camera.main must exist when this runs.
    /// </summary>
    void Awake()
    {
        currentStanCharacter = StanCharacter.idle;
        cam = Camera.main;
        height = 2f * cam.orthographicSize;
        width = height * cam.aspect;
    }
    /// <summary>
    /// Only the walk states and Run move the character; the other states stay in place even with
    /// move set.
    /// </summary>
    void Update()
    {
        if (!move)
            return;
        if (currentStanCharacter == StanCharacter.IdleToWalk || currentStanCharacter == StanCharacter.IdleToWalkMagn)
        {
            if (currentStanCharacter == StanCharacter.IdleToWalkMagn)
            {
                if (!move)
                    return;
            }
            // Translate uses the character's local axes, so speed units per second along its own
            // x.
            transform.Translate(new Vector2(Time.deltaTime * speed, 0f));
            // Fires once the character is 1.5 units past the right edge: camera at x 0 with width
            // 17.78 gives a threshold of about 10.39.
            if (transform.position.x - 1.5f > cam.transform.position.x + width / 2)
            {
                OnCharacterReady.Invoke();
                // Switching to none stops further movement and keeps readiness from being raised
                // again on later frames.
                currentStanCharacter = StanCharacter.none;
                
            }
        }
        else
             if (currentStanCharacter == StanCharacter.Run)
        {
            transform.Translate(new Vector2(Time.deltaTime * speed, 0f));
            if (transform.position.x - 1.5f > cam.transform.position.x + width / 2)
            {
                OnCharacterReady.Invoke();
                currentStanCharacter = StanCharacter.none;
            }
        }
    }
    /// <summary>
    /// Counts frame time until it exceeds the given seconds; at 60 fps a 3.5 second wait ends after
    /// about 210 frames, then signals readiness.
    /// </summary>
    System.Collections.IEnumerator timer(float time)
    {
        float t = 0f;
        while (t <= time)
        {
            t += Time.deltaTime;
            yield return null;
        }
        OnCharacterReady.Invoke();
    }
    /// <summary>
    /// Does the same as EvenAll's StepSound event branch: enables movement and plays the step clip.
    /// </summary>
    void StepSound()
    {
        move = true;
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, step, 0);
    }
    void StartStep()
    {
        move = true;
    }
    void Write()
    {
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, write, 0);
    }
    /// <summary>
    /// Matches Progress.game.thief against the Thief enum names; if none match, the result stays
    /// Thief.None.
    /// </summary>
    void GetSkin()
    {
        Thief thiefName = Thief.None;
        foreach (Thief thief in Enum.GetValues(typeof(Thief)))
        {
            if (thief.ToString() == Progress.game.thief)
            {
                thiefName = thief;
            }
        }

        // For Thief.None the cloud gets this newly built skin named Panda instead of one looked up
        // from the skeleton data.
        Skin skin = new Skin("Panda");
        switch (thiefName)
        {
            case Thief.Clown:
                // Clown maps to the Panda skin and Batman to Cat; any other unlisted Thief value
                // also falls back to Panda.
                skin = cloud.Skeleton.data.FindSkin("Panda");
                break;          
            case Thief.Raccoon:
                skin = cloud.Skeleton.data.FindSkin("Raccoon");
                break;
            case Thief.Batman:
                skin = cloud.Skeleton.data.FindSkin("Cat");
                break;
            case Thief.Giraffe:
                skin = cloud.Skeleton.data.FindSkin("Giraffe");
                break;
            case Thief.Dog:
                skin = cloud.Skeleton.data.FindSkin("Dog");
                break;
            case Thief.None:
                break;
            default:
                skin = cloud.Skeleton.data.FindSkin("Panda");
                break;
        }
        cloud.Skeleton.SetSkin(skin);
        FenveFen.Utils.SetSpineAnimation(cloud, "CriminalsPopUp", "Idle");
    }

    /// <summary>
    /// Alternates Reel for 6.665 seconds (7.05 minus 0.385) and WriteOffice for 3.8 seconds,
    /// checking the flag every frame so that clearing it ends the loop within one frame.
    /// </summary>
    System.Collections.IEnumerator loopOffise()
    {
        while (loopoffise)
        {
            FenveFen.Utils.SetSpineAnimation(ani, "Reel", string.Empty);
            float t = 0f;
            if (!loopoffise)
                yield break;
            while (t <= (7.05f - 0.385f))
            {
                if (!loopoffise)
                    yield break;
                t += Time.deltaTime;
                yield return null;
            }
            t = 0f;
            FenveFen.Utils.SetSpineAnimation(ani, "WriteOffice", string.Empty);
            while (t <= 3.8f)
            {
                if (!loopoffise)
                    yield break;
                t += Time.deltaTime;
                yield return null;
            }
        }
    }
    /// <summary>
    /// Counts BlopSound events from 2 and is changed only in State_Event.
    /// </summary>
    int inx = 2;
    void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.data.name == "BlopSound")
        {

            // Plays for the values 2, 4 and 6, that is on the first, third and fifth BlopSound
            // events, and never again after that.
            if (inx % 2 == 0 && inx < 7)
            {
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetGameSound("P_39"), 0f);
            }
            inx++;

        }
    }
}
