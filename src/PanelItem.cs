/*
 * Drives one swipeable carousel of photo tiles. AddItem clones a template tile for each photo and
 * places the copies in a row. A horizontal swipe moves the selected index with wrap-around, and
 * DragElement slides the strip until that tile is centred, then moves far tiles to the opposite
 * end so the row seems endless. Presses are ignored while a slide runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class PanelItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public ItemImage item;
    public int index;
    public GameObject Win;
    public RawImage goRed;

    [Header("Settings Scroll")]
    public RectTransform panel;
    public RectTransform Scrolpanel;
    public RectTransform center;
    /// <summary>
    /// width is the gap AddItem leaves between tiles; widthT is how far from center a tile may sit
    /// before it is moved to the other end.
    /// </summary>
    public float width = 50;
    public int widthT = 700;
    public int minimgNum = 0;
    float totalWidth;
    float[] distance;
    float[] distReposition;
    float dir;
    bool dragging = false;
    bool inited = false;
    bool first = false;
    int ImgDistance = 0;
    int imgLength;
    Vector2 firstPressPos;
    Vector2 secondPressPos;
    Vector2 currentSwipe;

    List<ItemImage> items = new List<ItemImage>();


    public void Start()
    {
        imgLength = items.Count;
        distance = new float[imgLength];
        distReposition = new float[imgLength];
        // Requires at least two tiles, so AddItem must have run twice before Start; the spacing
        // assumes the even layout AddItem produces.
        ImgDistance = (int)Mathf.Abs(items[1].Reck.anchoredPosition.x - items[0].Reck.anchoredPosition.x);
        float min = Mathf.Min(distance);

        for (int i = 0; i < items.Count; i++)
        {
            if (min == distance[i])
            {
                minimgNum = i;
            }
        }

        dragging = true;
        StartCoroutine(DragElement());

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!dragging)
        {
            firstPressPos = eventData.position;
        }

    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!dragging && firstPressPos != Vector2.zero)
        {

            secondPressPos = eventData.position;
            DragOff();
        }
    }

    void DragOff()
    {
        if (!Progress.tutorial.isTutorialMiniGame1)
        {
            IdentikitView.OnTutorialOff();
        }
        // After normalising, a y value between -0.5 and 0.5 keeps a swipe within 30 degrees of
        // horizontal; for example (100, 40) normalises to about (0.93, 0.37) and counts as a right
        // swipe.
        currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
        currentSwipe.Normalize();
        firstPressPos = Vector2.zero;

        //swipe left
        if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
        {
            dir = -1;
        }
        //swipe right
        else if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
        {
            dir = 1;
        }
        // A tap or a mostly vertical swipe leaves the selection where it is.
        else
        {
            return;
        }
        if (dir < 0)
        {
            // A left swipe advances to the next tile; the wrap below takes index 5 of five tiles
            // back to 0, and -1 to 4.
            minimgNum++;
        }
        else
        {
            minimgNum--;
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
        dragging = true;
        StartCoroutine(DragElement());
    }

    IEnumerator DragElement()
    {
        while (dragging)
        {
            // Targets the negative tile x so that tile lands at the strip's origin; yielding true
            // waits one frame, like yielding null.
            LerpToBttn(-items[minimgNum].Reck.anchoredPosition.x);
            yield return true;
        }

        for (int i = 0; i < items.Count; i++)
        {
            // A positive value means the tile is left of center; a tile beyond widthT is shifted
            // right by the row length (five tiles 350 apart move 1750), and the mirror case shifts
            // left.
            distReposition[i] = center.GetComponent<RectTransform>().position.x - items[i].Reck.position.x;
            distance[i] = Mathf.Abs(distReposition[i]);

            if (distReposition[i] > widthT)
            {
                float curX = items[i].Reck.anchoredPosition.x;
                float curY = items[i].Reck.anchoredPosition.y;

                Vector2 newAnchoredPos = new Vector2(curX + (imgLength * ImgDistance), curY);

                items[i].Reck.anchoredPosition = newAnchoredPos;
            }

            if (distReposition[i] < widthT * -1)
            {
                float curX = items[i].Reck.anchoredPosition.x;
                float curY = items[i].Reck.anchoredPosition.y;

                Vector2 newAnchoredPos = new Vector2(curX - (imgLength * ImgDistance), curY);

                items[i].Reck.anchoredPosition = newAnchoredPos;
            }
        }



    }

    void LerpToBttn(float position)
    {
        // Moves 5 times deltaTime of the remaining gap each frame, about 8% at 60 fps, and stops
        // the slide once within 0.4 units of the target.
        float newX = Mathf.Lerp(Scrolpanel.anchoredPosition.x, position, Time.deltaTime * 5f);
        if (newX <= position + 0.4f && newX >= position - 0.4f)
        {
            dragging = false;
            if (!first)
            {
                first = true;
            }
        }
        Vector2 newPosition = new Vector2(newX, Scrolpanel.anchoredPosition.y);
        Scrolpanel.anchoredPosition = newPosition;
    }

    public void AddItem(string name, Texture2D tex, Rect reck)
    {
        ItemImage newItem = GameObject.Instantiate(item.gameObject).GetComponent<ItemImage>();
        newItem.transform.SetParent(item.transform.parent);
        newItem.gameObject.name = name;
        newItem.Reck.anchoredPosition = new Vector2(totalWidth, 0);
        newItem.RawImg.texture = tex;
        newItem.RawImg.uvRect = reck;
        newItem.Name = name;
        newItem.transform.localScale = new Vector3(1f, 1f, 1f);
        newItem.gameObject.SetActive(true);

        // Sets the next tile's x: a 300-wide tile with width 50 puts the following tile 350
        // further along.
        totalWidth += newItem.Reck.sizeDelta.x + width;

        items.Add(newItem);
    }



}
