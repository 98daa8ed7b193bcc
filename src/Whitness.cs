using System;
using FenveFen;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The witness: tells when it is ready and plays the animation of the state it is sent.
/// </summary>
public class Whitness : MonoBehaviour
{
    public static Action OnWhitnessReady = delegate { };
    public static Action<StanCharacter> OnСhangeStanWhitness = delegate { };
    public SkeletonAnimation ani;

    void OnEnable()
    {
        OnСhangeStanWhitness += СhangeStanWhitness;
    }

    void OnDisable()
    {
        OnСhangeStanWhitness -= СhangeStanWhitness;
    }

    void Start()
    {
        OnWhitnessReady.Invoke();
    }

    void СhangeStanWhitness(StanCharacter stan)
    {
        if (stan == StanCharacter.idle)
        {
            Utils.SetSpineAnimation(ani, "Idle", string.Empty, true);
        }
    }
}
