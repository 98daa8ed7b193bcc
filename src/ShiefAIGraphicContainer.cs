/*
 * Graphic side of the thief: caches the root's ShiefAIMiniGames_5 and its own renderer and Spine
 * animation, and ends the chase by making the thief slip. The slip happens when the view's timer
 * reaches 8 or less, or when a collider named Banana enters this trigger, whichever comes first.
 * It calls the thief's Slip and then the static OnEnd, which PlayerMiniGames_5 handles to stop and
 * make the catch.
 */
using System;
using UnityEngine;
using Spine.Unity;

public class ShiefAIGraphicContainer : MonoBehaviour
{
    private ShiefAIMiniGames_5 playerController;
    private MeshRenderer render;
    private SkeletonAnimation anim;

    /// <summary>
    /// Starts as an empty lambda, so invoking it with no subscribers does not throw.
    /// </summary>
    public static Action OnEnd = () => { };

    void OnEnable()
    {
        playerController = transform.root.GetComponent<ShiefAIMiniGames_5>();
        render = GetComponent<MeshRenderer>();
        anim = GetComponent<SkeletonAnimation>();
    }

    private ViewMiniGames_5 view;
    // Use this for initialization
    void Start()
    {
        // Found in Start; Update reads its timer every frame.
        view = FindObjectOfType<ViewMiniGames_5>();
    }

    public ShiefAIMiniGames_5 GetPlayerController()
    {
        return playerController;
    }


    public MeshRenderer GetRenderer()
    {
        return render;
    }

    public SkeletonAnimation GetSkeletonAnimation()
    {
        return anim;
    }
    bool one = false;
    private void Update()
    {
        // The one flag makes the slip fire only once, from the timer or the banana.
        if (view.timer.currentTime <= 8f && !one)
        {
            Slip();

        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Matches the exact object name Banana.
        if (other.gameObject.name == "Banana" && !one)
        {
            Slip();
            return;
        }
    }

    void Slip()
    {
        one = true;

        playerController.Slip();
        // The thief's Slip runs before OnEnd listeners react.
        OnEnd();
    }
}
