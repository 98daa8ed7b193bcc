/*
 * Moves the object right across the main camera's view in an endless loop and plays a one-shot
 * sound as it passes the view's centre. Any caller can pause or resume every enabled instance
 * through the static OnChangeMove action, which also swaps the Spine animation. IsShow reports
 * whether the object lies strictly between the left and right markers.
 */
using UnityEngine;
using Spine.Unity;
using System;
using FenveFen;

public class CarMiniGame4 : MonoBehaviour 
{
	public static Action<bool> OnChangeMove = a => { };
	public float Speed = 1;
	public SkeletonAnimation anim;
	private bool move = true;
	public Transform left;
	public Transform right;
	private float height;
	private float width;
	private Camera cam;
	private float TimeSignal;
	private bool signal = true;
	void OnEnable()
	{
		OnChangeMove +=  ChangeMove;
	}
	void OnDisable()
	{
		OnChangeMove -= ChangeMove;
	}
	void Awake () 
	{
		cam = Camera.main;
		// Orthographic size is half the view height, so size 5 gives height 10, and at aspect 1.6
		// a width of 16.
		height = 2*cam.orthographicSize;
     	width = height * cam.aspect;
	}
	void Update () 
	{
		if(move)
		{
			transform.Translate(Vector3.right * Time.deltaTime*Speed);
			// With width 16 and the camera at x 0, passing x 10.5 sends the object to x -10.5, 2.5
			// units beyond each edge, and re-arms the sound.
			if(transform.position.x > cam.transform.position.x+width/2+2.5f)
			{
				transform.position = new Vector3(cam.transform.position.x - width / 2-2.5f, transform.position.y);
              	signal=true;
			}

			// The sound plays once per lap, on entering the 1-unit band around the camera's x;
			// signal blocks repeats until the next wrap.
			if(transform.position.x > cam.transform.position.x-0.5f)
			{
				if(transform.position.x < cam.transform.position.x+0.5&&signal)
				{
				 	signal=false;
                    SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetGameSound("P_33"));
				}
			}	
		}
	}

	private void ChangeMove(bool move)
	{
		this.move = move;
		if(move)
			{
				Utils.SetSpineAnimation(this.anim,"MovePhotoHunt",string.Empty,false,0f);
			}
        else
			{
				Utils.SetSpineAnimation(this.anim,"Idle",string.Empty,false,0f);
			}

	}

	public bool IsShow()
	{
		if(transform.position.x > left.position.x)
		{
			if(transform.position.x < right.position.x)
			{
				return true;
			}
		}
		return false;
	}
}
