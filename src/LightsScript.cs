/*
 * Plays the "Lightning" Spine animation when a collider on the "player" layer enters this trigger,
 * and "Idle" when one exits.
 */
using UnityEngine;

public class LightsScript : MonoBehaviour
{
    public Spine.Unity.SkeletonAnimation anim;
    /// <summary>
    /// This flag and the next are set on first use and never cleared, so each animation switch
    /// happens at most once per component.
    /// </summary>
    bool playAnim;
    bool playAnim1;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!playAnim && collision.gameObject.layer == LayerMask.NameToLayer("player"))
        {
            playAnim = true;
            FenveFen.Utils.SetSpineAnimation(anim, "Lightning", "", false, 0, 0);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!playAnim1 && collision.gameObject.layer == LayerMask.NameToLayer("player"))
        {
            playAnim1 = true;
            FenveFen.Utils.SetSpineAnimation(anim, "Idle", "", false, 0, 0);
        }
    }

 
}
