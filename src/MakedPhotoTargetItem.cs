/*
 * Makes an object a tappable photo target. The first pointer press while enabled raises the static
 * OnNeedMakePhoto event with this item, and MakedPhotoItemsActivator.OnStop hides it. Re-enabling
 * re-arms it, and GetTargetMovePoint gives the camera its destination.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;

public class MakedPhotoTargetItem : MonoBehaviour,IPointerDownHandler 
{
	public delegate void MakePhotoHandler(MakedPhotoTargetItem targetItem);
	public static event MakePhotoHandler OnNeedMakePhoto;

	private MakedPhotoItemsActivator _activator;
	private Transform _activePoint;
	public string Id;
	public bool IsSuccessedItem;
	public bool InActiveState;
	public Vector2 CameraTargetOffset;
	public MakedPhotoPoint PhotoPoint;
	private bool _isActive;
	public SkeletonAnimation anim;
	public Sprite PointSprite;
	private SpriteRenderer _spriteRenderer;
	void Start()
	{
		return;
	}
	void OnEnable()
	{
		MakedPhotoItemsActivator.OnStop+=stop;
		_isActive=true;
	}
	private void stop()
	{
		gameObject.SetActive(false);
	}
	void OnDisable()
	{
		MakedPhotoItemsActivator.OnStop-=stop;
		_isActive=false;
	}
	public void Init(MakedPhotoItemsActivator activator)
	{
		_activator = activator;
	}
	public void OnPointerDown(PointerEventData eventData)
	{ 
		// Only one press counts per enable; later presses return early until OnEnable sets the
		// flag again.
		if(!_isActive)
			return;
		if(OnNeedMakePhoto!=null)
		{
			OnNeedMakePhoto(this);
		}
		_isActive = false;
	}
	public Vector2 GetTargetMovePoint()
	{
		// A target at (2, 1) with offset (0, 0.5) gives (2, 1.5).
		return (Vector2)transform.position+CameraTargetOffset;
	}
	public SpriteRenderer GetRenderer()
	{
		if(!_spriteRenderer)
		{
			_spriteRenderer=GetComponent<SpriteRenderer>();
		}
		return _spriteRenderer;
	}

}
