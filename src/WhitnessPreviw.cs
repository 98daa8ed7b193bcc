using System;
using FenveFen;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The witness in the preview of mini-game 1: talks to the detective, then idles.
/// </summary>
public class WhitnessPreviw : MonoBehaviour
{
    public static Action OnWhitnessTalk = delegate { };
    public SkeletonAnimation ani;

    void OnEnable()
    {
        OnWhitnessTalk += Talk;
    }

    void OnDisable()
    {
        OnWhitnessTalk -= Talk;
    }

    void Talk()
    {
        Utils.SetSpineAnimation(ani, "Talk", "Idle");
    }
}
