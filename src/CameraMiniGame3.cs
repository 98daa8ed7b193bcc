/*
 * Sets the main camera's orthographic size on Awake from screen ratio: 4 below 1.4 or strictly
 * between 1.55 and 1.65, otherwise 3.6.
 */
using UnityEngine;

public class CameraMiniGame3 : MonoBehaviour {
	public Vector2 CurrentResolutionVector2;
	private float baseAspect;
	private float currAspect;

	void Awake()
	{
		baseAspect = CurrentResolutionVector2.x / CurrentResolutionVector2.y;
		currAspect = (1f * Screen.width) / Screen.height;		
		if (currAspect > 1.55 && currAspect < 1.65)
		{
			Camera.main.orthographicSize = 4f;
		}
		else if (currAspect < 1.4)
		{
			Camera.main.orthographicSize = 4f;
		}
		else
		{
			Camera.main.orthographicSize = 3.6f;
		}
	}
}
