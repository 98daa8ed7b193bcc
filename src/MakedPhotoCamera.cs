/*
 * Zooms this camera onto a tapped photo target, flashes and plays a shutter sound, then zooms
 * back, all while game time is paused. A tap raises MakedPhotoTargetItem.OnNeedMakePhoto, and
 * MoveAndMakePhoto starts the sequence unless one is already running. The flash coroutine ends by
 * handing the target to WastedMPhoto. Every zoom returns to the position and size captured in
 * Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MakedPhotoCamera : MonoBehaviour 
{
	public Image MakePhotoImage;
	public WastedMakedPhoto WastedMPhoto;
	public float ZoomTime=3f;
	public float ZoomOrthographicSize=1.5f;
    public GameObject cam;
    private Camera _camera;
	private Vector3 _startPos;
	private float _startViewSize;
	private bool _isMakePhotoState;
	private Vector3 _targetPos;
	private float _timerCoolDown;
	private MakedPhotoTargetItem _needMakePhotoTargetItem;
	private AudioClip _makePhotoClip;

	private void Awake () 
	{
		MakedPhotoTargetItem.OnNeedMakePhoto += MoveAndMakePhoto;
	}
	void Start()
	{
		_startPos = transform.position;
		_camera = GetComponent<Camera>();
		_startViewSize = _camera.orthographicSize;
	}
	void OnDestroy()
	{
		MakedPhotoTargetItem.OnNeedMakePhoto -= MoveAndMakePhoto;
	}
	public void MoveAndMakePhoto(MakedPhotoTargetItem photoTargetItem)
	{
		// Requests arriving during a sequence are dropped, so _needMakePhotoTargetItem holds one
		// target at a time.
		if(!_isMakePhotoState) 
		{
			_needMakePhotoTargetItem=photoTargetItem;
			StartCoroutine(MoveAndMakePhotoCoroutine(OnCanMakePhoto));
		}
	}
	private IEnumerator MoveAndMakePhotoCoroutine(System.Action makePhotoAction)
	{	
		_isMakePhotoState = true;
		cam.SetActive(true);
		// With timeScale at 0, scaled time stops, which is why every step and wait here uses
		// unscaledDeltaTime.
		Time.timeScale=0;
		_targetPos = new Vector3(_needMakePhotoTargetItem.GetTargetMovePoint().x,_needMakePhotoTargetItem.GetTargetMovePoint().y,transform.position.z);
		_timerCoolDown=ZoomTime;
		while(_timerCoolDown>0&&Vector2.Distance(transform.position,_targetPos)>0.1f)
		{
			_timerCoolDown-=Time.unscaledDeltaTime;
			// The lerp factor shrinks as the timer counts down: with ZoomTime 3 at 60 fps it
			// starts near 0.05 per frame and falls toward 0, so the approach eases out. The loop
			// ends after ZoomTime seconds or within 0.1 units.
			transform.position = Vector3.Lerp(transform.position,_targetPos,_timerCoolDown*Time.unscaledDeltaTime);
			_camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize,ZoomOrthographicSize,_timerCoolDown*Time.unscaledDeltaTime);
			yield return null;
		}
		// There is a half-second pause at the target before the shot and another one after it.
		_timerCoolDown=0.5f;
		while(_timerCoolDown>0f)
		{
			_timerCoolDown-=Time.unscaledDeltaTime;
			yield return null;
		}
		// The flash runs as its own coroutine, so this one goes on without waiting for it.
		OnCanMakePhoto();
		_timerCoolDown=0.5f;
		while(_timerCoolDown>0f)
		{
			_timerCoolDown-=Time.unscaledDeltaTime;
			yield return null;
		}
		_timerCoolDown=ZoomTime;
		while(_timerCoolDown>0f&&Vector2.Distance(transform.position,_startPos)>0.1f)
		{
			_timerCoolDown-=Time.unscaledDeltaTime;
			// The return uses a fixed factor of 3 per unscaled second, but it is still cut off
			// after ZoomTime seconds.
			transform.position = Vector3.Lerp(transform.position,_startPos,3f*Time.unscaledDeltaTime);
			_camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize,_startViewSize,3f*Time.unscaledDeltaTime);
			yield return null;
		}
        // Time resumes and new requests are accepted only once the return ends.
        cam.SetActive(false);
        Time.timeScale = 1;
        _isMakePhotoState = false;
	}
	private void OnCanMakePhoto()
	{
		StartCoroutine(MakePhotoCoroutine());
	}
	private IEnumerator MakePhotoCoroutine()
	{
		MakePhotoImage.gameObject.SetActive(true);
		MakePhotoImage.color=new Color(255,255,255,0.6f);
		Color tempColor = MakePhotoImage.color;
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetGameSound("1_cameraMakePhoto"));
		// Alpha falls by 0.5 per unscaled second, so from 0.6 the flash lasts about 1.2 s and
		// overlaps both the half-second wait and the return.
		while(tempColor.a>0f)
		{
			tempColor.a-=0.5f*Time.unscaledDeltaTime;
			MakePhotoImage.color = tempColor;
			yield return null;
		}
        MakePhotoImage.gameObject.SetActive(false);
        // Passes the target and whether its Id equals Progress.game.thief.
        WastedMPhoto.Activate(_needMakePhotoTargetItem,_needMakePhotoTargetItem.Id.Equals(Progress.game.thief));
	}

    private void CheckPhoto()
    {
    }
}
