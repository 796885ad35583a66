/*
 * Runs a UI countdown toward a wall-clock end time. StartCountdown stores the target and the
 * total, then starts a coroutine. Every quarter second it refreshes the text and the slider until
 * the remaining span reaches zero, and then it raises OnTimerReachedZero. StopTimer stops every
 * coroutine on this behaviour, so a stopped countdown never raises the event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class TimerBehaviour : MonoBehaviour
{
	public Text countdownText;
	public Slider timerFillingSlider;

	private DateTime whenShouldItFinish = DateTime.MinValue;
	private float totalTime;
	/// <summary>
	/// Clamped to zero once the end time has passed, so the loop ends and never formats a negative
	/// span.
	/// </summary>
	private TimeSpan remainingTimeSpan{
		get{
			if (DateTime.Now >= whenShouldItFinish)
			{
				return TimeSpan.Zero;
			}else{
				return whenShouldItFinish - DateTime.Now;
			}
		}
	}

	public delegate void TimerReachedZeroHandler ();
	public event TimerReachedZeroHandler OnTimerReachedZero;


	public void StartCountdown (DateTime whenShouldItFinish)
	{
		// A total of 1 keeps the slider full until less than half a second remains, because 10.3s
		// rounds to 10, and 10/1 is clamped to 1.
		StartCountdown(whenShouldItFinish, 1);
	}

	public void StartCountdown (DateTime whenShouldItFinish, float totalTime)
	{
		this.whenShouldItFinish = whenShouldItFinish;
		this.totalTime = totalTime;
		StartCoroutine(ManageCountdown ());
	}

	public void StopTimer ()
	{
		StopAllCoroutines ();
	}

	public void SetTimerText (string initialText)
	{
		if(countdownText != null){
			countdownText.text = initialText;
		}
	}

	public void SetTimerFilling (float fillingPercentage)
	{
		if(timerFillingSlider != null){
			timerFillingSlider.DOValue(Mathf.Clamp01(fillingPercentage), 0.15f).SetEase(Ease.OutElastic);
		}
	}

	IEnumerator ManageCountdown ()
	{
		while (remainingTimeSpan > TimeSpan.Zero) {
			if (totalTime > 0) {
				// Seconds are rounded before dividing; for example, 29.6s left of 60 gives 30/60 =
				// 0.5.
				float fillingPercentage = Mathf.Round((float)remainingTimeSpan.TotalSeconds) / totalTime;
				SetTimerFilling (fillingPercentage);
			}
            
			SetTimerText (Util.FormatTime (remainingTimeSpan));
			yield return new WaitForSeconds(0.25f);

		}

		if (OnTimerReachedZero != null) {
			OnTimerReachedZero ();
		}
	}
}
