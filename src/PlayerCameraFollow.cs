/*
 * Smoothly moves the camera toward the target plus Offset on X and Z while keeping its own height.
 * It stops following when the static ShiefAIGraphicContainer.OnEnd event fires, which it
 * subscribes to in OnEnable and unsubscribes from in OnDisable.
 */
using UnityEngine;
public class PlayerCameraFollow : MonoBehaviour
{
    public Vector3 Offset = new Vector3(-5f, 0f, -10f);
    public Transform TargetTransform;
    public float FollowSpeed = 10f;
    private Transform _transform;
    private Vector3 _targetTempTransform;
    private bool move = true;
    private void OnEnable()
    {
        ShiefAIGraphicContainer.OnEnd += End;
    }
    private void End()
    {
        Debug.Log("10");
        // Nothing here sets move back to true, so following stays stopped after OnEnd.
        move = false;
    }
    private void OnDisable()
    {
        ShiefAIGraphicContainer.OnEnd -= End;
    }
    Vector3 velocity = Vector3.zero;
    void Awake()
    {
        _transform = transform;
    }

    void Start()
    {
    }

    void Update()
    {
        if (move == false)
        {
            return;
        }
        // Uses a 0.1 second smoothing time, and the ref velocity field carries the damping speed
        // from one frame to the next.
        _targetTempTransform = Vector3.SmoothDamp(_transform.position, TargetTransform.position + Offset, ref velocity, 0.1f);
        _targetTempTransform.y = _transform.position.y;


        _transform.position = _targetTempTransform;
    }
    void OnDestroy()
    {
    }
}
