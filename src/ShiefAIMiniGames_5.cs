using System;
using System.Collections;
using FenveFen;
using UnityEngine;

/// <summary>
/// Thief side of the chase: runs along x on four lanes, changes lane now and then until noChange
/// is set, and stops when he slips.
/// </summary>
public class ShiefAIMiniGames_5 : MonoBehaviour
{
    [Space(10)] public ShiefAIGraphicContainer ShiefAIGraphicContainer;
    /// <summary>
    /// As on the player: LineIndex is 1-based (1 to 4) and MovePoints is indexed with LineIndex - 1.
    /// </summary>
    public Transform[] MovePoints;

    [Space(10)]
    public int LineIndex = 1;

    public HintMiniGame5 hint;
    public Vector2 MoveVector = new Vector2(0.8f, 0);
    public float timeChangeLine = 2f;

    /// <summary>
    /// Set once the banana is thrown, so he stays in the lane it lands in.
    /// </summary>
    [HideInInspector]
    public bool noChange;

    private bool move = true;
    private bool _inMoveState;
    private float _timeLeftChange;

    private void Start()
    {
        _timeLeftChange = timeChangeLine;
        Utils.SetSpineAnimation(ShiefAIGraphicContainer.GetSkeletonAnimation(), "Run", string.Empty, true);
    }

    private void Update()
    {
        if (move == false)
        {
            return;
        }

        transform.position += (Vector3) MoveVector * Time.deltaTime;

        if (noChange || _inMoveState)
        {
            return;
        }

        _timeLeftChange -= Time.deltaTime;
        if (_timeLeftChange <= 0)
        {
            _timeLeftChange = timeChangeLine;
            // Any lane but his own: 1 to 3, shifted past the current one.
            int line = UnityEngine.Random.Range(1, 4);
            LineIndex = line >= LineIndex ? line + 1 : line;
            StartCoroutine(MoveToLineCoroutine(5f));
        }
    }

    public Transform GetTransform()
    {
        return transform;
    }

    public void Slip()
    {
        move = false;
        HideHint();
        Utils.SetSpineAnimation(ShiefAIGraphicContainer.GetSkeletonAnimation(), "Slip", string.Empty);
    }

    public void ShowHint()
    {
        hint.gameObject.SetActive(true);
    }

    public void HideHint()
    {
        hint.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves only the graphic's local y, as the player does.
    /// </summary>
    IEnumerator MoveToLineCoroutine(float speed)
    {
        _inMoveState = true;

        Transform graphic = ShiefAIGraphicContainer.transform;
        float targetPos = MovePoints[LineIndex - 1].localPosition.y;

        while (Math.Abs(graphic.localPosition.y - targetPos) > 0.01)
        {
            float moveYPos = Mathf.MoveTowards(graphic.localPosition.y, targetPos, speed * Time.deltaTime);
            graphic.localPosition = new Vector3(graphic.localPosition.x, moveYPos, graphic.localPosition.z);
            yield return null;
        }

        ShiefAIGraphicContainer.GetRenderer().sortingOrder = LineIndex;
        _inMoveState = false;
    }
}
