/*
 * Shows one category count on a popup: DoInfo writes the amount as a whole number, activates the
 * object, plays the CategoryPopup animation and, when an audio source and sounds are set, plays
 * one randomly chosen sound.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class EoSButton : MonoBehaviour
{
	public Text Name;
	public Text Amount;

	public Animator Anim;

	public AudioClip[] PopupSounds;
	public AudioSource PopupAudio;


	public void DoInfo(int amount)
	{
		Amount.text = string.Format("{0:0}", amount);
		gameObject.SetActive(true);
		Anim.Play("CategoryPopup");

		if(PopupAudio && PopupSounds.Any())
		{
			int rand = UnityEngine.Random.Range(0, PopupSounds.Count());
			PopupAudio.clip = PopupSounds[rand];
			PopupAudio.Play();
		}
	}
}
