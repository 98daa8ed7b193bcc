/*
 * Shows a caught-thief message panel. Activate enables the Thiefs entry whose name matches the
 * current game's thief, grows and spins the panel in over one second, and plays a win or loss
 * sound followed by a detention sound. It then starts a coroutine that waits two seconds, shrinks
 * the panel to zero and raises OnNeedDeactivate so a listener can hide it. Awake must run before
 * Activate because it caches the RectTransform that every tween uses.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiOffenderCaughtMessage : MonoBehaviour {

    public delegate void ActiveHandler();
    public event ActiveHandler OnNeedDeactivate;

    [SerializeField]
    private Image PlayerImage;

    [SerializeField]
    private Image ShiefImage;

    [SerializeField]
    private Image BorderBackImage;

    public bool win = true;

    [SerializeField]
    private Text ShiefDetentionText;

    public List<GameObject> Thiefs;

    private RectTransform _rectTransform;

    private SFXManagerItemBase_PlayOnce tmp;

    private AudioClip _caseIsClosed;
    private AudioClip _shiefCatchedLost;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();

    }

    public void Activate()
    {
        // If no object in Thiefs has the thief's name, Find returns null and the SetActive call
        // throws.
        Thiefs.Find(i => i.name == Progress.game.thief).SetActive(true);
        gameObject.SetActive(true);
        _rectTransform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

        // The panel starts almost invisible and upside down; the rotate-by tween below adds
        // another 180 degrees, so it finishes a full turn upright as it reaches scale 1.
        _rectTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
        // Passing true to SetUpdate makes the tween ignore Time.timeScale, so it still plays when
        // the game is paused.
        _rectTransform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetUpdate(UpdateType.Normal, true);
        _rectTransform.DOBlendableLocalRotateBy(new Vector3(0f, 0f, 180f), 1f).SetUpdate(UpdateType.Normal, true);

        bool canDetention = CheckIfCanDetention();

        AudioClip detentionClip = AudioConfig.instance.GetSound("p-65");

        if (win)
        {
            SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetGameSound("P_43"), 0f);

        }
        else
        {
            SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetGameSound("P_42"), 0f);

        }
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, detentionClip, 0f);
        StartCoroutine(WaitAndHidePaper());
    }

    private IEnumerator WaitAndHidePaper()
    {
        yield return new WaitForRealSeconds(2f);
        // The shrink takes one second, so listeners are told to deactivate about three seconds
        // after Activate.
        _rectTransform.DOScale(new Vector3(0f, 0f, 0f), 1f).SetUpdate(UpdateType.Normal, true).OnComplete(() =>
        {
            if (OnNeedDeactivate != null)
                OnNeedDeactivate();
        });
    }

    private Sprite LoadShiefPhoto()
    {
        Photo photo = MostWantedConfig.instance.photos.Find(x => { return x.Name.Equals(Progress.game.thief); });

        if (photo == null)
        {
            Debug.LogWarning("NOT FIND Progress.game.thief");
            return null;
        }
        Debug.Log("Name:" + photo.Name);
        return Sprite.Create(photo.photo, new Rect(0, 0, photo.photo.width, photo.photo.height), new Vector2(0.5f, 0.5f), 40);
    }

    private bool CheckIfCanDetention()
    {
        return true;
    }

    private void CallContinueGame()
    {
        FenveFen.SceneLoader.Instance.SwitchToScene(FenveFen.Scenes.MainMenu);
        // Resets the time scale so the loaded menu does not inherit a paused game.
        Time.timeScale = 1f;
    }
}
