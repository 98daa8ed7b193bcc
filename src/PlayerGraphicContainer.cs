using UnityEngine;
using Spine.Unity;
using FenveFen;

/// <summary>
/// Player graphic: the lane-moving child of the player, with its animation and the puff shown on
/// a wheel.
/// </summary>
public class PlayerGraphicContainer : MonoBehaviour
{
    public enum SpineAnimations
    {
        Jump,
        Run
    }

    public SkeletonAnimation animPuff;

    private PlayerMiniGames_5 playerController;
    private MeshRenderer render;
    private SkeletonAnimation anim;

    void OnEnable()
    {
        playerController = transform.root.GetComponent<PlayerMiniGames_5>();
        render = GetComponent<MeshRenderer>();
        anim = GetComponent<SkeletonAnimation>();
    }

    public PlayerMiniGames_5 GetPlayerController()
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

    /// <summary>
    /// The animation names are the enum names.
    /// </summary>
    public void PlayAnim(SpineAnimations animation, bool loop)
    {
        Utils.SetSpineAnimation(anim, animation.ToString(), string.Empty, loop);
    }
}
