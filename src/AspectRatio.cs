/*
 * Sets this object's scale on Awake from the screen's width-to-height ratio: 1 below 1.4 or
 * strictly between 1.55 and 1.65, otherwise 1.15 on x and y. For example, 1920x1080 (1.78) gets
 * 1.15.
 */
using UnityEngine;

public class AspectRatio : MonoBehaviour {
	public Vector2 CurrentResolutionVector2;
	private float baseAspect;
	private float currAspect;

	void Awake()
	{
		baseAspect = CurrentResolutionVector2.x / CurrentResolutionVector2.y;
		currAspect = (1f * Screen.width) / Screen.height;		
		if (currAspect > 1.55 && currAspect < 1.65)
		{
			gameObject.transform.localScale = new Vector3 (1, 1, 1);
		}
		else if (currAspect < 1.4)
		{
			gameObject.transform.localScale = new Vector3 (1, 1, 1);
		}
		else
		{
			gameObject.transform.localScale = new Vector3 (1.15f, 1.15f, 1);
		}
	}
}
