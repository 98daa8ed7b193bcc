using System;
using System.Collections;
using FenveFen;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Stage 5 preview: reveals the thief to chase, then raises Character.OnCharacterReady so the
/// starting point loads the chase.
/// </summary>
public class ChoseThief : MonoBehaviour
{
    public static Action OnPlayAnim = delegate { };
    public SkeletonAnimation anim;
    public float timeReveal = 3f;

    void OnEnable()
    {
        OnPlayAnim += PlayAnim;
    }

    void OnDisable()
    {
        OnPlayAnim -= PlayAnim;
    }

    void PlayAnim()
    {
        // Skin names as the cloud in Character uses them.
        string skin = "Panda";
        switch (Utils.GetCurrentThiefs())
        {
            case Thief.Raccoon:
                skin = "Raccoon";
                break;
            case Thief.Batman:
                skin = "Cat";
                break;
            case Thief.Giraffe:
                skin = "Giraffe";
                break;
            case Thief.Dog:
                skin = "Dog";
                break;
        }
        anim.Skeleton.SetSkin(anim.Skeleton.data.FindSkin(skin));
        Utils.SetSpineAnimation(anim, "CriminalsPopUp", "Idle");
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(timeReveal);
        Character.OnCharacterReady.Invoke();
    }
}
