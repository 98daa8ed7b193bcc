/*
 * When a collider on the "player" layer enters this trigger, the static OnFinish event is raised
 * every time, but the finish sound plays only the first time.
 */
using System;
using UnityEngine;

public class FinishMiniGame3 : MonoBehaviour {
    public static Action OnFinish = delegate () { };
    public bool play = false;

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("player")) {
            OnFinish();
          
            if (!play) {
                play = true;
                SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetSound("p-47"));
            }
           
        }
    }
    
}
