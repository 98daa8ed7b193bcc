/*
 * Moves a Spine-animated character along a path of Trace objects, advancing only as far as the
 * traces reported finished. Start compresses the traces into Point corners where the direction
 * changes. Trace.OnFinish appends finished trace indices and sets the static move flag. Update
 * then walks run by run toward each finished trace in turn. It switches between the side and front
 * skeletons and scales walking speed and animation speed together. The static OnMoveChange and
 * OnWhiste events pause movement, resume it, or play a whistle whose Spine events restore
 * movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class MovePuppy : MonoBehaviour {


    /// <summary>
    /// sideAnim is shown for left and right runs and frontAnim for up and down. Update activates
    /// exactly one of them per step.
    /// </summary>
    public SkeletonAnimation sideAnim, frontAnim;

    [HideInInspector]
    public List<Trace> traces = new List<Trace>();
    /// <summary>
    /// Speed added per finished trace still ahead of the character when MaxMove is off.
    /// </summary>
    public float MinSpeed = 3;
    private Vector2 dirV2;
    private int pos;
    private float stopAni;
    /// <summary>
    /// A corner of the path: where a run in direction dir ends.
    /// </summary>
    [System.Serializable]
    public class Point
    {
        public Vector2 pos;
        public Trace.directotion dir;
    }
     


    public Trace.directotion curDir = Trace.directotion.right;

    private List<Point> poins = new List<Point>();

    /// <summary>
    /// The empty default delegates let these static events be invoked with no subscribers without a
    /// null check.
    /// </summary>
    public static System.Action<bool> OnMoveChange = delegate(bool a) {};


	public static System.Action OnWhiste = delegate () {};

	/// <summary>
	/// Static, so it is shared by every instance. NewTraceFinish sets it, and Update clears it when
	/// the last finished target is reached.
	/// </summary>
	public static bool move = false;
	/// <summary>
	/// Indices into traces in the order they finished. Each call appends, so a repeated index
	/// becomes another target.
	/// </summary>
	private List<int> finishTraces = new List<int>();

    void OnEnable()
    {
		OnMoveChange += MoveChange;
        Trace.OnFinish += NewTraceFinish;
		OnWhiste += Whiste;
		// Start subscribes once it has built poins; an enable after that subscribes again.
		if (poins.Count > 0)
			sideAnim.state.Event += EvenAll;
    }

    void OnDisable()
    {
		OnMoveChange -= MoveChange;
        Trace.OnFinish -= NewTraceFinish;
		OnWhiste -= Whiste;
		// Pairs with the subscription made in Start or OnEnable.
		sideAnim.state.Event -= EvenAll;
    }

	private float neededSpeed = 2;
	public static bool MaxMove = false;
    /// <summary>
    /// Sets the gate Update checks first. On a stop, it shows the idle pose matching the current
    /// run's direction, so poins must already be built by Start.
    /// </summary>
    void MoveChange(bool _move)
    {
		movenew = _move;
		if (!_move) {
			switch (poins [count].dir) {
			case Trace.directotion.up: 
				FenveFen.Utils.SetSpineAnimation(frontAnim, "IdleBack");
				break;
			case Trace.directotion.down: FenveFen.Utils.SetSpineAnimation(frontAnim, "IdleFront");
				break;
			case Trace.directotion.left: FenveFen.Utils.SetSpineAnimation(sideAnim, "Idle");
				break;
			case Trace.directotion.right: FenveFen.Utils.SetSpineAnimation(sideAnim, "Idle");
				break;
			}
		}
    }

    void NewTraceFinish(int index)
    {
		finishTraces.Add (index);
		move = true;
    }

	private float curtimeScale;
	/// <summary>
	/// Saves sideAnim's timeScale so the WhistleStopAnim event can restore it before movement
	/// resumes.
	/// </summary>
	void Whiste()
	{
		MoveChange (false);
		// The whistle is on the side skeleton, so it is shown on an up or down run too.
		sideAnim.gameObject.SetActive(true);
		frontAnim.gameObject.SetActive(false);
		curtimeScale = sideAnim.timeScale;
		sideAnim.timeScale = 1;
		FenveFen.Utils.SetSpineAnimation(sideAnim, "Whistle");


		SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetGameSound("Р_23"),0.0f);
	}

    /// <summary>
    /// Waits one frame before reading traces, and needs at least one trace for traces[0].
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
		sideAnim.state.Event += EvenAll;
        curDir = traces[0].dir;
        // Adds a Point wherever direction changes and one at the last trace. For right, right, up,
        // up this gives a Point at traces[1] with dir right and one at traces[3] with dir up.
        for (int i = 1; i < traces.Count; i++)
        {
            if (traces[i].dir != curDir)
            {
                poins.Add(new Point() { pos = traces[i - 1].transform.position, dir = curDir });
                curDir = traces[i].dir;
            }
        }
        // The final Point is the last trace with the direction of the final run.
        poins.Add(new Point() { pos = traces[traces.Count - 1].transform.position, dir = curDir });
    }

	/// <summary>
	/// Spine event handler for the whistle: WhistleSound replays the whistle sound, and
	/// WhistleStopAnim restores the saved time scale and resumes movement.
	/// </summary>
	void EvenAll(Spine.TrackEntry trackEntry, Spine.Event e)
	{
		if (e.data.name == "WhistleSound")
		{
			SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetGameSound("Р_23"),0.0f);
		}
		else if (e.data.name == "WhistleStopAnim")
		{
			sideAnim.timeScale = curtimeScale;
			MoveChange (true);
		}
	}



	/// <summary>
	/// count indexes poins (the current run) and countPoint indexes finishTraces (the current
	/// target).
	/// </summary>
	private int count = 0;
	private int countPoint = 0;
	private bool movenew = true;
	/// <summary>
	/// These multiply the movement speed into the animation timeScale so the walk cycle keeps pace
	/// with the motion.
	/// </summary>
	public  float cofSide = 1;
	public float cofFront = 1;
    void Update()
    {
		// Nothing moves while paused, before Start builds poins, before any trace finishes, or
		// once every finished target has been reached.
		if (!movenew) {
			return;
		}
		if (poins.Count==0)
		{
			return;
		}
		if (!move)
		{
			return;
		}
		if (countPoint == finishTraces.Count)
		{
			return;
		}
		if (!MaxMove) {
			// Speed grows with the backlog: with MinSpeed 3, finishTraces holding 3 entries and
			// countPoint at 1, neededSpeed is (3 - 1) * 3 = 6 units per second.
			neededSpeed = (finishTraces.Count - countPoint)*MinSpeed;
		} else {
			// With MaxMove the speed is fixed: 1.5 on horizontal runs and 2 on vertical ones.
			if (poins[count].dir ==Trace.directotion.left||poins[count].dir ==Trace.directotion.right) {
				neededSpeed = 1.5f;
			} else {
				neededSpeed = 2;
			}
		}

		switch (poins[count].dir)
        {
            case Trace.directotion.up:
                // Passing this run's corner moves on to the next run and skips this frame's step;
                // the last run's end is left to the target check.
                if (count < poins.Count - 1 && transform.position.y >= poins[count].pos.y)
                {
                    count++;
                    return;
                }
                else
                {
                    sideAnim.gameObject.SetActive(false);
                    frontAnim.gameObject.SetActive(true);
                    if (frontAnim.AnimationName != "WalkBack")
                    {
                        FenveFen.Utils.SetSpineAnimation(frontAnim, "WalkBack",string.Empty,true);
                    }

					// Reaching the current target on this run's axis either stops at the last
					// finished trace with an idle pose and a reset timeScale, or advances
					// countPoint to the next finished trace.
					if (transform.position.y >= traces [finishTraces[countPoint]].transform.position.y) {

						if (countPoint + 1 > finishTraces.Count - 1) {
							move = false;
							if (frontAnim.AnimationName != "IdleBack") {
								FenveFen.Utils.SetSpineAnimation (frontAnim, "IdleBack",string.Empty,true);
								frontAnim.timeScale = 1;
								return;
							}
						} else {
							countPoint++;
							if (frontAnim.AnimationName != "WalkBack") {
								FenveFen.Utils.SetSpineAnimation (frontAnim, "WalkBack",string.Empty,true);
							}
						}
					}
                    // Per-frame displacement for this direction, applied by Translate at the end
                    // of Update.
                    dirV2 = new Vector2(0, Time.deltaTime *neededSpeed);
					frontAnim.timeScale = neededSpeed*cofFront;
                }
                break;
            case Trace.directotion.down:
                if (count < poins.Count - 1 && transform.position.y <= poins[count].pos.y)
                {
                    count++;
                    return;
                }
                else
                {
                    sideAnim.gameObject.SetActive(false);
                    frontAnim.gameObject.SetActive(true);
                    if (frontAnim.AnimationName != "WalkFront")
                    {
                        FenveFen.Utils.SetSpineAnimation(frontAnim, "WalkFront",string.Empty,true);
                    }

					if (transform.position.y <= traces [finishTraces[countPoint]].transform.position.y) {

						if (countPoint + 1 > finishTraces.Count - 1) {
							move = false;
							if (frontAnim.AnimationName != "IdleFront") {
								FenveFen.Utils.SetSpineAnimation (frontAnim, "IdleFront",string.Empty,true);
								frontAnim.timeScale = 1;
								return;
							}
						} else {
							countPoint++;
							if (frontAnim.AnimationName != "WalkFront") {
								FenveFen.Utils.SetSpineAnimation (frontAnim, "WalkFront",string.Empty,true);
							}
						}
					}
					dirV2 = new Vector2(0, -(Time.deltaTime *neededSpeed));
					frontAnim.timeScale = neededSpeed*cofFront;
                }


                break;
            case Trace.directotion.left:
                
                if (count < poins.Count - 1 && transform.position.x <= poins[count].pos.x)
                {
                    count++;
                    return;
                }
                else
                {
                    sideAnim.gameObject.SetActive(true);
                    frontAnim.gameObject.SetActive(false);
					// A negative x scale mirrors the side skeleton to face left. The right case
					// restores the positive 0.25.
					sideAnim.transform.localScale = new Vector3(-0.25f, 0.25f, 0.25f);

                    if (sideAnim.AnimationName != "Walk")
                    {
                        FenveFen.Utils.SetSpineAnimation(sideAnim, "Walk",string.Empty,true);
                    }


					if (transform.position.x <= traces [finishTraces[countPoint]].transform.position.x) {

						if (countPoint + 1 > finishTraces.Count - 1) {
							move = false;
							if (sideAnim.AnimationName != "Idle") {
								FenveFen.Utils.SetSpineAnimation (sideAnim, "Idle",string.Empty,true);
								sideAnim.timeScale = 1;
								return;
							}
						} else {
							countPoint++;
							if (sideAnim.AnimationName != "Walk") {
								FenveFen.Utils.SetSpineAnimation (sideAnim, "Walk",string.Empty,true);
							}
						}
					}
                    dirV2 = new Vector2(-(Time.deltaTime * neededSpeed), 0);
					sideAnim.timeScale = neededSpeed*cofSide;
                }
              

                break;
            case Trace.directotion.right:
                
                if (count < poins.Count - 1 && transform.position.x >= poins[count].pos.x)
                {
                    count++;
                    return;
                }
                else
                {
                    sideAnim.gameObject.SetActive(true);
                    frontAnim.gameObject.SetActive(false);
					sideAnim.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
                    if (sideAnim.AnimationName != "Walk")
                    {
                        FenveFen.Utils.SetSpineAnimation(sideAnim, "Walk",string.Empty,true);
                    }

					if (transform.position.x >= traces [finishTraces[countPoint]].transform.position.x) {

						if (countPoint + 1 > finishTraces.Count - 1) {
							move = false;
							if (sideAnim.AnimationName != "Idle") {
								FenveFen.Utils.SetSpineAnimation (sideAnim, "Idle",string.Empty,true);
								sideAnim.timeScale = 1;
								return;
							}
						} else {
							countPoint++;
							if (sideAnim.AnimationName != "Walk") {
								FenveFen.Utils.SetSpineAnimation (sideAnim, "Walk",string.Empty,true);
							}
						}
					}
					dirV2 = new Vector2((Time.deltaTime * neededSpeed), 0);
					sideAnim.timeScale = neededSpeed*cofSide;
                }
               
                break;
        }
        // The Vector2 is widened to a Vector3 and applied along the object's local axes.
        transform.Translate(dirV2);
    }

}
