/*
 * Shows a normal TJAds advert and records a Hangup_AD event once the screen has gone 20 seconds
 * untouched after a release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CountDownAd : MonoBehaviour {

    private bool HasTouched = false;
    private int TimeCount = 0;   

	void Awake () {
        StartCoroutine(TouchListener());
    }

    private void Start()
    {
    }
    // Update is called once per frame
    void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            // A press clears the idle state, so a held finger never counts as idle; counting
            // restarts at release.
            HasTouched = false;
            TimeCount = 0;
        }
        if (Input.GetMouseButtonUp(0))
        {
            HasTouched = true;

        }

    }

    IEnumerator TouchListener()
    {
        while (true)
        {
            // Ticks once a second. Twenty ticks after the last release the advert shows and the
            // state resets, so the next advert waits for another release.
            yield return new WaitForSeconds(1);
            if (HasTouched)
            {
                TimeCount++;
            }
            if (TimeCount >= 20)
            {
                HasTouched = false;
                TimeCount = 0;
                TJAds.ShowNormal(new TJAds.Param());
                TJSDK.Instance.AnalyzeEvent("Hangup_AD");
            }
        }
    }
}
