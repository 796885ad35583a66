/*
 * Waits for initialization, then counts down to the player's next free-coins time and shows the
 * prize indicator when the timer reaches zero. HideIndicator hides the indicator again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class ToyCoinsPrizeNotificationController : MonoBehaviour
{
	[SerializeField] GameObject ToysWithPrizes;
	TimerBehaviour tb;
    IEnumerator Start ()
    {
		while (!Singleton<InitializationManager>.Instance.IsReady ()) {
			yield return null;
		}
		tb = gameObject.GetComponent<TimerBehaviour> ();
		Init ();
    }

	public void Init ()
	{
		if(tb != null)
		{
			// Removing the handler before adding it means repeated Init calls never subscribe
			// TimerFinished twice.
			tb.OnTimerReachedZero -= TimerFinished;
			tb.OnTimerReachedZero += TimerFinished;
			DateTime result=Singleton<PlayerManager>.Instance.GetNextTimerWithFreeCoins ();
			// The minimum and maximum dates both mean there is no upcoming timer, so no countdown
			// starts.
			if(result != DateTime.MaxValue && result != DateTime.MinValue)
			{
				tb.StartCountdown (result);
			}
		}
	}

	public void HideIndicator() {
		ToysWithPrizes.SetActive (false);
	}

	void TimerFinished ()
	{
		ToysWithPrizes.SetActive (true);
    }
}
