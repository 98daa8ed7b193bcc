using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One piece of evidence in mini-game 2: its footprints fade in while the held glass is over it,
/// and fade back if the glass leaves or is let go before it is found.
/// </summary>
public class ItemEvidenceMain : MonoBehaviour {
    public enum Stan {
        None,
        Up,
        Down,
        Finish
    }
    [HideInInspector]
    public LupaMain lypa;
    public Stan stan;
    public List<SpriteRenderer> footprint = new List<SpriteRenderer>();
    public Action OnFinish = delegate { };
    public Action OnFinded = delegate { };

    float timeVisible = 1f;
    float t = 0;
    private bool over;

    /// <summary>
    /// Starts hidden and not found. The evidence list is already the thief's own, so the name is
    /// not needed here.
    /// </summary>
    public void Init(string thief) {
        stan = Stan.None;
        t = 0;
        SetAlpha(0);
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Lypa")) {
            over = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Lypa")) {
            over = false;
        }
    }

    void Update() {
        if (stan == Stan.Finish) {
            return;
        }
        if (over && lypa.CurentStan == LupaMain.Stan.Down) {
            if (stan != Stan.Up) {
                stan = Stan.Up;
                OnFinded();
                lypa.PlaySoundFinded();
            }
            t += Time.deltaTime / timeVisible;
            // The glass lights its indicators in step with the reveal.
            lypa.ShowIndicator((int)(Mathf.Clamp01(t) * lypa.indicators.Count));
            if (t >= 1) {
                stan = Stan.Finish;
                lypa.ShowIndicator(0);
                // Restarts the scan, so evidence already under the glass is entered again.
                lypa.Reset();
                OnFinish();
            }
            SetAlpha(t);
        } else if (stan != Stan.None) {
            if (stan == Stan.Up) {
                stan = Stan.Down;
                lypa.ShowIndicator(0);
            }
            // Fades out three times as fast as it fades in.
            t -= Time.deltaTime / (timeVisible / 3);
            if (t <= 0) {
                t = 0;
                stan = Stan.None;
            }
            SetAlpha(t);
        }
    }

    void SetAlpha(float a) {
        foreach (var f in footprint) {
            f.color = new Color(f.color.r, f.color.g, f.color.b, Mathf.Clamp01(a));
        }
    }
}
