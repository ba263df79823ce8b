/*
 * Drives the end-of-session screen as a timed coroutine sequence. UpdateScreen starts
 * DoTheScreenThing, which sets the mission bar and the elapsed time, then waits for DoCategories
 * to pop up the three category counts one second apart. It then fills the green, yellow and red
 * bars together, fills the bit count, and finally plays the exit button animation, with
 * three-second pauses between these stages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EoSInterface : MonoBehaviour
{
	public EoSButton ActivitiesCompleted;
	public EoSButton WordsLearned;
	public EoSButton BooksRead;
	public Animator ExitButton;

	public FireworkController Fireworks;

	public EoSFillBar MissionBar;
	public EoSFillBar GreenBitBar;
	public EoSFillBar YellowFillBar;
	public EoSFillBar RedFillBar;
	public EoSFillBar BitCount;

	public Text TimeText;

	public float MinPopupDelay = 0.5f;
	public float MaxPopupDelay = 0.75f;


	public void UpdateScreen(EoSData data)
	{
		StartCoroutine(DoTheScreenThing(data));
	}


	public IEnumerator DoTheScreenThing(EoSData data)
	{
		MissionBar.FillBar.fillAmount = data.OldMissionProgress;
		// Only hours and minutes are shown, two digits each; e.g. 27 minutes gives 00:27.
		TimeText.text = string.Format("{0:D2}:{1:D2}", data.Duration.Hours, data.Duration.Minutes);
		yield return StartCoroutine(DoCategories(data));
		GreenBitBar.DoFill(data.GreenBits, data.GreenPercent);
		YellowFillBar.DoFill(data.YellowBits, data.YellowPercent);
		RedFillBar.DoFill(data.RedBits, data.RedPercent);
		yield return new WaitForSeconds(3);

		// A target of 1 fills the whole bar while its text counts up to BlueBits.
		BitCount.DoFill(data.BlueBits, 1);
		yield return new WaitForSeconds(3);

		if(ExitButton != null)
		{
			ExitButton.Play("ExitButtonDeploy");
		}
	}


	public IEnumerator DoCategories(EoSData data)
	{
		ActivitiesCompleted.DoInfo(data.ActivitiesCompleted - 1);
		yield return new WaitForSeconds(1);
		WordsLearned.DoInfo(data.WordsLearned);
		yield return new WaitForSeconds(1);
		BooksRead.DoInfo(data.BooksRead);
		yield return new WaitForSeconds(1.5f);
	}


	/// <summary>
	/// When the previous mission was completed, this fills the bar to full, plays fireworks and
	/// resets the bar to zero. It then fills from the bar's current amount up to MissionProgress.
	/// </summary>
	public IEnumerator DoMissionProgress(EoSData data)
	{
		if(data.CompletedPrevMission)
		{
			MissionBar.DoFill(0, 1, true);
			yield return new WaitForSeconds(MissionBar.FillTime);
			Fireworks.DoFireworks();
			yield return new WaitForSeconds(2);
			MissionBar.FillBar.fillAmount = 0;
		}

		MissionBar.DoFill(0, data.MissionProgress, true);

		yield return new WaitForSeconds(2.5f);
	}
}
