/*
 * Every half second, starts the attached AudioSource when the ismusic pref is on and it is silent,
 * and stops it when the pref is off and it is playing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicSettings : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		while(true)
		{
			if(ObscuredPrefs.GetBool("ismusic"))
			{
				if(!GetComponent<AudioSource>().isPlaying)
				{
					GetComponent<AudioSource>().Play();
				}
			}
			else
			{
				if(GetComponent<AudioSource>().isPlaying)
				{
					GetComponent<AudioSource>().Stop();
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	
}
