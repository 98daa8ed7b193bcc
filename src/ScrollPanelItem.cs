/*
 * A horizontal swipe carousel for a UI strip. Pointer down and up record the press positions, and
 * DragEnd turns a mostly horizontal swipe into a new target x that is 632 units further along.
 * While dragging is set, Update moves items that pass the edge markers to the other end, then
 * eases the panel toward the target. Once the panel settles, the item resting near Centre is
 * reported through OnCheckWin. Awake shuffles the items before the first swipe.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

public class ScrollPanelItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public List<RectTransform> items;
    public RectTransform MarlerLeft;
    public RectTransform MarlerRight;
    public UnityEngine.UI.RawImage goRed;
    public int index;
    public RectTransform Centre;
    private RectTransform Scrollpanel;
    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;
    private float dir;
    private bool dragging;
    private float position;
    /// <summary>
    /// Both callbacks start as empty lambdas, so they can be invoked without a
    /// NullReferenceException when nothing has subscribed.
    /// </summary>
    public Action<int> OnBlock = (a) => { };
    public Action<string,int> OnCheckWin = (a,b) => { };
    public float widthSpawn =1f;
    /// <summary>
    /// This index wraps within 0 to Count - 1. For example, with five items at 4, a left swipe
    /// gives 5, which wraps to 0.
    /// </summary>
    private int minimgNum = 2;


    void Awake()
    {
        Scrollpanel = GetComponent<RectTransform>();
        
        Shuffle(items, Progress.game.thief);

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        firstPressPos = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        secondPressPos = eventData.position;

        // Positions are truncated before comparing, so 100.3 and 100.9 both count as 100 and the
        // release is ignored as a tap.
        if ((int)secondPressPos.x == (int)firstPressPos.x)
        {
            return;
        }

        // The flag is set before DragEnd runs so that Update starts animating. DragEnd clears it
        // again if the swipe turns out not to be horizontal.
        dragging = true;
        DragEnd();
    }
    void DragEnd()
    {
        if (!Progress.tutorial.isTutorialMiniGame1)
        {
            IdentikitView.OnTutorialOff();
        }
        // After normalising, only direction matters. A swipe of (-100, 30) becomes about (-0.96,
        // 0.29), which gives dir -1.
        currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
        currentSwipe.Normalize();

        firstPressPos = Vector2.zero;

        // A mostly vertical swipe leaves the strip where it is.
        if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
        {
            dir = -1;
        }
        else if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
        {
            dir = 1;
        }
        else
        {
            dragging = false;
            return;
        }

        if (dir < 0)
        {
            minimgNum++;
            // The target accumulates across swipes and is never reset, so each swipe adds one more
            // 632-unit step.
            position -= (632);
        }
        else
        {
            minimgNum--;
            position += (632);
        }
        if (minimgNum > items.Count - 1)
        {
            minimgNum = 0;
        }
        else if (minimgNum < 0)
        {
            minimgNum = items.Count - 1;
        }
        if (goRed.enabled)
        {
            goRed.enabled = false;
        }
        OnBlock(index);
    }

    void Update()
    {
        if (dragging)
        {
            TranslatePosition();
            LerpToPosition(position);
        }
    }

    void LerpToPosition(float position)
    {
        // A lerp factor of deltaTime * 5 eases toward the target but never quite reaches it. The
        // 0.4 tolerance decides when the motion ends.
        var x = Mathf.Lerp(Scrollpanel.anchoredPosition.x, position, Time.deltaTime * 5f);
        if (x <= (position + 0.4f) && x >= (position - 0.4f))
        {
            dragging = false;
            // Only the first item within 40 units of Centre is reported. If no item is that close,
            // no win check happens.
            foreach (RectTransform rt in items)
            {
                if (rt.position.x > Centre.position.x - (40))
                {
                    if (rt.position.x < Centre.position.x + (40))
                    {
                        OnCheckWin(rt.gameObject.name, index);
                        return;
                    }
                }
            }
        }
        Vector2 newpos = new Vector2(x, Scrollpanel.anchoredPosition.y);
        Scrollpanel.anchoredPosition = newpos;

    }

    void TranslatePosition()
    {
        foreach (RectTransform rt in items)
        {
            if (rt.position.x < MarlerLeft.position.x && dir < 0)
            {
                // Finds the right edge of the rightmost item. For example, a centre of 300 and a
                // width of 200 give 400, so a 200-wide item is placed at 500.
                float max = items[0].anchoredPosition.x + items[0].sizeDelta.x / 2;

                foreach (RectTransform rtr in items)
                {
                    if (max < (rtr.anchoredPosition.x + rtr.sizeDelta.x / 2))
                    {
                        max = rtr.anchoredPosition.x + rtr.sizeDelta.x / 2;
                    }
                }
                rt.anchoredPosition = new Vector2(max + rt.sizeDelta.x / 2, rt.anchoredPosition.y);
            }
            else if (rt.position.x > MarlerRight.position.x && dir > 0)
            {
                // This mirrors the left case, finding the leftmost edge so the item can be
                // appended before it.
                float min = items[0].anchoredPosition.x - items[0].sizeDelta.x / 2;

                foreach (RectTransform rtri in items)
                {
                    if (min > (rtri.anchoredPosition.x - rtri.sizeDelta.x / 2))
                    {
                        min = rtri.anchoredPosition.x - rtri.sizeDelta.x / 2;
                    }
                }

                rt.anchoredPosition = new Vector2(min - rt.sizeDelta.x / 2, rt.anchoredPosition.y);
            }
        }
    }

    public List<RectTransform> Shuffle(List<RectTransform> list, string namewin)
    {
        // Each position from the front is swapped with a random later one. The method reads
        // list[2], so it needs at least three items.
        for (int i = 0; i < list.Count; i++)
        {
            // Random.Range with ints excludes the upper bound, so a runs from i to Count - 1.
            // Positions are swapped along with the list entries, so list order always matches the
            // on-screen layout.
            int a = UnityEngine.Random.Range(i, list.Count);
            Vector2 coord = list[a].anchoredPosition;
            RectTransform det = list[a];

            list[a].anchoredPosition = list[i].anchoredPosition;
            list[a] = list[i];

            list[i].anchoredPosition = coord;
            list[i] = det;
        }
        if (list[2].gameObject.name == namewin) // the winning item must not start in the centre
        {
            // The method reshuffles until the named item leaves index 2, so a list holding that
            // item in every slot would recurse forever.
            Shuffle(list, namewin);
        }

        return list;
    }
}
