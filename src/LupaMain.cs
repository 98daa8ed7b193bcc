/*
 * Drives the draggable magnifier of the second mini-game: while pressed, it eases toward the
 * pointer inside the camera view, and after idle time it plays a highlighted hint animation. On
 * first play, input stays off for 5.5 seconds while the tutorial objects show. It also lights
 * progress indicators and plays the found-evidence clips in turn.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using FenveFen;

public class LupaMain : MonoBehaviour {



    public GameObject scan;
    public Spine.Unity.SkeletonAnimation anim;
    public MeshRenderer lupa;

    public int Inxicator;

    public enum Stan {
        Up,
        Down,
        None
    }
    public AnimationCurve CurveTrace;
    public Stan CurentStan = Stan.None;
   
    public GameObject Tutorial1;
    public GameObject Tutorial2;
    public List< GameObject> indicators = new List< GameObject>();
    public float speed = 4;
    public float timeShowHint = 15;
    public Vector3 offset = Vector3.zero;
    
    public float timeLeftHint;

    public EndMoveTraceMiniGame2 endMoveTraceMiniGame2;
    private SFXManagerItemBase_PlayOnce tmp;

    private bool playSoundFinded = true;
    private List<AudioClip> FindedEvidebces = new List<AudioClip>();
    private int inx;

    public static bool soundMinigame2 = true;
    bool move = true;
    private float heightMainCamera;
    private float widthMainCamera;

    bool click = true;

    private bool showHint = false;
    private void Awake() {
        // View height is twice orthographicSize and width follows the screen aspect, e.g. size 5
        // at 1920x1080 gives 10 by about 17.78 units.
        heightMainCamera = Camera.main.orthographicSize * 2;
        widthMainCamera = heightMainCamera * Screen.width / Screen.height;

      
            timeLeftHint = timeShowHint;
        if (!Progress.tutorial.isTutorialMiniGame2) {
            click = false;
            Tutorial1.SetActive(true);
            Tutorial2.SetActive(true);
            lupa.enabled = false;
            // click stays false until OnTut runs, so presses are ignored until then.
            Invoke("OnTut",5.5f);
        }
        FindedEvidebces = AudioConfig.instance.GetSound(new List<string>() { "p-36", "p-37", "p-38" });
    }
    private void ChangeMove(bool move) {
        this.move = move;
    }

    private void OnTut() {
        lupa.enabled = true;
        Tutorial1.SetActive(false);
        Tutorial2.SetActive(false);
        Progress.tutorial.isTutorialMiniGame2 = true;
        click = true;
    }

    /// <summary>
    /// A press clears any shown hint, restarts the countdown and enters Down, which Update uses to
    /// drag the lens.
    /// </summary>
    public void OnMouseDown1() {
        if (!click) {
            return;
        }
        if (!Progress.tutorial.isTutorialMiniGame2) {
            OffTutorial();
        }
            if (showHint) {
            showHint = false;
            Utils.SetSpineAnimation(anim, "MagnifyIdle", string.Empty, true, 0, 0);
            timeLeftHint = timeShowHint;

        }
        
        CurentStan = Stan.Down;
    }

    public void OnMouseUp1() {
        CurentStan = Stan.Up;
    }

    
    void Update() {
        if (CurentStan == Stan.Down) {
            timeLeftHint = timeShowHint;
            // Each frame covers a Time.deltaTime*speed share of the gap to the pointer shifted by
            // (-0.51, +0.36); speed 4 at 50 fps gives 8% of the gap per frame.
            Vector3 curPosition = new Vector3(
                       Mathf.Lerp(transform.position.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).x - 0.51f, Time.deltaTime * speed)
                                , Mathf.Lerp(transform.position.y, Camera.main.ScreenToWorldPoint(Input.mousePosition).y + 0.36f, Time.deltaTime * speed),
                                transform.position.z);

      

           
         
            // Keeps the lens in a view-sized box around the camera shifted by offset, e.g. x stays
            // within camera.x+offset.x ± width/2.
            curPosition.x = Mathf.Clamp(curPosition.x, Camera.main.transform.position.x + offset.x - widthMainCamera / 2, Camera.main.transform.position.x + offset.x + widthMainCamera / 2);
            curPosition.y = Mathf.Clamp(curPosition.y, Camera.main.transform.position.y + offset.y - heightMainCamera / 2, Camera.main.transform.position.y + offset.y + heightMainCamera / 2);
            transform.position = curPosition;
        }

        // The countdown pauses while dragging or before the tutorial is done; once it drops below
        // zero the hint shows once, until the next press resets it.
        if (timeLeftHint >= 0) {
            if (CurentStan != Stan.Down && Progress.tutorial.isTutorialMiniGame2) {
                timeLeftHint -= Time.deltaTime;
            }
        } else if (!showHint) {

            ShowHint();
        }
    }

    private void ShowHint() {
        showHint = true;
        Utils.SetSpineAnimation(anim, "MagnifyLight", string.Empty, true, 0, 0);
    }


    private void OffTutorial() {
       
        Tutorial1.SetActive(false);
        Tutorial2.SetActive(false);
    }

    /// <summary>
    /// 0 hides all indicators; otherwise the first num are switched on and the others keep their
    /// state, e.g. 2 turns on indices 0 and 1.
    /// </summary>
    public void ShowIndicator(int num ) {
        Inxicator = num;
        if (num == 0) {
            indicators.ForEach(i => {
                i.SetActive(false);
            });
            return;
        }
        for (int i = 0; i < indicators.Count; i++) {
            if (i <= num-1) {
                indicators[i].SetActive(true);
            }
        }
    }

    public void PlaySoundFinded() {
        // Plays only when no earlier found clip is still running and ViewMiniGames_2's static flag
        // allows it; A_AudioPlayEnded reopens the gate.
        if (playSoundFinded && ViewMiniGames_2.playSoundWinFinded) {
            playSoundFinded = false;
            tmp = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, FindedEvidebces[inx++],0);
            tmp.AudioPlayEnded += A_AudioPlayEnded;

            // Wraps the index, so the three clips play in the order 0, 1, 2, 0 and so on.
            if (inx > FindedEvidebces.Count - 1) {
                inx = 0;
            }
        }
    }

    private void A_AudioPlayEnded() {
        playSoundFinded = true;
        tmp.AudioPlayEnded -= A_AudioPlayEnded;
    }


    /// <summary>
    /// Turning scan off and on again makes Unity call its OnDisable and OnEnable once more.
    /// </summary>
    public void Reset() {
        scan.SetActive(false);
        scan.SetActive(true);
    }
}
