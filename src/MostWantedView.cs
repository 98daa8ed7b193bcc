/*
 * Shows the most-wanted screen with the star count and, on a first visit, plays a scripted
 * tutorial. Start plays the intro sound; if the office tutorial is not done it shows the tutorial
 * elements and runs a chain of timed Invoke calls that move the panel right then left, pulse the
 * highlighted items and finally load the Office scene when the closing sound ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MostWantedView : MonoBehaviour {

    public Button BtnBack;
    public Button BtnShop;
    public Button BtnShopReal;

    public Text TxtStars;

    public MostWantedPanel panel;

    [Header("Tutorial")]
    public AnimationCurve CurveTrace;

    [Header("Tutorial2")]
    public List<Transform> ItemsBlick;
    public GameObject tutorialBtn;
    public GameObject tutorialRightbtn;
    public GameObject tutorialLeftbtn;
    public GameObject plashaRight;
    public GameObject plashaLeft;
    /// <summary>
    /// Static field, shared by every instance.
    /// </summary>
    public static bool sound = false;
    public Transform shopTransform;
    public Animator animator;
    public GameObject flaska2;
    public GameObject FlaskaTutorial;
    public Image imgflaska2;
    AudioClip startS;
    SFXManagerItemBase_PlayOnce tmpSound;
    List<Photo> photos = new List<Photo>();
    private void OnEnable()
    {
        BtnShopReal.onClick.AddListener(OnBtnShopRealClick);

        // The star count is refreshed only on enable.
        UpdateStars();
    }

    private void OnDisable()
    {
        BtnShopReal.onClick.RemoveAllListeners();
    }

    void Start()
    {
        startS = AudioConfig.instance.GetSound("p-5");
        if(!Progress.tutorial.isTutorialOffice)
        {
            FlaskaTutorial.SetActive(true);
            plashaLeft.SetActive(true);
            plashaRight.SetActive(true);
            tmpSound = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, startS, 0);
            tmpSound.AudioPlayEnded += ShowTutorial;
            ShowBtnTutorial();
        }
        else
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, startS, 0);
    }

    void OnBtnShopRealClick()
    {
        
    }

    private void UpdateStars()
    {
        TxtStars.text = Progress.game.stars.ToString();
    }
    bool one = true;
    /// <summary>
    /// Pressing E resets progress once per component lifetime, because one is never set back to
    /// true.
    /// </summary>
    private void Update()
    {
        if (Input.GetKey(KeyCode.E) && one)
        {
            one = false;
            Progress.ResetProgress();
        }
    }
    /// <summary>
    /// Only unsubscribes itself; the intro sound's end triggers nothing else here.
    /// </summary>
    void ShowTutorial()
    {
        tmpSound.AudioPlayEnded -= ShowTutorial;
        
    }

    void ShowBtnTutorial()
    {
        tutorialBtn.SetActive(true);
        tutorialRightbtn.SetActive(true);
        plashaLeft.SetActive(true);
        plashaRight.SetActive(false);
        // Invoke finds its target by method name, so renaming Right, Left or the other chained
        // methods stops the tutorial at that step.
        Invoke("Right", 1);
    }
    /// <summary>
    /// Delays in this chain are 1, 1, 0.6, 0.7 and 0.5 seconds, so the items start pulsing about
    /// 3.8 seconds after Start.
    /// </summary>
    void Right()
    {
        panel.OnBtnRightClick();
        tutorialRightbtn.SetActive(false);
        Invoke("OnBtnRightTutorialClick", 1);

    }
    void OnBtnRightTutorialClick()
    {
        tutorialRightbtn.SetActive(false);
        plashaLeft.SetActive(false);
        tutorialLeftbtn.SetActive(true);
        plashaLeft.SetActive(false);
        plashaRight.SetActive(true);
        Invoke("Left", 0.6f);
    }
    
    void Left()
    {
        panel.OnBtnLeftClick();
        Invoke("OnBtnLeftTutorialClick", 0.7f);
    }

    void OnBtnLeftTutorialClick()
    {
        tutorialBtn.SetActive(false);
        tutorialRightbtn.SetActive(false);
        plashaLeft.SetActive(true);
        plashaRight.SetActive(true);
        tutorialLeftbtn.SetActive(false);
        Invoke("ShowObject", 0.5f);
    }

    void ShowObject()
    {
        tmpSound = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetSound("p-114"), 0);
        tmpSound.AudioPlayEnded += TmpSound_AudioPlayEnded;
        foreach (var item in ItemsBlick)
        {           
            StartCoroutine(Blick(item, CurveTrace));
        }
    }

    /// <summary>
    /// Unsubscribes first, then loads Office directly when no SceneLoader instance exists, or
    /// through it otherwise.
    /// </summary>
    private void TmpSound_AudioPlayEnded()
    {
        tmpSound.AudioPlayEnded -= TmpSound_AudioPlayEnded;
        if (FenveFen.SceneLoader.Instance == null)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(FenveFen.Scenes.Office.ToString());
        }
        else
            FenveFen.SceneLoader.Instance.SwitchToScene(FenveFen.Scenes.Office);
    }

    /// <summary>
    /// Runs over two seconds, since t grows by half the frame time, writing the curve value at t
    /// into x and y scale.
    /// </summary>
    IEnumerator Blick(Transform tran, AnimationCurve curve)
    {
        float t = 0f;
        while (t <= 1f)
        {
            t += Time.deltaTime / 2f;
            tran.localScale = new Vector3(curve.Evaluate(t), curve.Evaluate(t), 1f);
            yield return null;
        }
    }
}
