/*
 * Derives from MessageModel and drives modal panels under one Message root: a win screen, a
 * mini-game prompt, a purchase confirmation, a shop prompt with narrated tutorial, and a
 * no-internet panel. Button listeners are added in OnEnable and cleared in OnDisable. Most
 * handlers first hide every panel with ClosoMessagePanel, then invoke a callback or static action,
 * or change scene. Scene changes go through SceneLoader, or through SceneManager by scene name
 * when no SceneLoader instance exists. ShowPanelWin credits the reward to Progress before any
 * animation starts, so the win coroutines work back from the already-updated totals.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Spine.Unity;
using FenveFen;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class MessageView : MessageModel
{
    [Header("Panel")]
    public GameObject Message;
    public GameObject PanelWin;
    public GameObject PanelMiniGames;
    public GameObject PanelConfirPurchase;
    public GameObject PanelShopReal;
    public GameObject PanelWIFI;
    [Header("Panel Win")]
    public Text txtTotalStars;
    public Text txtCurrentResult;
    public Text txtBestResult;
    public Image imgProgress;
    public List<GameObject> LeftRangs;
    public List<GameObject> RightRangs;
    public List<GameObject> WimGame = new List<GameObject>();
    public Button btnNext;
    public Button btnShop;
    public SkeletonGraphic gra;
    public Scrollbar scrollbar;
    public Text txtExp;
    [Header("MiniGames Win")]
    public Button btnSkip;
    public Button btnPlayMiniGames;
    public GameObject LockPlay;
    public List<GameObject> MiniGames = new List<GameObject>();
    /// <summary>
    /// These static actions start as empty lambdas, so invoking them is harmless when nothing has
    /// subscribed.
    /// </summary>
    public static System.Action OnNoShopReal = () => { };
    public static System.Action OnYesShopReal = () => { };
    public static System.Action<int> OnBtnPlayClick = (int a) => { };

    [Header("ConfirPurchase")]
    public Button btnYes;
    public Button btnNO;
    public Text txtBuy;

    [Header("ShopReal")]
    public Button btnYesShopReal;
    public Button btnNOShopReal;
    /// <summary>
    /// Set by ShowPanelMiniGames and passed to OnBtnPlayClick when the play button is pressed.
    /// </summary>
    private int curentGame;
    private AudioClip starsS;
    private AudioClip clickS;

    private AudioClip songFinishPhotoRobot;

    private AudioClip songFinishminiGame2;

    private AudioClip soundStartMiniGame3;

    private AudioClip songFinishminiGame3;
    private AudioClip soundStartMiniGame4;

    private AudioClip soundFinishMiniGame4;
    private AudioClip soundStartMiniGame5;
    [Header("WIFI")]
    public Button btnNoInternet;
    public Button btnSettingsInternet;

    [Header("Other")]
    public AnimationCurve curve;
    /// <summary>
    /// Assigned by ShowConfirPurchase. OnBtnYesCli invokes it without a null check, so the confirm
    /// panel has to be opened through ShowConfirPurchase.
    /// </summary>
    System.Action OnBtnYesClick;
    private bool one;
    /// <summary>
    /// Listeners are added on every enable. OnDisable removes them, so enabling again does not
    /// stack duplicate handlers.
    /// </summary>
    private void OnEnable()
    {
        btnShop.onClick.AddListener(OnBtnShopClick);
        btnNext.onClick.AddListener(OnBtnNextClick);
        btnPlayMiniGames.onClick.AddListener(OnBtnPlayMiniGamesClick);
        btnSkip.onClick.AddListener(OnBtnSkipClick);
        btnYes.onClick.AddListener(OnBtnYesCli);
        btnNO.onClick.AddListener(OnBtnNoCli);
        btnYesShopReal.onClick.AddListener(OnbtnYesShopReal);
        btnNOShopReal.onClick.AddListener(OnbtnNOShopReal);
        btnNoInternet.onClick.AddListener(OnbtnNoInternet);
        btnSettingsInternet.onClick.AddListener(onbtnSettingsInternet);
        starsS = AudioConfig.instance.GetGameSound("P_17");
        clickS = AudioConfig.instance.GetGameSound("P_18");
        songFinishPhotoRobot = AudioConfig.instance.GetSound("p-95");
        songFinishminiGame2 = AudioConfig.instance.GetSound("p-99");
        soundStartMiniGame3 = AudioConfig.instance.GetSound("p-100");
        songFinishminiGame3 = AudioConfig.instance.GetSound("p-106");
        soundStartMiniGame4 = AudioConfig.instance.GetSound("p-107");
        soundFinishMiniGame4 = AudioConfig.instance.GetSound("p-109");
        soundStartMiniGame5 = AudioConfig.instance.GetSound("p-57");
    }
    void OnDisable()
    {
        // RemoveAllListeners clears the listeners added at runtime in OnEnable.
        btnShop.onClick.RemoveAllListeners();
        btnNext.onClick.RemoveAllListeners();
        btnPlayMiniGames.onClick.RemoveAllListeners();
        btnSkip.onClick.RemoveAllListeners();
        btnYes.onClick.RemoveAllListeners();
        btnNO.onClick.RemoveAllListeners();
        btnYesShopReal.onClick.RemoveAllListeners();
        btnNOShopReal.onClick.RemoveAllListeners();
        btnNoInternet.onClick.RemoveAllListeners();
        btnSettingsInternet.onClick.RemoveAllListeners();
    }
    void OnBtnYesCli()
    {
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, clickS);
        OnBtnYesClick.Invoke();
        ClosoMessagePanel();
    }
    void OnBtnNoCli()
    {
        ClosoMessagePanel();
    }
    public void ShowConfirPurchase(System.Action onBtnYesClick)
    {
        Message.SetActive(true);
        PanelConfirPurchase.SetActive(true);
        OnBtnYesClick = onBtnYesClick;
    }
    /// <summary>
    /// The star text is set before stars are added, so it shows the old total for ShowResult to
    /// count up from. Every rank lookup here subtracts the reward from exp, which means it uses the
    /// experience from before the win. For example, if exp goes from 480 to 505, the lookups use
    /// 480. GetRangF divided by 1000 gives the bar fraction. Rank index 9 is handled as the top
    /// rank and gets a full bar.
    /// </summary>
    public void ShowPanelWin(int MiniGanes, float time)
    {
        Message.SetActive(true);
        PanelWin.SetActive(true);
        txtTotalStars.text = Progress.game.stars.ToString();
        Progress.game.exp += GetStarsOnMiniGames(MiniGanes, time);
        Progress.game.stars += GetStarsOnMiniGames(MiniGanes, time);
        if (Rang.instance.GetRangI(Progress.game.exp - GetStarsOnMiniGames(MiniGanes, time)) != 9)
        {
            imgProgress.fillAmount = Rang.instance.GetRangF(Progress.game.exp - GetStarsOnMiniGames(MiniGanes, time)) / 1000;
            scrollbar.value = Rang.instance.GetRangF(Progress.game.exp - GetStarsOnMiniGames(MiniGanes, time)) / 1000;
        }
        else
        {
            imgProgress.fillAmount = 1;
            scrollbar.value = 1;
        }

        StartCoroutine(ShowWin(MiniGanes, time));
    }
    /// <summary>
    /// Shows the rank badges, waits three frames, then runs the star count and the progress
    /// animation one after the other. After both finish it refreshes the stars display, sets the
    /// Idle animation and stops the looping star sound.
    /// </summary>
    IEnumerator ShowWin(int MiniGanes, float time)
    {
        PlayFinishSong(MiniGanes);
        txtBestResult.text = Progress.miniGames.GetMiniGame(MiniGanes).BestResult.ToString();
        int inxRang = Rang.instance.GetRangI(Progress.game.exp - GetStarsOnMiniGames(MiniGanes, time));
        // The left badge is the current rank and the right badge is the next rank. Rank 9 has no
        // next rank, so it shows 8 on the left and 9 on the right, which keeps the index inside
        // the lists. WimGame is indexed 1-based by mini-game number.
        if (inxRang == 9)
        {
            RightRangs[inxRang].SetActive(true);
            LeftRangs[inxRang - 1].SetActive(true);
            WimGame[MiniGanes - 1].SetActive(true);
        }
        else
        {
            RightRangs[inxRang + 1].SetActive(true);
            LeftRangs[inxRang].SetActive(true);
            WimGame[MiniGanes - 1].SetActive(true);
        }
        yield return null;
        yield return null;
        yield return null;
        yield return StartCoroutine(ShowResult(MiniGanes, time));
        yield return StartCoroutine(ShowProgress(MiniGanes, time));
        PanelStars.OnUpdateStars();
        gra.AnimationState.SetAnimation(0, "Idle", false);
        if (song != null)
        {
            song.Dectivate();
        }
        yield return null;
    }
    /// <summary>
    /// Mini-games 1 to 4 each play their own finish sound. Game 5 and any other number play
    /// nothing.
    /// </summary>
    private void PlayFinishSong(int minigame)
    {
        switch (minigame)
        {
            case 1:
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, songFinishPhotoRobot);
                break;
            case 2:
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, songFinishminiGame2);
                break;
            case 3:
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, songFinishminiGame3);
                break;
            case 4:
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, soundFinishMiniGame4);
                break;
            case 5:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Looping sound handle created in ShowResult and deactivated at the end of ShowWin.
    /// </summary>
    private SFXManagerItemBase_PlayLoop song;

    /// <summary>
    /// Counts the reward up in steps of ten, then in ones, holding each value for two frames. For a
    /// reward of 37, the first loop runs i from 0 to 3 and shows 0, 10, 20, 30, then the second
    /// loop shows 31 to 37. The star total is the credited total minus the reward plus the shown
    /// count, so it ends at the real total.
    /// </summary>
    IEnumerator ShowResult(int MiniGanes, float time)
    {
        gra.AnimationState.SetAnimation(0, "StarsFontain", true);
        song = SFXManager.Instance.PlayLoopAudio(PlayAudioType.Sound, starsS);
        int total = GetStarsOnMiniGames(MiniGanes, time);
        int count10 = total / 10;
        int Count1 = total - (count10 * 10);
        int newTotal = 0;
        for (int i = 0; i <= count10; i++)
        {
            newTotal = i * 10;
            txtCurrentResult.text = newTotal.ToString();
            txtTotalStars.text = (Progress.game.stars - GetStarsOnMiniGames(MiniGanes, time) + newTotal).ToString();
            yield return null;
            yield return null;
        }
        for (int i = 0; i < Count1; i++)
        {
            newTotal++;
            txtCurrentResult.text = newTotal.ToString();
            txtTotalStars.text = (Progress.game.stars - GetStarsOnMiniGames(MiniGanes, time) + newTotal).ToString();
            yield return null;
            yield return null;
        }
    }
    public SFXManagerItemBase_PlayOnce tmpSound;
    /// <summary>
    /// Moves the bar from the pre-win rank fraction to the post-win one at 0.005 per frame, so a
    /// full bar takes about 200 frames. Nothing happens if the pre-win rank is 9. That includes the
    /// experience counter, because UpdCountEXP is started only inside this branch.
    /// </summary>
    IEnumerator ShowProgress(int MiniGanes, float time)
    {
        float startC = Rang.instance.GetRangF(Progress.game.exp - GetStarsOnMiniGames(MiniGanes, time)) / 1000;
        float endC = Rang.instance.GetRangF(Progress.game.exp) / 1000;
        float cof = startC;

        if (Rang.instance.GetRangI(Progress.game.exp - GetStarsOnMiniGames(MiniGanes, time)) != 9)
        {
            // Started without waiting, so the experience text counts up while the bar fills.
            StartCoroutine(UpdCountEXP(MiniGanes, time));
            // An end fraction below the start means the rank went up. The bar fills to 1, the
            // badges switch to the new rank, and the bar then refills from 0 to the end fraction.
            if (endC < startC)
            {
                while (cof <= 1)
                {
                    cof += 0.005f;
                    imgProgress.fillAmount = cof;
                    scrollbar.value = cof;
                    yield return null;
                }
                // Clamped to 8 so that inxRang + 1 indexes at most badge 9.
                int inxRang = System.Math.Min(Rang.instance.GetRangI(Progress.game.exp), 8);
                RightRangs[inxRang + 1].SetActive(true);
                LeftRangs[inxRang].SetActive(true);
                WimGame[MiniGanes - 1].SetActive(true);
                cof = 0;
                while (cof <= endC)
                {
                    cof += 0.005f;
                    imgProgress.fillAmount = cof;
                    scrollbar.value = cof;
                    yield return null;
                }
            }
            else
            {
                while (cof <= endC)
                {
                    cof += 0.005f;
                    imgProgress.fillAmount = cof;
                    scrollbar.value = cof;
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same tens-then-ones stepping as ShowResult, but updates only the experience text.
    /// </summary>
    IEnumerator UpdCountEXP(int MiniGanes, float time)
    {
        int total = GetStarsOnMiniGames(MiniGanes, time);
        int count10 = total / 10;
        int Count1 = total - (count10 * 10);
        int newTotal = 0;
        for (int i = 0; i <= count10; i++)
        {
            newTotal = i * 10;
            txtExp.text = newTotal.ToString();
            yield return null;
            yield return null;
        }
        for (int i = 0; i < Count1; i++)
        {
            newTotal++;
            txtExp.text = newTotal.ToString();
            yield return null;
            yield return null;
        }
    }

    /// <summary>
    /// Takes a 1-based mini-game number. Games 3, 4 and 5 play an intro sound. A number above the
    /// count of MiniGames opens the panel without a per-game view.
    /// </summary>
    internal void ShowPanelMiniGames(int numberNiniGames)
    {
        curentGame = numberNiniGames;
        Message.SetActive(true);
        PanelMiniGames.SetActive(true);
        if (numberNiniGames == 3)
        {
            SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, soundStartMiniGame3);
        }
        else if (numberNiniGames == 4)
        {
            SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, soundStartMiniGame4);
        }
        else if (numberNiniGames == 5)
        {
            SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, soundStartMiniGame5);
        }

        if (MiniGames.Count < numberNiniGames)
            return;
        MiniGames[numberNiniGames - 1].SetActive(true);
    }

    /// <summary>
    /// Chooses the scene from CurentMiniGames minus one: 0 goes to Office, 1 to 6 go to
    /// startingPoint_1, and any other value keeps Scenes.Sample.
    /// </summary>
    void OnBtnNextClick()
    {
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, clickS);
        Scenes tmpS = Scenes.Sample;
        switch (Progress.miniGames.CurentMiniGames - 1)
        {
            case 0:
                tmpS = Scenes.Office;
                break;
            case 1:
                tmpS = Scenes.startingPoint_1;
                break;
            case 2:
                tmpS = Scenes.startingPoint_1;
                break;
            case 3:
                tmpS = Scenes.startingPoint_1;
                break;
            case 4:
                tmpS = Scenes.startingPoint_1;
                break;
            case 5:
                tmpS = Scenes.startingPoint_1;
                break;
            case 6:
                tmpS = Scenes.startingPoint_1;
                break;

            default:

                break;
        }
        if (SceneLoader.Instance == null)
        {
            // The fallback loads by the enum name, so each Scenes name must match a scene name in
            // the build.
            SceneManager.LoadScene(tmpS.ToString());
        }
        else
        {
            SceneLoader.Instance.SwitchToScene(tmpS);
        }



    }
    /// <summary>
    /// Stores the scene to return to in Progress.game.onShopClick, Office when on mini-game 1 and
    /// startingPoint_1 otherwise, then opens Shop.
    /// </summary>
    void OnBtnShopClick()
    {
        if (Progress.miniGames.CurentMiniGames == 1)
        {
            Progress.game.onShopClick = Scenes.Office;
        }
        else
        {
            Progress.game.onShopClick = Scenes.startingPoint_1;
        }

        if (SceneLoader.Instance == null)
        {
            SceneManager.LoadScene(Scenes.Shop.ToString());
        }
        else
        {
            SceneLoader.Instance.SwitchToScene(Scenes.Shop);
        }
    }
    void OnBtnPlayMiniGamesClick()
    {
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, clickS);
        ClosoMessagePanel();
        OnBtnPlayClick(curentGame);
    }
    /// <summary>
    /// Moves on to the next mini-game. If that number is 1 it loads Office, otherwise it asks the
    /// starting-point view to show the next preview.
    /// </summary>
    void OnBtnSkipClick()
    {
        ClosoMessagePanel();
        Progress.miniGames.NextMiniGames();
        if (Progress.miniGames.CurentMiniGames == 1)
        {
            if (SceneLoader.Instance == null)
            {
                SceneManager.LoadScene(Scenes.Office.ToString());
            }
            else
            {
                SceneLoader.Instance.SwitchToScene(Scenes.Office);
            }
        }
        else
        {
            ViewStartingPoint_1.OnShowPreviewMiniGame();
        }
    }
    private void onbtnSettingsInternet()
    {
    }
    /// <summary>
    /// Mini-games 2 and 3 jump to 4 and load startingPoint_1, and mini-game 5 resets to 1 and loads
    /// Office. The second check runs after the first, but a value just set to 4 does not match it,
    /// so only one scene change happens. Other values only close the panel.
    /// </summary>
    private void OnbtnNoInternet()
    {
        ClosoMessagePanel();
        if (Progress.miniGames.CurentMiniGames == 2 || Progress.miniGames.CurentMiniGames == 3)
        {
            Progress.miniGames.CurentMiniGames = 4;
            if (SceneLoader.Instance == null)
            {
                SceneManager.LoadScene(Scenes.startingPoint_1.ToString());
            }
            else
            {
                SceneLoader.Instance.SwitchToScene(Scenes.startingPoint_1);
            }
        }
        if (Progress.miniGames.CurentMiniGames == 5)
        {
            Progress.miniGames.CurentMiniGames = 1;
            if (SceneLoader.Instance == null)
            {
                SceneManager.LoadScene(Scenes.Office.ToString());
            }
            else
            {
                SceneLoader.Instance.SwitchToScene(Scenes.Office);
            }
        }
    }
    private void ShowPanelNoWIFI()
    {
        Message.SetActive(true);
        PanelWIFI.SetActive(true);
    }
    private bool IsInternet()
    {
        // This checks only the reachability flag reported by the device, not whether a connection
        // actually succeeds.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Shows the no-internet panel instead when the device reports no reachability. Until the
    /// tutorial flag is set, both buttons are disabled and three narration clips play in a chain
    /// through AudioPlayEnded.
    /// </summary>
    public void ShowShopReal()
    {
        if (!IsInternet())
        {
            ShowPanelNoWIFI();
            return;
        }
        Message.SetActive(true);
        tmpSound = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetSound("p-128"));
        PanelShopReal.SetActive(true);
        if (!Progress.tutorial.isTutorialShopReal)
        {
            btnYesShopReal.enabled = false;
            btnNOShopReal.enabled = false;
            tmpSound.AudioPlayEnded += TmpSound_AudioPlayEnded;
        }
    }

    /// <summary>
    /// Each chained handler unsubscribes from the clip that just ended before replacing tmpSound,
    /// so it runs only once. This step plays the second clip and pulses the Yes button.
    /// </summary>
    private void TmpSound_AudioPlayEnded()
    {
        tmpSound.AudioPlayEnded -= TmpSound_AudioPlayEnded;
        tmpSound = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetSound("p-129"));
        StartCoroutine(Blick(btnYesShopReal.transform, curve));

        tmpSound.AudioPlayEnded += TmpSound_AudioPlayEnded1;
    }

    /// <summary>
    /// The last step plays the third clip, pulses the No button, marks the tutorial done and
    /// enables both buttons again.
    /// </summary>
    private void TmpSound_AudioPlayEnded1()
    {

        tmpSound.AudioPlayEnded -= TmpSound_AudioPlayEnded1;
        tmpSound = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetSound("p-130"));
        StartCoroutine(Blick(btnNOShopReal.transform, curve));
        Progress.tutorial.isTutorialShopReal = true;
        btnYesShopReal.enabled = true;
        btnNOShopReal.enabled = true;
    }

    void OnbtnNOShopReal()
    {
        // Stops any narration still playing before the panel closes and the static action runs.
        if (tmpSound != null)
        {
            tmpSound.Dectivate();
        }
        ClosoMessagePanel();
        OnNoShopReal.Invoke();
    }
    void OnbtnYesShopReal()
    {
        if (tmpSound != null)
        {
            tmpSound.Dectivate();
        }
        ClosoMessagePanel();
        OnYesShopReal.Invoke();
    }

    /// <summary>
    /// Hides the Message root, every panel and the per-game views.
    /// </summary>
    void ClosoMessagePanel()
    {
        Message.SetActive(false);
        PanelMiniGames.SetActive(false);
        PanelWin.SetActive(false);
        PanelShopReal.SetActive(false);
        PanelWIFI.SetActive(false);
        PanelConfirPurchase.SetActive(false);
        MiniGames.ForEach(i => { i.SetActive(false); });
    }

    /// <summary>
    /// t grows by half the frame time, so the scale curve plays over about two seconds. It sets x
    /// and y from the curve and keeps z at 1.
    /// </summary>
    public IEnumerator Blick(Transform tran, AnimationCurve curve)
    {
        float t = 0;
        while (t <= 1)
        {
            t += Time.deltaTime / 2;
            tran.localScale = new Vector3(curve.Evaluate(t), curve.Evaluate(t), 1);
            yield return null;
        }
    }
}
