/*
 * Shows one thief card on the most-wanted board, with its data looked up in Progress.thiefs by
 * this GameObject's name. On Start, a thief whose object is unavailable gets the no-buy state, the
 * block overlay and a photo dimmed to 35 percent alpha. A caught thief also shows the unblock
 * marker. A click plays the thief's voice clip, then a second clip if the object is still
 * unavailable. The static MostWantedView.sound flag holds off clicks on every card until that
 * chain ends.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class MostWantedItem : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public RectTransform Reck;
    public RawImage photo;
    public GameObject Unblock;
    public GameObject Block;
    public RawImage NeedObject;
    public GameObject Buy;
    public GameObject NoBuy;
    public Button Frame;

    AudioClip opusS;
    AudioClip needObjectS;

	private void OnEnable()
	{
        // The frame button routes into the same click path with a null event, so button and
        // pointer clicks share one sound lock.
        Frame.onClick.AddListener(() => OnPointerClick(null));
    }

    private void OnDisable()
    {
        Frame.onClick.RemoveAllListeners();
    }

    private void Start()
    {
        // Clips are chosen before any click can happen; a name that matches no case leaves both
        // clips null.
        GetSound();

        if(Progress.thiefs.GetThief(this.gameObject.name).ObjectAvailable)
        {
            Buy.SetActive(true);
            NoBuy.SetActive(false);
            // Only alpha changes; the photo's current RGB is kept.
            photo.color = new Color(photo.color.r, photo.color.g, photo.color.b, 1);
            Block.SetActive(false);
        }
        else
        {
            Buy.SetActive(false);
            NoBuy.SetActive(true);
            photo.color = new Color(photo.color.r, photo.color.g, photo.color.b, 0.35f);
            Block.SetActive(true);
        }

        // Caught is checked apart from ObjectAvailable, so Block and Unblock can show in any
        // combination.
        if (Progress.thiefs.GetThief(this.gameObject.name).Caught)
            {
              Unblock.SetActive(true);  
        }
        else
        {
            Unblock.SetActive(false); 
        }
    }

    private void OnBtnFrameClick()
    {
        var opus = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, opusS);
        // The handler fires when the clip finishes and continues the chain in EndOpus.
        opus.AudioPlayEnded += EndOpus;

    }

    void EndOpus()
    {
        // With the object available, the lock is released here. Otherwise it stays held through
        // the second clip.
        if (!Progress.thiefs.GetThief(this.gameObject.name).ObjectAvailable)
        {
            var opus = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, needObjectS);
            opus.AudioPlayEnded += EndNeedObject;
        }
        else
        {
            MostWantedView.sound = false;
        }
    }

    void EndNeedObject()
    {
        // Releases the lock taken in OnPointerClick so any card can start a chain again.
        MostWantedView.sound = false;
        NextScene();
    }

    void NextScene()
    {
    }

    void GetSound()
    {
        // Starts at Thief.None and keeps the last enum member whose name exactly matches the
        // GameObject name.
        Thief tmp = Thief.None;
        foreach (Thief ob in Enum.GetValues(typeof(Thief)))
        {
            if (ob.ToString() == this.gameObject.name)
            {
                tmp = ob;
            }
        }

        switch (tmp)
        {
            case Thief.Clown:
                {
                    opusS = AudioConfig.instance.GetSound("p-78");
                    needObjectS = AudioConfig.instance.GetSound("p-79");
                }
                break;
            case Thief.Raccoon:
                {
                    opusS = AudioConfig.instance.GetSound("p-82");
                    needObjectS = AudioConfig.instance.GetSound("p-83");
                }
                break;
            case Thief.Batman:
                {
                    opusS = AudioConfig.instance.GetSound("p-80");
                    needObjectS = AudioConfig.instance.GetSound("p-81");
                }
                break;
            case Thief.Giraffe:
                {
                    opusS = AudioConfig.instance.GetSound("p-84");
                    needObjectS = AudioConfig.instance.GetSound("p-85");
                }
                break;
            case Thief.Dog:
                {
                    opusS = AudioConfig.instance.GetSound("p-86");
                    needObjectS = AudioConfig.instance.GetSound("p-87");
                }
                break;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Pointer down and up go to MostWantedPanel, presumably so the panel can handle dragging
        // the board.
        MostWantedPanel.OnDown(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        MostWantedPanel.OnUp(eventData);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored while any card's chain is playing, because the flag is static and
        // shared by every card.
        if (!MostWantedView.sound)
        {
            MostWantedView.sound = true;
            OnBtnFrameClick();
        }
    }
}
