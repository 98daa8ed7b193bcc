/*
 * Drives the magnifier of the third mini-game, which drags toward the pointer like LupaMain and
 * shows a hint after timeShowHint idle seconds. Trace components call PlaySoundLaser while they
 * are being revealed and StopSoundLaser when they finish or fade. The laser loop and laser
 * animation stop only once no trace in view.traces is in the Up state. A check once a second in
 * Update applies the same cleanup.
 */
using System.Collections;
using UnityEngine;
using FenveFen;
using System.Collections.Generic;

public class LypaMiniGame3 : MonoBehaviour {
    public Spine.Unity.SkeletonAnimation anim;
    public AudioClip LaserS { get; private set; }
    private SFXManagerItemBase_PlayLoop song;
    public GameObject scan;
    public ViewMiniGames_3 view;
    public enum Stan {
        Up,
        Down,
        None
    }
    public AnimationCurve CurveTrace;
    [HideInInspector]
    public Stan CurentStan = Stan.None;
    public float speed = 4;
    public Vector3 offset = Vector3.zero;

    float timeCur;
    float timeCheck = 1;
    public float timeShowHint = 7;

    public float timeLeftHint;

    private float heightMainCamera;
    private float widthMainCamera;
    private bool showHint = false;
    private bool plaingSong = false;
    void Start() {
        heightMainCamera = Camera.main.orthographicSize * 2;
        widthMainCamera = heightMainCamera * Screen.width / Screen.height;
        timeLeftHint = timeShowHint;
        LaserS = AudioConfig.instance.GetGameSound("P_12");
    }

    /// <summary>
    /// A press clears a visible hint and restarts its countdown before dragging begins.
    /// </summary>
    public void OnMouseDown1() {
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
            // Uses the same easing and camera-box clamping as LupaMain: each frame covers a
            // deltaTime*speed share of the gap to the offset pointer position.
            Vector3 curPosition = new Vector3(
                       Mathf.Lerp(transform.position.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).x - 0.51f, Time.deltaTime * speed)
                                , Mathf.Lerp(transform.position.y, Camera.main.ScreenToWorldPoint(Input.mousePosition).y + 0.36f, Time.deltaTime * speed),
                                transform.position.z);
            curPosition.x = Mathf.Clamp(curPosition.x, Camera.main.transform.position.x + offset.x - widthMainCamera / 2, Camera.main.transform.position.x + offset.x + widthMainCamera / 2);
            curPosition.y = Mathf.Clamp(curPosition.y, Camera.main.transform.position.y + offset.y - heightMainCamera / 2, Camera.main.transform.position.y + offset.y + heightMainCamera / 2);
            transform.position = curPosition;
        }

        // The countdown pauses while dragging and is reset on every dragging frame; the hint shows
        // once after it drops below zero.
        if (timeLeftHint >= 0) {
            if (CurentStan != Stan.Down ) {
                timeLeftHint -= Time.deltaTime;
            } 
        } else if (!showHint) {

            ShowHint();
        }

        // After every timeCheck (1 second) of accumulated time, any trace still in Up ends this
        // Update early; otherwise the lens returns to idle unless it is already idle or lit, and
        // the laser loop is stopped.
        timeCur += Time.deltaTime;
        if (timeCur > timeCheck ) {
            timeCur = 0;
            foreach (var t in view.traces) {
                if (t.stan == Trace.Stan.Up) {
                    return;
                }
            }
                if (anim.AnimationName != "MagnifyIdle" && anim.AnimationName != "MagnifyLight") {
                    Utils.SetSpineAnimation(anim, "MagnifyIdle", string.Empty, true, 0, 0);
                }
            if (song != null) {
                plaingSong = false;
                    song.Dectivate();
                }
            }
        }

    private void ShowHint() {
        showHint = true;
        // Unlike LupaMain, the hint animation here does not loop.
        Utils.SetSpineAnimation(anim, "MagnifyLight", string.Empty, false, 0, 0);
    }

    public void PlaySoundLaser() {
        // plaingSong stops several traces from starting more than one laser loop.
        if (!plaingSong) {
            plaingSong = true;
            song = SFXManager.Instance.PlayLoopAudio(PlayAudioType.Sound, LaserS, 0, 0);
            Utils.SetSpineAnimation(anim, "MagnifyLaser", string.Empty, true, 0, 0);
        }
    }

    public void StopSoundLaser() {
        StartCoroutine(Wait());
    }

    /// <summary>
    /// Waits three frames, so a trace that turned Up in the meantime keeps the laser running; only
    /// then are the animation and loop stopped.
    /// </summary>
    private  IEnumerator  Wait() {
        yield return null;
        yield return null;
        yield return null;
        foreach (var t in view.traces) {
            if (t.stan == Trace.Stan.Up) {
                yield break;
            }
        }
            Utils.SetSpineAnimation(anim, "MagnifyIdle", string.Empty, true, 0, 0);
            plaingSong = false;
        if (song != null) {
            song.Dectivate();
        }
    }

    public void Reset() {
        scan.SetActive(false);
        scan.SetActive(true);
    }
}
