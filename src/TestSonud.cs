/*
 * Unity component exposing an audio clip property that only this class can set.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestSonud : MonoBehaviour {

	List<AudioClip> tmp;

	public AudioClip EndFinish{ get; private set; }

	void Awake(){

	}

	public void PlaySound(){

	}

}
