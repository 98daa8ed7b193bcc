/*
 * Drives a Spine-animated car that reacts to the player entering and leaving a trigger, as
 * reported through CarEvent's events. On entry it plays a start animation and sound, calls
 * MovePuppy.OnWhiste, and slides horizontally over timeMove seconds to a point beside PointToMove,
 * then switches to the wait animation. On exit it stops that slide, plays a closing animation and
 * drives off in dir at Speed. Once it is 1.5 units past the camera's visible edge, it disables
 * itself. The start and end flags are set once and never cleared, so each reaction runs at most
 * once per component.
 */
#pragma warning disable 0219
using System.Collections;
using FenveFen;
using Spine.Unity;
using UnityEngine;

public class CarAnim : MonoBehaviour
{
	private enum animName
    {
        Idle,
        MovePhotoHunt,
        SlowMoveMap,
        StartMap,
        WaitMap
    }

    public enum directoin
    {
        left,
        right
    }

    public Transform PointToMove;
    public float Speed = 1;
    public float timeMove = 1;
    public SkeletonAnimation anim;
    public directoin dir;
    public AnimationCurve curve;

    /// <summary>
    /// Visible world height and width of the main camera, taken on enable and used by MoveEnd to
    /// find the screen edges.
    /// </summary>
    private float height;
    private float width;
    private Camera cam;
    private Vector2 EndPoint;
    private bool start;
    private bool end;

    private void OnEnable()
    {
        // Handlers are attached only while enabled and removed in OnDisable, so a disabled car
        // ignores collisions.
        CarEvent.OnColisionEnter += ColisionEnter;
        CarEvent.OnColisionExit += ColisionExit;
        cam = Camera.main;
        // An orthographic camera shows 2 * orthographicSize units vertically; size 5 at aspect
        // 1.78 gives 10 by 17.8.
        height = 2 * cam.orthographicSize;
        width = height * cam.aspect;
    }

    private void OnDisable()
    {
        CarEvent.OnColisionEnter -= ColisionEnter;
        CarEvent.OnColisionExit -= ColisionExit;
    }

    private void ColisionEnter(Collider2D col)
    {
        // Only colliders on the player layer count, and the start flag stops a second arrival.
        if (col.gameObject.layer == LayerMask.NameToLayer("player") && !start)
        {
            start = true;
            anim.SetSpineAnimation(animName.StartMap.ToString());
            SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetGameSound("Р_221"));
            StartCoroutine(MoveTO());
            MovePuppy.OnWhiste();
        }
    }

    private void ColisionExit(Collider2D col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("player") && !end)
        {
            end = true;
            anim.SetSpineAnimation("WaitCloseWindow", animName.SlowMoveMap.ToString(), false);
            // An arrival still running stops here, so it neither holds the car nor sets WaitMap.
            StopAllCoroutines();
            StartCoroutine(MoveEnd());
        }
    }

    private IEnumerator MoveTO()
    {
        Vector2 startPoint = transform.position;
        // Target x sits half of PointToMove's BoxCollider2D size.y away from its centre. For
        // example, x 10 and size.y 4 give 12 for left and 8 for right. Only x is used for the
        // slide.
        if (dir == directoin.left)
            EndPoint =
                new Vector2(
                    PointToMove.position.x + PointToMove.GetComponent<BoxCollider2D>().size.y / 2,
                    PointToMove.position.y);
        else
            EndPoint =
                new Vector2(
                    PointToMove.position.x - PointToMove.GetComponent<BoxCollider2D>().size.y / 2,
                    PointToMove.position.y);

        float t = 0;
        // t grows by the frame's share of timeMove, so the slide lasts about timeMove seconds.
        // Mathf.Lerp clamps t, so the frame that passes 1 lands exactly on EndPoint.x.
        while (t < 1)
        {
            t += Time.deltaTime / timeMove;
            transform.position = new Vector3(Mathf.Lerp(startPoint.x, EndPoint.x, t), transform.position.y, transform.position.z);
            yield return null;
        }

        anim.SetSpineAnimation(animName.WaitMap.ToString());
    }

    private IEnumerator MoveEnd()
    {
        Vector2 startPoint = transform.position;
        while (true)
        {
            if (dir == directoin.left)
            {
                // Translate defaults to local space, so the car's rotation affects the drive
                // direction.
                transform.Translate(Vector3.left * Time.deltaTime * Speed);
                // Exits once the car is 1.5 units past the left edge of the view measured in
                // OnEnable; the right branch mirrors this.
                if (transform.position.x < cam.transform.position.x - width / 2 - 1.5f)
                {
                    gameObject.SetActive(false);
                    yield break;
                }
            }
            else
            {
                transform.Translate(Vector3.right * Time.deltaTime * Speed);
                if (transform.position.x > cam.transform.position.x + width / 2 + 1.5f)
                {
                    gameObject.SetActive(false);
                    yield break;
                }
            }

            yield return null;
        }
    }
}
