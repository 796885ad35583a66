// Stand-in for the ad network: an ad is ready unless the host clears adReady, plays for a short
// while with isShowingAd set, and reports it was watched.
using System;
using System.Collections;
using UnityEngine;

public class AdManager : Singleton<AdManager>
{
    public bool adReady = true;
    public bool isShowingAd;

    public bool IsReady()
    {
        return adReady && !isShowingAd;
    }

    public void RewardWithAd(Action<bool> onFinished)
    {
        if (!IsReady())
        {
            onFinished(false);
            return;
        }
        StartCoroutine(PlayAd(onFinished));
    }

    IEnumerator PlayAd(Action<bool> onFinished)
    {
        isShowingAd = true;
        yield return new WaitForSeconds(0.5f);
        isShowingAd = false;
        onFinished(true);
    }
}
