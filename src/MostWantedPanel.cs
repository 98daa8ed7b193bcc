/*
 * Runs a horizontal carousel of MostWantedItem entries whose selected index moves with the Left
 * and Right buttons or with a horizontal swipe. Update eases the scroll panel each frame toward
 * the selected item, and the button handlers keep the index inside one to Count minus two. Pointer
 * input arrives through the static OnDown and OnUp actions, and swipes only count once the office
 * tutorial is finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MostWantedPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public List<MostWantedItem> items = new List<MostWantedItem>();
    [Header("Settings Scroll")]
    public RectTransform panel;
    public RectTransform Scrolpanel;
    public RectTransform center;
    /// <summary>
    /// Index of the item the scroll panel is eased toward.
    /// </summary>
    public int minimgNum;
    private float width = 52;

    [Header("Buttons")]
    public Button Left;
    public Image leftBtn;
    public Button Right;
    public Image RightBtn;
    public int widthT = 700;

    private float totalWidth;
    private float[] distance;
    private float[] distReposition;

    private bool dragging;

    private int ImgDistance;
    private int imgLength;
    bool inited;

    private float dir;

    public Action<string, int> OnCheckWin = delegate { };
    public Action<int> OnBlock = delegate { };

    /// <summary>
    /// Static hooks, so pointer events raised elsewhere reach every enabled panel.
    /// </summary>
    public static System.Action<PointerEventData> OnDown = delegate { };
    public static System.Action<PointerEventData> OnUp = delegate { };

    public static System.Action OnLeftBtnClick = delegate { };
    public static System.Action OnRightBtnClick = delegate { };
    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;
    void OnEnable()
    {
        OnDown += OnPointerDown;
        OnUp += OnPointerUp;

        Left.onClick.AddListener(OnBtnLeftClick);
        Right.onClick.AddListener(OnBtnRightClick);
        var widthS = Mathf.Abs(leftBtn.GetComponent<RectTransform>().position.x - RightBtn.GetComponent<RectTransform>().position.x);
        // Spacing is one third of what remains after three item widths between the buttons:
        // buttons 900 apart with 200-wide items give (900 - 600) / 3 = 100.
        width = (widthS - (items[0].GetComponent<RectTransform>().sizeDelta.x) * 3) / 3;

        // Starts at a fixed 135.5 and adds each item's width plus the spacing; items must hold at
        // least one entry.
        totalWidth = 135.5f;
        foreach (var item in items)
        {
            totalWidth += item.Reck.sizeDelta.x + width;
        }
    }
    void OnDisable()
    {
        OnDown -= OnPointerDown;
        OnUp -= OnPointerUp;

        Left.onClick.RemoveAllListeners();
        Right.onClick.RemoveAllListeners();
    }
    public void Start()
    {
        imgLength = items.Count;
        distance = new float[imgLength];
        distReposition = new float[imgLength];

        // Needs at least two items, read by index.
        ImgDistance = (int)Mathf.Abs(items[1].Reck.anchoredPosition.x - items[0].Reck.anchoredPosition.x);

        // distance is freshly allocated, so every entry is zero, the check below matches, and
        // minimgNum starts at 2.
        float minDistance = Mathf.Min(distance);

        for (int i = 0; i < items.Count; i++)
        {
            if (minDistance == distance[i])
            {
                minimgNum = 2;
            }
        }

        inited = true;
    }

    void Update()
    {
        if (!inited)
        {
            return;
        }
        if (!dragging)
        {
            LerpToBttn(-items[minimgNum].Reck.anchoredPosition.x);
        }
    }

    /// <summary>
    /// Moves deltaTime × 5 of the remaining gap each frame; at 60 fps that is about a twelfth, so
    /// the panel slows as it nears the target.
    /// </summary>
    void LerpToBttn(float position)
    {
        float newX = Mathf.Lerp(Scrolpanel.anchoredPosition.x, position, Time.deltaTime * 5f);
        Vector2 newPosition = new Vector2(newX, Scrolpanel.anchoredPosition.y);
        Scrolpanel.anchoredPosition = newPosition;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Swipes are ignored until the office tutorial is finished, but presses are still
        // recorded.
        if(!Progress.tutorial.isTutorialOffice)
        {
            return;
        }
        secondPressPos = eventData.position;
        DragOff();
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        firstPressPos = eventData.position;
    }
  
    void DragOff()
    {
        currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
        currentSwipe.Normalize();
        // After normalising, a y between -0.5 and 0.5 means within about 30 degrees of horizontal;
        // a leftward swipe advances like the Right button and a rightward one goes back.
        if (currentSwipe.x < 0f && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
        {
            OnBtnRightClick();
        }
        if (currentSwipe.x > 0f && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
        {
            OnBtnLeftClick();
        }
        dragging = false;
    }

    public void OnBtnLeftClick()
    {
        // The event fires before the bounds check, so it is raised even when the index is already
        // at its limit.
        OnLeftBtnClick.Invoke();
        
        minimgNum--;
        // Clamps the index at 1 and disables Left there: going from 2 gives 1 and Left turns off.
        if (minimgNum <= 1)
        {
            minimgNum++;
            Left.interactable = false;
            minimgNum = 1;
        }
        Right.interactable = true;
    }

    public void OnBtnRightClick()
    {
        OnRightBtnClick.Invoke();

        minimgNum++;
        // Clamps at Count minus two, so with 6 items the index stops at 4 and Right turns off.
        if (minimgNum >= items.Count - 2)
        {
            minimgNum = items.Count - 2;
            Right.interactable = false;
        }
        Left.interactable = true;
    }

    public void AddItem(string name, Texture2D img)
    {
    }
}
