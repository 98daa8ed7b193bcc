/*
 * One footprint segment of the third mini-game's trail. While the magnifier is pressed over it, it
 * fades in; once fully visible it becomes Finish, raises OnFinish with its index and resets the
 * magnifier's scan. Leaving early makes it fade back out. Segments are revealed in order through
 * the trases list, while ShowInFinish segments instead appear and pulse when FinishMiniGame3
 * raises its event.
 */
using System;
using System.Collections;
using UnityEngine;

public class Trace : MonoBehaviour {
	public SpriteRenderer sprite;
	public enum Stan {
		None,
		Up,
		Down,
		Finish
    }
	public enum directotion {
		up,
		down,
		left,
		right,
		none
	}
	[HideInInspector]
	public LypaMiniGame3 lypa;
	public Stan stan;
	public directotion dir;
	
	public bool startPoint;
	public bool NoVisible;
	public bool ShowInFinish;
	public bool Finish;

	public positionCamera positionCam = positionCamera.none;
	float timeVisible = 0.1f;
	float time = 1.5f;
	float b = 0;
	float t = 0;
	private bool stay;
	private SFXManagerItemBase_PlayLoop song;
	
	[HideInInspector]
	public int index=-1;
	[HideInInspector]
	public System.Collections.Generic.List<Trace> trases = new System.Collections.Generic.List<Trace>();
	public static System.Action<int> OnFinish = delegate (int a) { };

	private void OnEnable() {
		lypa = FindObjectOfType<LypaMiniGame3>();
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0);
		// Start points count as already finished and never subscribe to the finish event.
		if (startPoint) {
			stan = Stan.Finish;
			return;
		}
		FinishMiniGame3.OnFinish += finish;
	}

    private void OnDisable() {
		FinishMiniGame3.OnFinish -= finish;
    }

    public void finish() {
		if (ShowInFinish) {
			StartCoroutine(Show());
		}
	}
  
	/// <summary>
	/// Fades in over timeVisible, then Blick scales the segment by the magnifier's curve over time
	/// seconds; both reuse the field t.
	/// </summary>
	IEnumerator Show() {
		t = 0;
		while (t < 1) {
			t += Time.deltaTime / timeVisible;
			
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, Mathf.Clamp01(t));
			yield return null;
		}
		StartCoroutine(Blick());
	}

	IEnumerator Blick() {
		t = 0;
		while (t <= 1) {
			t += Time.deltaTime / time;
			transform.localScale = new Vector3(lypa.CurveTrace.Evaluate(t), lypa.CurveTrace.Evaluate(t), 1);
			yield return null;
		}
    }


    public void SetTrace() {
		stan = Stan.Finish;
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
	}

	private void OnTriggerEnter2D(Collider2D other) {
		if (NoVisible||ShowInFinish ) {
			return;
		}

		if (other.gameObject.layer == LayerMask.NameToLayer("Lypa")) {
			// && binds before ||: index 1 is always allowed, a higher index needs trases[index-1]
			// finished, and index 0 or -1 never reveals.
			if ((index-1) >= 1 && trases[index-1].stan == Stan.Finish || index == 1) {
				if (lypa.CurentStan == LypaMiniGame3.Stan.Down && stan != Stan.Finish) {
					if (stan == Stan.None || stan == Stan.Down) {
						stan = Stan.Up;
					}
				}
			}
		} else if (positionCam != positionCamera.none) {
			if (other.gameObject.layer == LayerMask.NameToLayer("player")) {
				ViewMiniGames_3.OnChangePositionCamera(positionCam);
				ViewMiniGames_3.OnChangePositionPolismen(index);
			}
		}
	}

    private void OnTriggerExit2D(Collider2D other) {
        if (ShowInFinish) {
            return;
        }
        // Any collider leaving turns a segment that is not finished to Down, unless the magnifier
        // is in Up.
        if (lypa.CurentStan != LypaMiniGame3.Stan.Up && stan != Stan.Finish) {
			stan = Stan.Down;
		}
	}

	void Update() {
		if (stan == Stan.Up) {
			if (!stay) {
				lypa.PlaySoundLaser();
				stay = true;
            }
			// With timeVisible 0.1 at 50 fps, t rises by 0.2 per frame, so a full reveal takes 5
			// frames.
			t += Time.deltaTime / timeVisible;
			if (t >= 1) {
				stan = Stan.Finish;
				if (positionCam != positionCamera.none || Finish) {
					MovePuppy.MaxMove = true;
				}
				lypa.Reset();
				OnFinish(index);

					
						lypa.StopSoundLaser();
			}
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, Mathf.Clamp01(t));
		} else if (stan == Stan.Down) {
			if (stay) {
				lypa.StopSoundLaser();
				stay = false;
			}
			// Fading out runs three times faster than fading in.
			t-= Time.deltaTime/(timeVisible/3);
			if (t <= 0) {
				stan = Stan.None;
            }
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, Mathf.Clamp01(t));
		}
	}

    public AudioClip LaserS { get; private set; }
}
