/*
 * Holds a camera offset and a car flag for a photo point, and caches its SpriteRenderer, fetching
 * it even if asked before Start.
 */
using UnityEngine;

public class MakedPhotoPoint : MonoBehaviour 
{
	public Vector2 CameraTargetOffset;
	public bool IsCar;
	private SpriteRenderer _spriteRenderer;
	void Start()
	{
		_spriteRenderer=GetComponent<SpriteRenderer>();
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
