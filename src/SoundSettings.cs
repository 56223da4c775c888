/*
 * Sets the attached AudioSource's pitch to the current time scale once at start, and plays the
 * clip only when the issound preference is true.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent (typeof (AudioSource))]
public class SoundSettings : MonoBehaviour {
	void Start () {
		GetComponent<AudioSource>().pitch = Time.timeScale;
		if(ObscuredPrefs.GetBool("issound")){
			GetComponent<AudioSource>().Play ();
		}
			

	}
}
