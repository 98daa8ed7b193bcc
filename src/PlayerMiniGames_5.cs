/*
 * Runs the chasing player in a lane mini-game. Each frame the object moves by MoveVector, and
 * keyboard keys, UI buttons, road clicks and player clicks move it between lanes 1 to 4 or make it
 * jump. Lane changes and jumps are coroutines that slide the graphic child's local y while
 * _inMoveState is set, so only one runs at a time and any other request is ignored until it ends.
 * StartSlowDown and EndSlowDown act as a pair on the horizontal speed and the animation rate. When
 * ShiefAIGraphicContainer.OnEnd fires, End stops all movement, plays the handcuff animation, may
 * spend one Silver item on an extra sequence, and raises OnShiefCatched.
 */
using System;
using System.Collections;
using FenveFen;
using Spine.Unity;
using UnityEngine;

public class PlayerMiniGames_5 : MonoBehaviour
{
    /// <summary>
    /// Child whose local y the lane and jump coroutines move; its renderer's sorting order is set
    /// to the lane number after each lane change.
    /// </summary>
    [Space(10)] public PlayerGraphicContainer PlayerGraphicContainer;
    /// <summary>
    /// Lane markers indexed by LineIndex - 1; only their local y is read and compared with the
    /// graphic's local y.
    /// </summary>
    public Transform[] MovePoints;
    
    [Space(10)]
    public int LineIndex;

    public Transform startpointBanana;
    public GameObject banana;

    public SkeletonAnimation anim;
    public SkeletonAnimation animLype;
    public GameObject LypeBroken;
    
    /// <summary>
    /// World units per second added to the position in Update until CatchShief runs; StartSlowDown
    /// scales its x.
    /// </summary>
    public Vector2 MoveVector = new Vector2(1, 0);

    public float JumpHeight = 1f;
    private Rigidbody2D _rigidbody2D;

    private int _curMovePoint = 1;
    private bool _inSlowDownState = false;
    /// <summary>
    /// Seconds spent running outside a slow-down, added in Update.
    /// </summary>
    private float _clearRunTime = 0f;

    private bool _inMoveState = false;
    private Transform _transform;
    private bool _isCatchShief;

    /// <summary>
    /// Copy of MoveVector taken in Start, before any slow-down, so CatchShief can restore the
    /// inspector speed.
    /// </summary>
    private Vector2 _startMoveVector;

    public delegate void CatchHandler(ShiefAIMiniGames_5 shief);

    /// <summary>
    /// Static, so listeners need no reference to this instance; raised by CatchShief with the thief
    /// passed in.
    /// </summary>
    public static event CatchHandler OnShiefCatched;

    public delegate void MoveVectorHandler(Vector2 moveVector);

    /// <summary>
    /// Raised once in Start with the initial MoveVector.
    /// </summary>
    public static event MoveVectorHandler OnMoveVectorChanged;
    
    /// <summary>
    /// x speed saved by StartSlowDown and put back by EndSlowDown.
    /// </summary>
    private Vector2 _beforeSlowDownMoveVector;
    /// <summary>
    /// Used only as the Spine time scale for normal running: set in Awake, restored after a jump
    /// and by EndSlowDown.
    /// </summary>
    public float speedMove = 0.5f;

    private void Awake()
    {
        anim.timeScale = speedMove;
    }

    public void ActivateSlowDown(float slowAmmountPersents)
    {
        StartSlowDown(slowAmmountPersents);

    }

    private void Start()
    {
        _startMoveVector = MoveVector;

        if (OnMoveVectorChanged != null)
        {
            OnMoveVectorChanged(MoveVector);
        }

        anim.state.Event += State_Event;
    }

    private void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.data.name == "ThrowStopAnim")
        {
            Debug.Log("!!");
        }
    }

    /// <summary>
    /// Guards StartSlowDown, so a second call before EndSlowDown cannot overwrite the saved speed
    /// with an already reduced one.
    /// </summary>
    bool slow = false;
    private void OnEnable()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
        _transform = transform;
        
        // Cached for the hint, the banana target and the catch in End.
        _shiefAi = FindObjectOfType<ShiefAIMiniGames_5>();

        // Unsubscribed in OnDestroy rather than OnDisable, so button presses still reach a
        // disabled player; removed first so that an enable again does not add it twice.
        UiPLayerControllBtn.OnBtnDown -= UiPLayerControllBtnOnBtnDown;
        UiPLayerControllBtn.OnBtnDown += UiPLayerControllBtnOnBtnDown;

        ShiefAIGraphicContainer.OnEnd += End;
        
        HintMiniGame5.OnClickHint += OnHintClick;
        RoadClick.OnRoadCli += OnRoadClick;
        RoadClick.OnPlayerCli += OnPlayerClick;
    }

    private void OnDisable()
    {
        ShiefAIGraphicContainer.OnEnd -= End;
        HintMiniGame5.OnClickHint -= OnHintClick;
        RoadClick.OnRoadCli -= OnRoadClick;
        RoadClick.OnPlayerCli -= OnPlayerClick;
        // Removes the animation event handler that Start added.
        anim.state.Event -= State_Event;
    }

    /// <summary>
    /// Cleared only by End; once false, Update, lane moves, jumps and clicks all stop.
    /// </summary>
    private bool move = true;
    private SFXManagerItemBase_PlayOnce tmpsound;
    private ShiefAIMiniGames_5 _shiefAi;
    private void End()
    {
        move = false;
        Utils.SetSpineAnimation(anim, "HandCuffsTake", "HandCuffsIdle", false);
        // The handcuff animation plays at full rate instead of the slower running rate.
        anim.timeScale = 1f;
        // IsLype spends one Silver item when any are held. The view's end message is then held
        // back and is shown only after the broken sequence sounds finish.
        if (IsLype())
        {
            ViewMiniGames_5.ISshowEndMassege = false;
            animLype.gameObject.SetActive(true);
            
       
            StartCoroutine(WaitBreakingLype());
           
        }
        
        // Runs whether or not the Silver item was spent.
        CatchShief(_shiefAi);
    }

    private IEnumerator WaitBreakingLype()
    {
        yield return new WaitForSeconds(1f);

        LypeBroken.SetActive(true);
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetGameSound("P_44"));
        tmpsound = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetSound("p-117"));
        // The end message waits for this second sound; see Tmpsound_AudioPlayEnded.
        tmpsound.AudioPlayEnded += Tmpsound_AudioPlayEnded;

    }

    private void Tmpsound_AudioPlayEnded()
    {
        // Unsubscribes first so the handler runs once for this sound.
        tmpsound.AudioPlayEnded -= Tmpsound_AudioPlayEnded;
        LypeBroken.SetActive(false);
        ViewMiniGames_5.OnShowEndMassege();
    }
    
    private void OnHintClick()
    {
        Utils.SetSpineAnimation(anim, "RunThrow", "Run", false);
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetGameSound("P_40"));
        banana.SetActive(true);
        // Aims at the thief's current lane marker; the thief's LineIndex is 1-based like this
        // player's, hence the - 1.
        Ballistic.OnStartBanana(startpointBanana, _shiefAi.MovePoints[_shiefAi.LineIndex - 1]);
        _shiefAi.noChange = true;
        

    }

    private void Update()
    {
        if (move == false)
        {
            return;
        }

        // Forward motion stops once CatchShief has set _isCatchShief.
        if (_isCatchShief == false)
        {
            transform.position += (Vector3) MoveVector * Time.deltaTime;
        }

        if (_inSlowDownState == false)
        {
            _clearRunTime += Time.deltaTime;
        }

        // Each frame, shows or hides the thief's hint depending on which side of it the player is.
        CheckIsCatched();
        
        // The else-if chain handles at most one key per frame, with W before S and S before Space.
        if (Input.GetKeyDown(KeyCode.W))
        {
            MoveUp();
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            MoveDown();
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            Jump();
        }
    }

    private void OnDestroy()
    {
        UiPLayerControllBtn.OnBtnDown -= UiPLayerControllBtnOnBtnDown;
    }

    private void UiPLayerControllBtnOnBtnDown(UiPLayerControllBtn.BtnType moveType)
    {
        switch (moveType)
        {
            case UiPLayerControllBtn.BtnType.MoveUp:
                MoveUp();
                break;
            case UiPLayerControllBtn.BtnType.Jump:
                Jump();
                break;
            case UiPLayerControllBtn.BtnType.MoveDown:
                MoveDown();
                break;
        }
    }

    /// <summary>
    /// Sets LineIndex next to the target and then steps one lane onto it. For example, LineIndex 1
    /// and a click on 3 give 2, then MoveDown makes it 3.
    /// </summary>
    private void OnRoadClick(int obj)
    {
        // Bails out while a coroutine runs, because MoveUp and MoveDown would then refuse to move,
        // and LineIndex would be left pointing at a lane the player never reached.
        if (move == false || _inMoveState)
        {
            return;
        }

        if (obj == LineIndex)
            return;

        // Clicking a lane above works the same way: from lane 3, a click on 1 sets LineIndex to 2,
        // and MoveUp makes it 1.
        if (obj < LineIndex)
        {
            LineIndex = obj + 1;
            MoveUp();
        }
        else
        {
            LineIndex = obj - 1;
            MoveDown();
        }
    }

    private void OnPlayerClick()
    {
        if(move)
        Jump();
    }

    public void MoveUp()
    {
        if (move == false)
        {
            return;
        }

        // Lane 1 is the top limit.
        if (LineIndex == 1)
        {
            return;
        }

        // LineIndex changes only when a move really starts, so it always names the lane the
        // coroutine is heading to.
        if (!_inMoveState)
        {
            LineIndex--;
            StartCoroutine(MoveToLineCoroutine(5f, UpdateVal));
        }
    }

    public void MoveDown()
    {
        if (move == false)
        {
            return;
        }

        // Lane 4 is the bottom limit, so MovePoints needs at least four entries.
        if (LineIndex == 4)
        {
            return;
        }

        if (!_inMoveState)
        {
            LineIndex++;
            StartCoroutine(MoveToLineCoroutine(5f, UpdateVal));
        }
    }

    public void StartSlowDown(float sdAmmmountInPersents)
    {
        if(slow)
        return;
        slow = true;
        _inSlowDownState = true;

        _beforeSlowDownMoveVector = MoveVector;

        // The argument is the percentage of speed kept, not removed: x 4 with 30 gives 1.2.
        float newX = (_beforeSlowDownMoveVector.x * sdAmmmountInPersents) / 100;
        // The rate drops by a fixed 0.15 whatever the percentage; with speedMove 0.5 it becomes
        // 0.35.
        PlayerGraphicContainer.GetSkeletonAnimation().timeScale = speedMove - 0.15f;
        MoveVector.x = newX;
    }


    public void EndSlowDown()
    {
        // Only x is restored, since StartSlowDown only scales x.
        MoveVector.x = _beforeSlowDownMoveVector.x;
        PlayerGraphicContainer.GetSkeletonAnimation().timeScale = speedMove;
        _inSlowDownState = false;
        slow = false;
    }

    private void CheckIsCatched()
    {
        // Compares world x: once the player is past the thief, the thief shows its hint, and the
        // hint click throws the banana.
        if (transform.position.x > _shiefAi.GetTransform().position.x)
        {
            _shiefAi.ShowHint();
        }
        else
        {
            _shiefAi.HideHint();
        }
    }

    public void CatchShief(ShiefAIMiniGames_5 shief)
    {
        // Puts back the start speed, so a slow-down active at the catch does not carry on.
        MoveVector.x = GetStartMoveVector().x;

        _isCatchShief = true;

        if (OnShiefCatched != null)
        {
            OnShiefCatched(shief);
        }
    }

    public bool HaveItemsForArrest
    {
        get { return true; }
    }
    

    public void Jump()
    {
        if (move == false)
        {
            return;
        }

        // Jumps and lane changes share _inMoveState, so neither can start while the other runs.
        if (!_inMoveState)
        {
            StartCoroutine(JumpCoroutine(3f, UpdateVal));
        }
    }

    public Transform GetTransform()
    {
        return _transform;
    }

    void UpdateVal(float f)
    {
        MoveVector.y = f;
    }

    IEnumerator MoveToLineCoroutine(float speed, Action<float> updateVal = null)
    {
        _inMoveState = true;

        float targetPos = MovePoints[LineIndex - 1].localPosition.y;

        // MoveTowards never overshoots the target, so the loop ends. At speed 5 and 60 fps a step
        // is about 0.083 units, so a lane gap of 1 unit takes about 12 frames.
        while (Math.Abs(PlayerGraphicContainer.transform.localPosition.y - targetPos) > 0.01)
        {
            float moveYPos = Mathf.MoveTowards(PlayerGraphicContainer.transform.localPosition.y, targetPos, speed * Time.deltaTime);

            PlayerGraphicContainer.transform.localPosition = new Vector3(PlayerGraphicContainer.transform.localPosition.x, moveYPos, PlayerGraphicContainer.transform.localPosition.z);

            yield return null;
        }

        // The lane number becomes the draw order, so higher-numbered lanes draw over lower ones.
        PlayerGraphicContainer.GetRenderer().sortingOrder = LineIndex;
        _inMoveState = false;
    }

    IEnumerator JumpCoroutine(float speed, Action<float> updateVal = null)
    {
        // The jump animation plays at full rate; the running rate is restored at the end only if
        // the game is still on.
        anim.timeScale = 1f;
        _inMoveState = true;
        Vector3 startPos = PlayerGraphicContainer.transform.localPosition;
        // With JumpHeight 1 and speed 3, the rise takes about a third of a second and the fall the
        // same.
        float targetYPos = PlayerGraphicContainer.transform.localPosition.y + JumpHeight;

        PlayerGraphicContainer.PlayAnim(PlayerGraphicContainer.SpineAnimations.Jump, false);

        while (Math.Abs(PlayerGraphicContainer.transform.localPosition.y - targetYPos) > 0.01)
        {
            float moveYPos =
                Mathf.MoveTowards(PlayerGraphicContainer.transform.localPosition.y, targetYPos, speed * Time.deltaTime);

            PlayerGraphicContainer.transform.localPosition = new Vector3(PlayerGraphicContainer.transform.localPosition.x, moveYPos,
                PlayerGraphicContainer.transform.localPosition.z);

            yield return null;
        }

        // Falls back to the y captured at the start of the jump.
        while (Math.Abs(PlayerGraphicContainer.transform.localPosition.y - startPos.y) > 0.01)
        {
            float moveYPos =Mathf.MoveTowards(PlayerGraphicContainer.transform.localPosition.y, startPos.y, speed * Time.deltaTime);

            PlayerGraphicContainer.transform.localPosition = new Vector3(PlayerGraphicContainer.transform.localPosition.x, moveYPos,PlayerGraphicContainer.transform.localPosition.z);

            yield return null;
        }
        // If End ran during the jump, the handcuff animation and its full rate are left as they
        // are.
        if (move)
        {
            PlayerGraphicContainer.PlayAnim(PlayerGraphicContainer.SpineAnimations.Run, true);
            anim.timeScale = speedMove;
        }
        _inMoveState = false;
    }

    public Vector2 GetStartMoveVector()
    {
        return _startMoveVector;
    }

    bool IsLype()
    {
        // Checking also spends one Silver item, so each true result uses up one unit of stock.
        if (Progress.shop.Silver.count > 0)
        {
            Progress.shop.Silver.count -= 1;
            return true;
        }

        return false;
    }
}
