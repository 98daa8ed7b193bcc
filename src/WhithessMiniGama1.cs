using System;
using FenveFen;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The witness in mini-game 1: nods at a right pick and shakes its head at a wrong one.
/// </summary>
public class WhithessMiniGama1 : MonoBehaviour
{
    public static Action<bool> OnWhitness = delegate { };
    public SkeletonAnimation ani;

    void OnEnable()
    {
        OnWhitness += Answer;
    }

    void OnDisable()
    {
        OnWhitness -= Answer;
    }

    void Answer(bool right)
    {
        Utils.SetSpineAnimation(ani, right ? "Yes" : "No", "Idle");
    }
}
