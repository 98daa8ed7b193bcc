/*
 * Moves a GameObject so it sits on one edge of the main orthographic camera's view, shifted by
 * Offset. Start measures the view once and places the object. After that, each enabled instance
 * places itself again whenever the static OnChangeAnchor action is invoked. OnEnable subscribes it
 * to that action and OnDisable unsubscribes it.
 */
using System;
using UnityEngine;

public class AnchorsSystem : MonoBehaviour
{

    /// <summary>
    /// Starts as an empty lambda, so invoking it with no subscribers does nothing instead of
    /// throwing.
    /// </summary>
    public static Action OnChangeAnchor = () => { };
    public Anchors Anchor;
    public Vector2 Offset = Vector2.zero;
    float heightMainCamera;
    float widthMainCamera;
    public enum Anchors
    {
        Top, Down, left, Right
    }
    void OnEnable()
    {
        OnChangeAnchor += ChangeAnchor;
    }
    void OnDisable()
    {
        OnChangeAnchor -= ChangeAnchor;
    }

    void Start()
    {
        heightMainCamera = Camera.main.orthographicSize * 2;
        // Width is height times the screen aspect. For example, orthographicSize 5 on 1920x1080
        // gives height 10 and width about 17.78.
        widthMainCamera = heightMainCamera * Screen.width / Screen.height;
        ChangeAnchor();
    }
    /// <summary>
    /// Uses the cached sizes, so a call that arrives through OnChangeAnchor before Start runs sees
    /// zero sizes and places the object at the camera's centre plus Offset.
    /// </summary>
    private void ChangeAnchor()
    {
        switch (Anchor)
        {

            case Anchors.Top:
                // Top and Down change only y and use Offset.y. The left and Right cases change
                // only x and use Offset.x.
                transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y + heightMainCamera / 2 + Offset.y, transform.position.z);
                break;

            case Anchors.Down:
                transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y - heightMainCamera / 2 + Offset.y, transform.position.z);
                break;

            case Anchors.left:
                transform.position = new Vector3(Camera.main.transform.position.x - widthMainCamera / 2 + Offset.x, transform.position.y, transform.position.z);
                break;
            case Anchors.Right:
                transform.position = new Vector3(Camera.main.transform.position.x + widthMainCamera / 2 + Offset.x, transform.position.y, transform.position.z);
                break;
            default:

                break;
        }
    }
}
